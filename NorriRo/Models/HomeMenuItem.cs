/*
 * Bindable menu entry whose setters raise PropertyChanged, so a bound menu refreshes its id,
 * title, icon and selection state.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace NorriRo.Models
{
    public class HomeMenuItem : INotifyPropertyChanged
    {
        private MenuItemType _id;
        public MenuItemType Id
        {
            get { return _id; }
            set
            {
                // Id raises a change on every assignment, even when the value is the same.
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                // Title, Icon and IsSelected compare first and stay silent when the value is
                // unchanged.
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        private string _icon;
        public string Icon
        {
            get { return _icon; }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    OnPropertyChanged("Icon");
                }
            }
        }
        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set { 
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Callers pass the property names as literals, so the CallerMemberName default goes
            // unused and a renamed property needs its string changed too.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
