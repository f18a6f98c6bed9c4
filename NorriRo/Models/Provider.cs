/*
 * Models for the provider directory and office map data. In Provider, each setter stores its value
 * and raises PropertyChanged under its own name, and fullAddress joins the four office fields each
 * time it is read. Office holds raw office rows, and MapLocation turns one into a map point by
 * splitting its coord text into latitude and longitude. SpecialtyClass is a plain id and name
 * pair.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Maps;

namespace NorriRo.Models
{
   /// <summary>
   /// Every setter raises PropertyChanged even when the new value equals the old one, so bound
   /// views refresh on each assignment.
   /// </summary>
   public class Provider : INotifyPropertyChanged
   {
        private string _provider_code;
        public string provider_code
        {
            get
            {
                return _provider_code;
            }

            set
            {
                _provider_code = value;
                // The literal passed here must match the property name exactly, because binding
                // listeners compare names. A mismatch silently stops updates for that property.
                OnPropertyChanged("provider_code");
            }
        }

        private string _provider_name;
        public string provider_name
        {
            get
            {
                return _provider_name;
            }

            set
            {
                _provider_name = value;
                OnPropertyChanged("provider_name");
            }
        }

        private string _provider_status;
        public string provider_status
        {
            get
            {
                return _provider_status;
            }

            set
            {
                _provider_status = value;
                OnPropertyChanged("provider_status");
            }
        }

        private string _provider_status_desc;
        public string provider_status_desc
        {
            get
            {
                return _provider_status_desc;
            }

            set
            {
                _provider_status_desc = value;
                OnPropertyChanged("provider_status_desc");
            }
        }

        private string _mailing_address1;
        public string mailing_address1
        {
            get
            {
                return _mailing_address1;
            }

            set
            {
                _mailing_address1 = value;
                OnPropertyChanged("mailing_address1");
            }
        }

        private string _mailing_address2;
        public string mailing_address2
        {
            get
            {
                return _mailing_address2;
            }

            set
            {
                _mailing_address2 = value;
                OnPropertyChanged("mailing_address2");
            }
        }

        private string _mailing_city;
        public string mailing_city
        {
            get
            {
                return _mailing_city;
            }

            set
            {
                _mailing_city = value;
                OnPropertyChanged("mailing_city");
            }
        }

        private string _mailing_country;
        public string mailing_country
        {
            get
            {
                return _mailing_country;
            }

            set
            {
                _mailing_country = value;
                OnPropertyChanged("mailing_country");
            }
        }

        /// <summary>
        /// mailing_zip_code and mailing_zip_code2 are separate strings, and nothing here joins or
        /// validates them.
        /// </summary>
        private string _mailing_zip_code;
        public string mailing_zip_code
        {
            get
            {
                return _mailing_zip_code;
            }

            set
            {
                _mailing_zip_code = value;
                OnPropertyChanged("mailing_zip_code");
            }
        }
        
        private string _mailing_zip_code2;
        public string mailing_zip_code2
        {
            get
            {
                return _mailing_zip_code2;
            }

            set
            {
                _mailing_zip_code2 = value;
                OnPropertyChanged("mailing_zip_code2");
            }
        }

        /// <summary>
        /// The constructor fills office_address1 from its parameter named office_address, not
        /// office_address1.
        /// </summary>
        private string _office_address1;
        public string office_address1
        {
            get
            {
                return _office_address1;
            }

            set
            {
                _office_address1 = value;
                OnPropertyChanged("office_address1");
            }
        }
        private string _office_address2;
        public string office_address2
        {
            get
            {
                return _office_address2;
            }

            set
            {
                _office_address2 = value;
                OnPropertyChanged("office_address2");
            }
        }

        private string _office_city;
        public string office_city
        {
            get
            {
                return _office_city;
            }

            set
            {
                _office_city = value;
                OnPropertyChanged("office_city");
            }
        }

        private string _office_state;
        public string office_state
        {
            get
            {
                return _office_state;
            }

            set
            {
                _office_state = value;
                OnPropertyChanged("office_state");
            }
        }

        /// <summary>
        /// office_phone2 has its own extension field, office_phone2_ext, and office_phone1 has
        /// none.
        /// </summary>
        private string _office_phone1;
        public string office_phone1
        {
            get
            {
                return _office_phone1;
            }

            set
            {
                _office_phone1 = value;
                OnPropertyChanged("office_phone1");
            }
        }

        private string _office_phone2;
        public string office_phone2
        {
            get
            {
                return _office_phone2;
            }

            set
            {
                _office_phone2 = value;
                OnPropertyChanged("office_phone2");
            }
        }

        private string _office_phone2_ext;
        public string office_phone2_ext
        {
            get
            {
                return _office_phone2_ext;
            }

            set
            {
                _office_phone2_ext = value;
                OnPropertyChanged("office_phone2_ext");
            }
        }

        private string _office_faxnum2;
        public string office_faxnum2
        {
            get
            {
                return _office_faxnum2;
            }

            set
            {
                _office_faxnum2 = value;
                OnPropertyChanged("office_faxnum2");
            }
        }

        /// <summary>
        /// email1 and email2 are independent strings with no format check.
        /// </summary>
        private string _email1;
        public string email1
        {
            get
            {
                return _email1;
            }

            set
            {
                _email1 = value;
                OnPropertyChanged("email1");
            }
        }

        private string _email2;
        public string email2
        {
            get
            {
                return _email2;
            }

            set
            {
                _email2 = value;
                OnPropertyChanged("email2");
            }
        }

        private string _specialty_code;
        public string specialty_code
        {
            get
            {
                return _specialty_code;
            }

            set
            {
                _specialty_code = value;
                OnPropertyChanged("specialty_code");
            }
        }

        private string _specialty_description;
        public string specialty_description
        {
            get
            {
                return _specialty_description;
            }

            set
            {
                _specialty_description = value;
                OnPropertyChanged("specialty_description");
            }
        }

        /// <summary>
        /// npi is held as a string, so leading zeros are kept and no numeric check happens.
        /// </summary>
        private string _npi;
        public string npi
        {
            get
            {
                return _npi;
            }

            set
            {
                _npi = value;
                OnPropertyChanged("npi");
            }
        }

        private string _code;
        public string code
        {
            get
            {
                return _code;
            }

            set
            {
                _code = value;
                OnPropertyChanged("code");
            }
        }

        /// <summary>
        /// isfavorite is not a constructor parameter, so it starts false until it is set after
        /// construction.
        /// </summary>
        private bool _isfavorite;
        public bool isfavorite
        {
            get
            {
                return _isfavorite;
            }

            set
            {
                _isfavorite = value;
                OnPropertyChanged("isfavorite");
            }
        }

        /// <summary>
        /// Trims office_address1, office_address2, office_city and office_state and joins them with
        /// single spaces; a null part counts as empty. Empty parts still add a separator, so
        /// "12 Main St ", "", "Town", "ST" gives "12 Main St  Town ST" with two spaces. No
        /// PropertyChanged is raised for fullAddress, so a binding to it does not refresh when the
        /// office fields change.
        /// </summary>
        public string fullAddress
        {
            get
            {
                return string.Join(" ", office_address1?.Trim(), office_address2?.Trim(), office_city?.Trim(), office_state?.Trim());
            }
        }

        /// <summary>
        /// Leaves every string null and isfavorite false, so fullAddress is all separators until
        /// the four office fields are assigned.
        /// </summary>
        public Provider()
        {

        }

        /// <summary>
        /// Takes 24 strings in a fixed order and assigns them through the properties.
        /// PropertyChanged has no subscribers yet, so those notifications reach no one.
        /// </summary>
        public Provider(string provider_code, string provider_name, string provider_status, string provider_status_desc, string mailing_address1, string mailing_address2, string mailing_city, string mailing_country, string mailing_zip_code, 
            string mailing_zip_code2, string office_address, string office_address2, string office_city, string office_state, string office_phone1, string office_phone2, string office_phone2_ext, string office_faxnum2, string email1, 
                string email2, string specialty_code, string specialty_description, string npi, string code)
        {
            this.provider_code = provider_code;
            this.provider_name = provider_name;
            this.provider_status = provider_status;
            this.provider_status_desc = provider_status_desc;
            this.mailing_address1 = mailing_address1;
            this.mailing_address2 = mailing_address2;
            this.mailing_city = mailing_city;
            this.mailing_country = mailing_country;
            this.mailing_zip_code = mailing_zip_code;
            this.mailing_zip_code2 = mailing_zip_code2;
            this.office_address1 = office_address;
            this.office_address2 = office_address2;
            this.office_city = office_city;
            this.office_state = office_state;
            this.office_phone1 = office_phone1;
            this.office_phone2 = office_phone2;
            this.office_phone2_ext = office_phone2_ext;
            this.office_faxnum2 = office_faxnum2;
            this.email1 = email1;
            this.email2 = email2;
            this.specialty_code = specialty_code;
            this.specialty_description = specialty_description;
            this.npi = npi;
            this.code = code;
        }

        /// <summary>
        /// Declared here rather than inherited, so Provider raises its own notifications without a
        /// base class.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setters here pass names explicitly; a call with no argument gets the calling
        /// member's name from the compiler.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional invoke does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Plain id and name pair, both strings.
    /// </summary>
    public class SpecialtyClass
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Map point data, either built from an Office or filled property by property after the empty
    /// constructor.
    /// </summary>
    public class MapLocation
    {
        /// <summary>
        /// Leaves Address, Description and Phone null and Position at its default value.
        /// </summary>
        public MapLocation()
        {
        }

        public MapLocation(Office office)
        {
            // Only address1 feeds Address; addresss2, city and zipcode are not carried over.
            Address = office.address1;
            Description = office.officename;
            // Only coord is read, and parts after the second are ignored; the coordinates property
            // plays no part in the position.
            Position = new Position(Convert.ToDouble(office.coord.Split(',')[0], CultureInfo.InvariantCulture), Convert.ToDouble(office.coord.Split(',')[1], CultureInfo.InvariantCulture));
            Phone = office.phone;
        }

        public string Address { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Position is a struct from Xamarin.Forms.Maps, so a MapLocation always has one, at its
        /// default when never set.
        /// </summary>
        public Position Position { get; set; }
        public string Phone { get; set; }
    }

    /// <summary>
    /// Raw office row: new Office() starts with isvisible true and every string null.
    /// </summary>
    public class Office
    {
        public Office()
        {
            // Because this defaults to true, an office stays visible unless something later sets
            // isvisible to false.
            isvisible = true;
        }

        public string code { get; set; }
        public string officename { get; set; }
        public string address1 { get; set; }
        public string addresss2 { get; set; }
        public string city { get; set; }
        public string zipcode { get; set; }
        public string phone { get; set; }
        public string type { get; set; }
        public string coord { get; set; }
        public string coordinates { get; set; }
        /// <summary>
        /// isvisible is the only property whose starting value is not the type default.
        /// </summary>
        public bool isvisible { get; set; }
    }

}
