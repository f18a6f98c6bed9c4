/*
 * Bindable question entry with an id and text, whose setters raise PropertyChanged on every
 * assignment, even when the value is unchanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NorriRo.Models
{
    public class Questions : INotifyPropertyChanged
    {
        /// <summary>
        /// _idkey is a plain field, so reflection on public properties sees only idkey and
        /// question.
        /// </summary>
        private int _idkey;
        public int idkey
        {
            get
            {
                return _idkey;
            }
            set
            {
                _idkey = value;
                OnPropertyChanged("idkey");
            }
        }
        private string _question;
        public string question
        {
            get
            {
                return _question;
            }
            set
            {
                _question = value;
                OnPropertyChanged("question");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Names are passed as literals, so the CallerMemberName default is unused.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
