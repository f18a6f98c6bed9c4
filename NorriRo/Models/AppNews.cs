/*
 * Bindable news entry in which each public property reads and writes a private backing member and
 * raises PropertyChanged with its own name on every assignment, changed or not, so any bound view
 * refreshes. The creation fields are required values, while the modification fields are nullable,
 * so an entry that was never modified can carry null there.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NorriRo.Models
{
    public class AppNews : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing members are private auto-properties rather than plain fields; they behave the
        /// same, but reflection sees them as non-public properties, so a scan of public properties
        /// finds only the public ones.
        /// </summary>
        private int _idkey { get;set; }
        public int idkey 
        { 
            get
            {
                return _idkey;
            }
            set
            {
                _idkey = value;
                // The notification names are literal strings that match the property names, so
                // renaming a property without its string leaves bindings without updates.
                OnPropertyChanged("idkey");
            }
        }
        private string _title { get;set; }
        public string title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("title");
            }
        }

        /// <summary>
        /// Image data is held as raw bytes, and nothing here decodes or checks it.
        /// </summary>
        private byte[] _image { get; set; }
        public byte[] image {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
                OnPropertyChanged("image");
            }
        }

        private string _link { get; set; }
        public string link 
        { 
            get
            {
                return _link;
            }
            set
            {
                _link = value;
                OnPropertyChanged("link");
            }
        }

        private bool _showit { get; set; }
        public bool showit 
        { 
            get
            {
                return _showit;
            }
            set
            {
                _showit = value;
                OnPropertyChanged("showit");
            }
        
        }
        private bool _isDeleted { get; set; }
        public bool isDeleted 
        { 
            get
            {
                return _isDeleted;
            }
            set
            {
                _isDeleted = value;
                OnPropertyChanged("isDeleted");
            }       
        }

        private long _createdBy { get; set; }
        public long createdBy
        {
            get
            {
                return _createdBy;
            }
            set
            {
                _createdBy = value;
                OnPropertyChanged("createdBy");
            }
        }
        /// <summary>
        /// createdDate is a plain DateTime, so an unset value reads as DateTime.MinValue.
        /// </summary>
        private DateTime _createdDate { get; set; }
        public DateTime createdDate 
        { 
            get
            {
                return _createdDate;
            }
            set
            {
                _createdDate = value;
                OnPropertyChanged("createdDate");
            }
        }
        /// <summary>
        /// modifiedBy and modifiedDate are nullable, which keeps "no modification" apart from a
        /// zero id or a minimum date.
        /// </summary>
        private long? _modifiedBy { get; set; }
        public long? modifiedBy 
        { 
            get
            {
                return _modifiedBy;
            }
            set
            {
                _modifiedBy = value;
                OnPropertyChanged("modifiedBy");
            }
        }
        private DateTime? _modifiedDate { get; set; }
        public DateTime? modifiedDate 
        { 
            get
            {
                return _modifiedDate;
            }
            set
            {
                _modifiedDate = value;
                OnPropertyChanged("modifiedDate");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PropertyChanged is read once through ?., so raising it with no subscribers does nothing.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
