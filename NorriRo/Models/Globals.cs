/*
 * Holds app-wide session and login settings behind one shared instance. UserID, IsUserLoggedIn,
 * MemberID and FullName live only in memory, so they start empty in each new process. Username,
 * Email and the three bool flags are read from and written to Xamarin.Essentials Preferences on
 * every access, so they persist across launches. Every setter raises PropertyChanged with its own
 * name through CallerMemberName.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;

namespace NorriRo.Models
{
    public class Globals : INotifyPropertyChanged
    {
        private static Globals _current;
        /// <summary>
        /// Creates the instance on first read and returns the same object on every later read.
        /// </summary>
        public static Globals Current => _current ?? (_current = new Globals());

        private long _userID;
        private bool _isUserLoggedIn;
        private string _memberID;
        private string _fullName;

        public long UserID
        {
            get => _userID;
            set
            {
                _userID = value;
                OnPropertyChanged();
            }
        }

        public bool IsUserLoggedIn
        {
            get => _isUserLoggedIn;
            set
            {
                _isUserLoggedIn = value;
                OnPropertyChanged();
            }
        }

        public string MemberID
        {
            get => _memberID;
            set
            {
                _memberID = value;
                OnPropertyChanged();
            }
        }

        public string Username
        {
            // Each read queries Preferences again, and returns null when the key is absent. The
            // key strings match the property names, so renaming a key leaves its stored value
            // behind.
            get => Preferences.Get("Username", null);
            set
            {
                Preferences.Set("Username", value);
                OnPropertyChanged();
            }
        }
        public string Email
        {
            get => Preferences.Get("Email", null);
            set
            {
                Preferences.Set("Email", value);
                OnPropertyChanged();
            }
        }

        public bool WasUserAskedBiometrics
        {
            // Bool settings read as false when their key was never stored.
            get => Preferences.Get("WasUserAskedBiometrics", false);
            set
            {
                Preferences.Set("WasUserAskedBiometrics", value);
                OnPropertyChanged();
            }
        }

        public bool IsFingerprintSet
        {
            get => Preferences.Get("IsFingerprintSet", false);
            set
            {
                Preferences.Set("IsFingerprintSet", value);
                OnPropertyChanged();
            }
        }

        public bool IsUsernameRemembered
        {
            get => Preferences.Get("IsUsernameRemembered", false);
            set
            {
                Preferences.Set("IsUsernameRemembered", value);
                OnPropertyChanged();
            }
        }

        public string FullName
        {
            get => _fullName;
            set
            {
                _fullName = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Setters raise this even when the value is unchanged, and with no subscriber the invoke
        /// does nothing.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
