#region usings
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Documents;
using CalcCoil;
using CalcCoil.Coils;
using CalcCoil.Coils.Water;
using CalcCoil.Coils.Freon;
#endregion

namespace RalneTec
{
    public partial class DorlaniaProduct : Elysium.Controls.Window, INotifyPropertyChanged
    {
        #region Variables
        ///<summary>
        /// Slaptas identifikatorius formai '_easter'
        ///</summary>
        string _easter;
          
        ///<summary>
        /// Nusako ar formoje įvesti parametrai paskaičiuoti
        ///</summary>
        bool _paskaiciuota;
        
        ///<summary>
        /// Formos spausdinimo objektas
        ///</summary>
        private Report rp;

        ///<summary>
        /// Vandens šildytuvas tiekimo kanale
        ///</summary>       
        CalcCoil.Coils.Water.WaterCoil wCoilSupply;

        ///<summary>
        /// Vandens šildytuvas ištraukimo kanale
        ///</summary>
        CalcCoil.Coils.Water.WaterCoil wCoilExhaust;

        ///<summary>
        /// Freoninis oro aušintuvas
        ///</summary>
        Evaporator fCoilCooler;

        ///<summary>
        /// Freoninis oro šildytuvas
        ///</summary>
        Condenser fCoilHeater; 
        #endregion
        
        #region DatabaseVariables
        /// <summary>
        /// Each instance gets its own command, but all are bound to the one static connection.
        /// </summary>
        private SQLiteCommand cmd = new SQLiteCommand(con);
        #endregion

        #region StatusVariables
        // при выборе в качестве продукта DX
        bool isDX;
        // При выборе в качестве продукта DH ((integrated heat recovery system)
        bool isDH;
        // при выборе в качестве продукта DCW (DX Water-Cooled DCW)
        bool isDCW;
        // при выборе в качестве продукта DHCW (integrated heat recovery system DX and water)
        bool isDHCW;
        // при выборе в качестве продукта DCF (DX Water Free-Cooled DCF)
        bool isDCF;
        // при выборе в качестве продукта SVK (indirect evaporative coolers)
        bool isSVK;
        // Указывает, выбран ли один из предустановленных продуктов.
        public bool IsProduct
        {
            get { return isProduct; }
            set
            {
                isProduct = value;
                OnPropertyChanged("IsProduct");
            }
        }
        bool isChangeOver;
        bool isProduct;
        #endregion

