using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using RalneTec.Classes_etc;

namespace RalneTec
{
    /// <summary>
    /// The start of the program: one button per tool window, the opening of saved projects
    /// (ReadWindowsType) and the language dictionary.
    /// </summary>
    public partial class StartWindow : Elysium.Controls.Window
    {
        /// <summary>
        /// The language dictionaries that ship, by settings.xml language code; any other code
        /// falls back to English.
        /// </summary>
        private static readonly Dictionary<string, string> Languages = new Dictionary<string, string>
        {
            { "en", "English" }, { "fr", "French" }, { "lt", "Lithuanian" }, { "ru", "Russian" }, { "de", "Germany" },
            { "fi", "Finnish" }, { "cs", "Czech" }, { "it", "Italian" }, { "lv", "Latvian" }, { "ukr", "Ukrainian" }
        };

        public StartWindow()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            Directory.SetCurrentDirectory(baseDir);
            // Every tool writes its history and autosave files there and throws when they are missing.
            Directory.CreateDirectory(baseDir + "CalcHistory");
            Directory.CreateDirectory(baseDir + "last");
            LoadLanguage(baseDir + "settings.xml");

            InitializeComponent();
        }

        /// <summary>
        /// Puts the dictionary of settings.xml root/style/language at MergedDictionaries[2], where
        /// the code reads it; the pump windows compare its Source with this exact relative form.
        /// A start window is made again by every New button, so index 2 is replaced, not added.
        /// </summary>
        private static void LoadLanguage(string settingsPath)
        {
            var settings = new XmlDocument();
            settings.Load(settingsPath);
            string language;
            if (!Languages.TryGetValue(settings["root"]["style"]["language"].InnerText.ToLower(), out language))
                language = "English";

            var dictionary = new ResourceDictionary { Source = new Uri("..\\Resources\\" + language + ".xaml", UriKind.Relative) };
            var dictionaries = Application.Current.Resources.MergedDictionaries;
            if (dictionaries.Count > 2)
                dictionaries[2] = dictionary;
            else
                dictionaries.Add(dictionary);
        }

        /// <summary>
        /// A tool button (Tag = its WindowTypes name): opens the tool with the inputs it saved in
        /// last/&lt;wt&gt;.acoil when it was last closed, and closes the start window.
        /// </summary>
        private void OpenTool_Click(object sender, RoutedEventArgs e)
        {
            var wt = (WindowTypes)Enum.Parse(typeof(WindowTypes), (string)((Button)sender).Tag);
            if (OpenTool(wt, AppDomain.CurrentDomain.BaseDirectory + "last/" + wt + ".acoil"))
                Close();
        }

        /// <summary>
        /// Creates the tool window of the type, lets it read the project file (its NuskaitomFaila
        /// returns at once when the file does not exist), makes it the main window and shows it.
        /// False when no window of that type is in the program.
        /// </summary>
        private static bool OpenTool(WindowTypes wt, string file)
        {
            System.Windows.Window w = null;
            switch (wt)
            {
                case WindowTypes.wc: { var t = new WaterCoil(); t.NuskaitomFaila(file); w = t; break; }
                case WindowTypes.cc: { var t = new CondenserCoil(); t.NuskaitomFaila(file); w = t; break; }
                case WindowTypes.ec: { var t = new EvaporatorCoil(); t.NuskaitomFaila(file); w = t; break; }
                case WindowTypes.rc: { var t = new ReversibleCoil(); t.NuskaitomFaila(file); w = t; break; }
                case WindowTypes.ra: { var t = new RunAround(); t.NuskaitomFaila(file); w = t; break; }
                case WindowTypes.pp: { var t = new PPUWindow(); t.NuskaitomFaila(file); w = t; break; }
                case WindowTypes.pl: { var t = new PPU_LCHX(); t.NuskaitomFaila(file); w = t; break; }
                case WindowTypes.ap: { var t = new DorlaniaProduct(); t.NuskaitomFaila(file); w = t; break; }
                case WindowTypes.pc: { w = new PriceCalculator(); break; }
                case WindowTypes.ct: { var t = new CircuitingTool(); t.NuskaitomFaila(file); w = t; break; }
            }
            if (w == null)
                return false;

            SetIsMainWindow(w, true);
            w.Show();
            return true;
        }

        /// <summary>
        /// Opens a saved project (.acoil): its &lt;wt&gt; element names the window that wrote it.
        /// The callers close themselves right after, so on a file that cannot be opened a new start
        /// window is shown instead.
        /// </summary>
        public static void ReadWindowsType(string path)
        {
            WindowTypes wt;
            try
            {
                using (var reader = XmlReader.Create(path))
                {
                    reader.ReadToFollowing("wt", "http://schemas.datacontract.org/2004/07/RalneTec.Classes_etc");
                    wt = (WindowTypes)Enum.Parse(typeof(WindowTypes), reader.ReadElementContentAsString());
                }
            }
            catch (Exception)
            {
                wt = (WindowTypes)(-1);
            }

            if (OpenTool(wt, path))
                return;

            Rect area = SystemParameters.WorkArea;
            new MessageDialog((string)Application.Current.Resources.MergedDictionaries[2]["error"],
                "This file is not a project that the program can open: " + path,
                area.Left, area.Top, area.Width, area.Height, WindowState.Normal).ShowDialog();
            System.Windows.Window start = new StartWindow();
            SetIsMainWindow(start, true);
            start.Show();
        }

        private void Register_Click(object sender, RoutedEventArgs e)
        {
            new RegisterWindow { Owner = this }.ShowDialog();
        }
    }
}
