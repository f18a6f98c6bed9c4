/*
 * Bindable model of a member's virtual card. It holds a segment string, a control string,
 * thirty-two numbered line strings and a pin, each behind a v_ property that raises
 * PropertyChanged with its own name on every assignment, even when the value does not change. No
 * property trims, validates or formats what it stores, so bindings show exactly what was assigned.
 * v_dependents is the only derived member: on each read it takes ten of the line properties and
 * returns the non-blank ones as a new list, with no change notification of its own.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace NorriRo.Models
{
    public class VirtualCard: INotifyPropertyChanged
    {
        /// <summary>
        /// segmento and control back v_segmento and v_control, and like every field here they start
        /// null.
        /// </summary>
        private string segmento;
        private string control;
        /// <summary>
        /// line1 to line32 back v_line1 to v_line32 one to one, so line N is read and written only
        /// through v_lineN.
        /// </summary>
        private string line1;
        private string line2;
        private string line3;
        private string line4;
        private string line5;
        private string line6;
        private string line7;
        private string line8;
        private string line9;
        private string line10;
        private string line11;
        private string line12;
        private string line13;
        private string line14;
        private string line15;
        private string line16;
        private string line17;
        private string line18;
        private string line19;
        private string line20;
        private string line21;
        private string line22;
        private string line23;
        private string line24;
        private string line25;
        private string line26;
        private string line27;
        private string line28;
        private string line29;
        private string line30;
        private string line31;
        private string line32;
        /// <summary>
        /// pin backs v_pin and is stored as given.
        /// </summary>
        private string pin;

        /// <summary>
        /// Contiene el content number del objeto o blob en SharePoint correspondiente al Virtual Card del usuario
        /// </summary>
        public string v_segmento
        {
            get
            {
                // Returns the field unchanged, or null if it was never set.
                return segmento;
            }
            // There is no equality check, so assigning the same string still raises
            // PropertyChanged and makes bound views refresh.
            set
            {
                // The value is stored before the event is raised, so a handler that reads
                // v_segmento already sees the new value.
                segmento = value;
                // The name is passed as a literal and must match the property name exactly, or
                // bindings to v_segmento never refresh.
                OnPropertyChanged("v_segmento");
            }
        }
        /// <summary>
        /// Contiene el número de control del Virtual Card
        /// </summary>
        public string v_control
        {
            get
            {
                return control;
            }
            set
            {
                // Same order as v_segmento: store first, then notify with the literal property
                // name.
                control = value;
                OnPropertyChanged("v_control");
            }
        }
        /// <summary>
        /// ID-Asegurado
        /// </summary>
        public string v_line1 { get { return line1; } set { line1 = value; OnPropertyChanged("v_line1"); } }
        /// <summary>
        /// Nombre del Asegurado
        /// </summary>
        public string v_line2 { get { return line2; } set { line2 = value; OnPropertyChanged("v_line2"); } }
        /// <summary>
        /// ID-dependiente-1
        /// </summary>
        public string v_line3 { get { return line3; } set { line3 = value; OnPropertyChanged("v_line3"); } }
        /// <summary>
        /// Nombre-dependiente-1
        /// </summary>
        public string v_line4 { get { return line4; } set { line4 = value; OnPropertyChanged("v_line4"); } }
        /// <summary>
        /// ID-dependiente-2
        /// </summary>
        public string v_line5 { get { return line5; } set { line5 = value; OnPropertyChanged("v_line5"); } }
        /// <summary>
        /// Nombre-dependiente-2
        /// </summary>
        public string v_line6 { get { return line6; } set { line6 = value; OnPropertyChanged("v_line6"); } }
        /// <summary>
        /// ID-dependiente-3
        /// </summary>
        public string v_line7 { get { return line7; } set { line7 = value; OnPropertyChanged("v_line7"); } }
        /// <summary>
        /// Nombre-dependiente-3
        /// </summary>
        public string v_line8 { get { return line8; } set { line8 = value; OnPropertyChanged("v_line8"); } }
        /// <summary>
        /// ID-dependiente-4
        /// </summary>
        public string v_line9 { get { return line9; } set { line9 = value; OnPropertyChanged("v_line9"); } }
        /// <summary>
        /// Nombre-dependiente-4
        /// </summary>
        public string v_line10 { get { return line10; } set { line10 = value; OnPropertyChanged("v_line10"); } }
        /// <summary>
        /// ID-dependiente-5
        /// </summary>
        public string v_line11 { get { return line11; } set { line11 = value; OnPropertyChanged("v_line11"); } }
        /// <summary>
        /// Nombre-dependiente-5
        /// </summary>
        public string v_line12 { get { return line12; } set { line12 = value; OnPropertyChanged("v_line12"); } }
        /// <summary>
        /// ID-dependiente-6
        /// </summary>
        public string v_line13 { get { return line13; } set { line13 = value; OnPropertyChanged("v_line13"); } }
        /// <summary>
        /// Nombre-dependiente-6
        /// </summary>
        public string v_line14 { get { return line14; } set { line14 = value; OnPropertyChanged("v_line14"); } }
        /// <summary>
        /// ID-dependiente-7
        /// </summary>
        public string v_line15 { get { return line15; } set { line15 = value; OnPropertyChanged("v_line15"); } }
        /// <summary>
        /// Nombre-dependiente-7
        /// </summary>
        public string v_line16 { get { return line16; } set { line16 = value; OnPropertyChanged("v_line16"); } }
        /// <summary>
        /// ID-dependiente-8
        /// </summary>
        public string v_line17 { get { return line17; } set { line17 = value; OnPropertyChanged("v_line17"); } }
        /// <summary>
        /// Nombre-dependiente-8
        /// </summary>
        public string v_line18 { get { return line18; } set { line18 = value; OnPropertyChanged("v_line18"); } }
        /// <summary>
        /// ID-dependiente-9
        /// </summary>
        public string v_line19 { get { return line19; } set { line19 = value; OnPropertyChanged("v_line19"); } }
        /// <summary>
        /// Nombre-dependiente-9
        /// </summary>
        public string v_line20 { get { return line20; } set { line20 = value; OnPropertyChanged("v_line20"); } }
        /// <summary>
        /// ID-dependiente-10
        /// </summary>
        public string v_line21 { get { return line21; } set { line21 = value; OnPropertyChanged("v_line21"); } }
        /// <summary>
        /// Nombre-dependiente-10
        /// </summary>
        public string v_line22 { get { return line22; } set { line22 = value; OnPropertyChanged("v_line22"); } }
        /// <summary>
        /// ID-dependiente-11
        /// </summary>
        public string v_line23 { get { return line23; } set { line23 = value; OnPropertyChanged("v_line23"); } }
        /// <summary>
        /// Nombre-dependiente-11
        /// </summary>
        public string v_line24 { get { return line24; } set { line24 = value; OnPropertyChanged("v_line24"); } }
        /// <summary>
        /// ID-dependiente-12
        /// </summary>
        public string v_line25 { get { return line25; } set { line25 = value; OnPropertyChanged("v_line25"); } }
        /// <summary>
        /// Nombre-dependiente-12
        /// </summary>
        public string v_line26 { get { return line26; } set { line26 = value; OnPropertyChanged("v_line26"); } }
        /// <summary>
        /// ID-dependiente-13
        /// </summary>
        public string v_line27 { get { return line27; } set { line27 = value; OnPropertyChanged("v_line27"); } }
        /// <summary>
        /// Nombre-dependiente-13
        /// </summary>
        public string v_line28 { get { return line28; } set { line28 = value; OnPropertyChanged("v_line28"); } }
        /// <summary>
        /// ID-dependiente-14
        /// </summary>
        public string v_line29 { get { return line29; } set { line29 = value; OnPropertyChanged("v_line29"); } }
        /// <summary>
        /// Nombre-dependiente-14
        /// </summary>
        public string v_line30 { get { return line30; } set { line30 = value; OnPropertyChanged("v_line30"); } }
        /// <summary>
        /// ID-dependiente-15
        /// </summary>
        public string v_line31 { get { return line31; } set { line31 = value; OnPropertyChanged("v_line31"); } }
        /// <summary>
        /// Nombre-dependiente-15
        /// </summary>
        public string v_line32 { get { return line32; } set { line32 = value; OnPropertyChanged("v_line32"); } }
        /// <summary>
        /// Pin del affiliado
        /// </summary>
        public string v_pin { get { return pin; } set { pin = value; OnPropertyChanged("v_pin"); } }
        /// <summary>
        /// Contiene la lista de dependientes.
        /// </summary>
        public List<string> v_dependents
        {
            // Built on every read as a new list, so edits to the returned list never reach the
            // line fields, and two reads give two distinct objects.
            get
            {
                // Keeps the listed order and drops null, empty and whitespace-only entries. For
                // example, with only v_line3 = "A", v_line6 = " " and v_line9 = "B" set, the
                // result is ["A", "B"].
                return new List<string>
                    {
                        this.v_line3,
                        this.v_line5,
                        this.v_line6,
                        this.v_line8,
                        this.v_line9,
                        this.v_line11,
                        this.v_line12,
                        this.v_line14,
                        this.v_line15,
                        this.v_line17
                    }.Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            }    
        }
        /// <summary>
        /// Raised by every setter with that setter's property name; no event names v_dependents.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The CallerMemberName default is never used, because every setter passes its name
        /// explicitly; a call with no argument from inside a setter would supply that property's
        /// name.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is read once through ?., so with no subscribers a set only stores the
            // value.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