        // Class handlers are registered once per process and forwarded to every open window.
        static bool _classHandlersRegistered;
        static readonly List<DorlaniaProduct> _openInstances = new List<DorlaniaProduct>();

       
        public FlowDocument FlowDocument;
        #region EventHandlers
        /// <summary>
        /// Функция конструктор
        /// </summary>
        public DorlaniaProduct()
        {
            // Initialize form items 
            // Start of initialize
            this.DataContext = this;

            // Инициализация элементов окна
            InitializeComponent();

            // EventHandlers registration
            _openInstances.Add(this);
            Closed += (s, e) => _openInstances.Remove(this);
            if (!_classHandlersRegistered)
            {
                _classHandlersRegistered = true;
                EventManager.RegisterClassHandler(typeof(TextBox), TextBox.TextChangedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyTextBox_OnTextChanged(s, e); })); // reaguojam į lauko turinio pasikeitimus
                // Class handlers apply to every CheckBox, ComboBox and TextBox in the process, not
                // only those in this window; each handler therefore checks the parent window type
                // before clearing results.
                EventManager.RegisterClassHandler(typeof(CheckBox), CheckBox.CheckedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyCheckBox_OnChecked(s, e); })); // reaguojam į žymės pasikeitimus
                EventManager.RegisterClassHandler(typeof(ComboBox), ComboBox.SelectionChangedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyComboBox_OnSelectionChanged(s, e); })); // reaguojam į pasirinkimo pasikeitimus
                EventManager.RegisterClassHandler(typeof(TextBox), TextBox.GotFocusEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyTextBox_OnGotFocus(s, e); })); // kai užeinam į lauką pažymim visą tekstą

                // Registered with handledEventsToo set to true, so Window_KeyDown runs for every
                // window's key presses even after a control has already handled the event.
                EventManager.RegisterClassHandler(typeof(Window), Keyboard.KeyDownEvent, new KeyEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.Window_KeyDown(s, e); }), true);
            }
            
            // Atidarom prisijungimą prie duomenų bazės
            var directoryPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            // The working directory is set to the program folder so relative paths, such as a
            // database file named in the connection string, resolve there whatever folder the
            // program was started from.
            Directory.SetCurrentDirectory(directoryPath);
            // The connection is static and shared by every instance of this window; it is opened
            // only if still closed, so a second window reuses the open connection.
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }

            // Add equipments to navigation stackpanel
            if (DorlaniaProductsList.Items.Count == 0)
            {
                FillProductsList();
            }
        }

        #endregion

        #region FormLogic
        /// <summary>
        /// Užpildo produktų sąrašą pagal pasirinktą produktų grupę 
        /// ir nustato, kurie įvesties laukai yra aktyvūs.
        /// </summary>
        private void FillProductsList()
        {
            if (DorlaniaProductsList == null)
            {
                return;
            }

            // Only these five group names count as a preset product; any other selected group,
            // including the plain cooling coil groups, sets IsProduct to false. The cast assumes
            // productGroup holds ComboBoxItem entries with string content and a current selection.
            if ((productGroup.SelectedItem as ComboBoxItem).Content as string == "DH" ||
                (productGroup.SelectedItem as ComboBoxItem).Content as string == "SVK" ||
                (productGroup.SelectedItem as ComboBoxItem).Content as string == "DCW" ||
                (productGroup.SelectedItem as ComboBoxItem).Content as string == "DCF" ||
                (productGroup.SelectedItem as ComboBoxItem).Content as string == "DHCW")
            {
                IsProduct = true;
            }
            else
            {
                IsProduct = false;
            }

            // For group indices 0, 1 and 4 the inspection side is forced back to its first choice
            // and locked, so a side picked under another group does not carry over.
            if (productGroup.SelectedIndex == 0 || productGroup.SelectedIndex == 1 || productGroup.SelectedIndex == 4)
            {
                inspectSide.SelectedIndex = 0;
                inspectSide.IsEnabled = false;
            }
            else
                inspectSide.IsEnabled = true;

            DorlaniaProductsList.Items.Clear();
            // The command object is shared by the whole window, so the parameter list is cleared
            // before adding the group name; otherwise a second call would add a second @coilgroup.
            cmd.CommandText = "SELECT name FROM ProductData WHERE coilgroup = @coilgroup ORDER BY name";
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@coilgroup", (productGroup.SelectedItem as ComboBoxItem).Content as string);

            // The reader is closed by hand after the loop; an exception while reading leaves it
            // open on the shared connection.
            SQLiteDataReader rdr = cmd.ExecuteReader();
            while (rdr.Read())
            {
                DorlaniaProductsList.Items.Add(rdr["name"]);
            }
            rdr.Close();

            // Selects the first model of the new group; on an empty result this index is -1 in
            // practice and nothing is selected.
            DorlaniaProductsList.SelectedIndex = 0;

            //DH parameters
            if (productGroup.SelectedIndex == 3 || productGroup.SelectedIndex == 7)
            {
                // Called directly with null arguments to bring the heating fields in line with the
                // current checkbox state without waiting for a Checked event.
                HeatingModeEnabled_Checked(null, null);
                HeatingModeEnabled.Visibility = Visibility.Visible;
                CoolingModeLbl.Visibility = Visibility.Visible;
                evaporationTempValue.IsEnabled = true;
                condensingTempValue.IsEnabled = true;
                subCoolValue.IsEnabled = true;
                superHeatValue.IsEnabled = true;
                refrigerantType.IsEnabled = true;

                waterInletTempValue.IsEnabled = false;
                waterInletTempValueHeating.IsEnabled = false;
                waterOutTempFlow.IsEnabled = false;
                waterOutletTempFlowValue.IsEnabled = false;
                fluidTypeValue.SelectedIndex = 0;
                // Heating-side water fields are disabled here for the DH groups; the refrigerant
                // heating fields are then left to HeatingModeEnabled_Checked, called above.
                waterOutletTempFlowValueHeating.IsEnabled = false;
                fluidTypeValue.IsEnabled = false;
                glycol.IsEnabled = false;

            }
            //DCW and SVK
            else if (productGroup.SelectedIndex == 2 || productGroup.SelectedIndex == 4) 
            {
                HeatingModeEnabled_Checked(null, null);
                HeatingModeEnabled.Visibility = Visibility.Visible;
                CoolingModeLbl.Visibility = Visibility.Visible;

                evaporationTempValue.IsEnabled = false;
                condensingTempValue.IsEnabled = false;
                subCoolValue.IsEnabled = false;
                superHeatValue.IsEnabled = false;
                refrigerantType.IsEnabled = false;

                waterInletTempValue.IsEnabled = true;
                waterOutTempFlow.IsEnabled = true;
                waterOutletTempFlowValue.IsEnabled = true;
                fluidTypeValue.IsEnabled = true;
                glycol.IsEnabled = true;
            }
            else //Cooling coils(WaterCooling and FreonCooling)
            {
                // The checkbox is cleared before the direct call so the call disables every
                // heating field; the box is then hidden because these groups compute cooling only.
                HeatingModeEnabled.IsChecked = false;//All others need only cooling calculations
                HeatingModeEnabled_Checked(null, null);
                HeatingModeEnabled.Visibility = Visibility.Hidden;
                CoolingModeLbl.Visibility = Visibility.Hidden;

                evaporationTempValue.IsEnabled = false;
                condensingTempValue.IsEnabled = false;
                subCoolValue.IsEnabled = false;
                superHeatValue.IsEnabled = false;
                refrigerantType.IsEnabled = false;

                waterInletTempValue.IsEnabled = true;
                waterInletTempValueHeating.IsEnabled = false;
                waterOutTempFlow.IsEnabled = true;
                waterOutletTempFlowValue.IsEnabled = true;
                waterOutletTempFlowValueHeating.IsEnabled = false;
                fluidTypeValue.IsEnabled = true;
                glycol.IsEnabled = true;
            }

        }
        /// <summary>
        /// Įjungia arba išjungia šildymo režimo įvesties laukus.
        /// </summary>
        private void HeatingModeEnabled_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; comparing with true treats both false and the
            // indeterminate null state as heating off.
            if (HeatingModeEnabled.IsChecked == true)
            {
                flowRateValueHeating.IsEnabled = true;
                airInletTempValueHeating.IsEnabled = true;
                airInletRelHumValueHeating.IsEnabled = true;
                // When the outlet parameter is at index 2 the heating outlet field stays in
                // whatever state it had, rather than being enabled.
                if (outletParameter.SelectedIndex != 2)//Temperature
                {
                    airOutlTempCapacityRowsValueHeating.IsEnabled = true;
                }

                // These indices must match the DH and water branches in FillProductsList; for any
                // other group the refrigerant and water heating fields are left unchanged in the
                // enabled branch.
                if (productGroup.SelectedIndex == 3 || productGroup.SelectedIndex == 7) //DH
                {
                    condensingTempValueHeating.IsEnabled = true;
                    subCoolValueHeating.IsEnabled = true;
                    hotGasTempValueHeating.IsEnabled = true;

                    waterInletTempValueHeating.IsEnabled = false;
                    waterOutletTempFlowValueHeating.IsEnabled = false;
                }
                else if(productGroup.SelectedIndex == 2 || productGroup.SelectedIndex == 4)//SVK and DCW
                {
                    condensingTempValueHeating.IsEnabled = false;
                    subCoolValueHeating.IsEnabled = false;
                    hotGasTempValueHeating.IsEnabled = false;

                    waterInletTempValueHeating.IsEnabled = true;
                    waterOutletTempFlowValueHeating.IsEnabled = true;
                }


            }
            else
            {
                // Turning heating off disables every heating input, including the outlet field
                // that the enabled branch may leave untouched.
                flowRateValueHeating.IsEnabled = false;
                airInletTempValueHeating.IsEnabled = false;
                airInletRelHumValueHeating.IsEnabled = false;
                airOutlTempCapacityRowsValueHeating.IsEnabled = false;
                condensingTempValueHeating.IsEnabled = false;
                subCoolValueHeating.IsEnabled = false;
                hotGasTempValueHeating.IsEnabled = false;
                waterInletTempValueHeating.IsEnabled = false;
                waterOutletTempFlowValueHeating.IsEnabled = false;
            }


        }
        #endregion
        
        #region UniversalEventHandlers

        ///<summary>
        /// Pažymi visą teksta tekstiniame lauke, kai jis gauna fokusą.
        ///</summary>
        private void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        /// <summary>
        /// Pasikeitus bet kurio ComboBox pasirinkimui 
        /// paskaičiuoti rezultatai pažymimi kaip nebegaliojantys.
        /// </summary>
        private void AnyComboBox_OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            // Nothing is invalidated until a calculation has been made; after the first change the
            // flag is false, so later edits skip the tree walk.
            if (_paskaiciuota)
                {
                    Window window = GetParentWindow(sender as ComboBox);
                    // Compared by type name, so any window of a class named DorlaniaProduct
                    // qualifies, whichever namespace it is in.
                    if (window != null && window.GetType().Name.Equals("DorlaniaProduct"))
                    {
                        AnyChanges();
                    }
                }
        }
        /// <summary>
        /// Pasikeitus bet kuriam formos CheckBox 
        /// paskaičiuoti rezultatai pažymimi kaip nebegaliojantys.
        /// </summary>
        private void AnyCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                Window window = GetParentWindow(sender as CheckBox);
                if (window != null && window.GetType().Name.Equals("DorlaniaProduct"))
                {
                    AnyChanges();
                }
            }
        }

        /// <summary>
        /// Pasikeitus bet kurio redaguojamo teksto lauko turiniui 
        /// paskaičiuoti rezultatai pažymimi kaip nebegaliojantys.
        /// </summary>
        private void AnyTextBox_OnTextChanged(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                TextBox textBox = sender as TextBox;
                // Read-only boxes are skipped because their text is set by the program, for
                // example when results are shown, and must not clear those same results.
                if (!textBox.IsReadOnly)
                {
                    Window window = GetParentWindow(textBox);
                    if (window != null && window.GetType().Name.Equals("DorlaniaProduct"))
                    {
                        AnyChanges();
                    }
                }
            }
        }

        ///<summary>
        ///Gražina tėvo objekta iki langelio
        ///</summary>       
        public static Window GetParentWindow(DependencyObject child)
        {
            // Walks the visual tree upward one parent at a time; returns null for an element not
            // yet in a tree, such as a closed popup's content.
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            if (parent == null)
                return null;
            Window window = parent as Window;
            if (window != null)
                return window;
            return GetParentWindow(parent);
        }
        #endregion

        #region ButtonEventHandlers

        /// <summary>
        /// Išvalo brėžinį ir paslepia rezultatus pasikeitus duomenims
        /// </summary>
        private void AnyChanges()
        {
            // The flag is cleared first so the following steps run once per change and later edits
            // are ignored until the next calculation.
            this._paskaiciuota = false;
            string sketchCode = SketchCode();
            SchemaClear(sketchCode);
            resultsExpander.IsExpanded = false;
            // The expander is also disabled so the stale results cannot be reopened until a new
            // calculation enables it.
            resultsExpander.IsEnabled = false;
            
        }
        #endregion
    }
}
