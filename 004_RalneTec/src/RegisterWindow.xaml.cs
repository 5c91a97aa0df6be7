/*
 * Registers this installation with a remote service and manages profiles stored locally. On load,
 * every file in a profiles folder next to the executable is decrypted with a shared key. The first
 * line of each file is listed, and the one named in settings is preselected. The register button
 * posts the encrypted code, fingerprint and assembly version, then decrypts the dash-separated
 * reply. On success it writes a new encrypted profile file (code, fingerprint, seconds, price
 * field) and saves its name and numbers to settings. Choosing a profile copies that file's name
 * and fourth line back into settings.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalneTec.Classes_etc;
using Task = System.Threading.Tasks.Task;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for RegisterWindow.xaml
    /// </summary>
    public partial class RegisterWindow : Elysium.Controls.Window
    {
        /// <summary>
        /// Builds the window and registers a class handler on TextBox GotFocus, so every TextBox in
        /// the application selects its text on focus, not only the ones in this window.
        /// </summary>
        public RegisterWindow()
        {
            InitializeComponent();

            // select all text in a TextControl if it gets focus
            EventManager.RegisterClassHandler(typeof(TextBox), GotFocusEvent, new RoutedEventHandler(AnyTextBox_OnGotFocus));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove is called only while the left button is still down, because it needs a
            // pressed button; pressing anywhere not handled by a child control drags the window.
            if (e.ButtonState == MouseButtonState.Pressed)
                DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //testuojam, ar prijungti prie nuotolinio serverio, jei ne, nematom pliuso
            TaskScheduler scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            // GlobVar.Vietiniai runs on a worker task so loading does not wait on it. The
            // continuation runs on the UI scheduler captured above because it touches a control.
            // Only a result of 1 shows the klientuValdymas button; any other value leaves it as it
            // was.
            Task.Factory.StartNew(() => GlobVar.Vietiniai())
                .ContinueWith(task =>
                {
                    if (task.Result == 1)
                        klientuValdymas.Visibility = Visibility.Visible;
                }, scheduler);

            // Clearing first means a second load does not duplicate entries.
            profilesList.Items.Clear();

            // Profiles are resolved against the executable's folder, not the current working
            // directory.
            string myPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);

            var profilesDirInfo = new DirectoryInfo(myPath + "\\profiles\\");
            // Creating the folder keeps GetFiles below from failing on a first run.
            if (!profilesDirInfo.Exists) profilesDirInfo.Create();

            var profileName = string.Empty;
            if (Properties.Settings.Default.Profile != string.Empty)
                profileName = Properties.Settings.Default.Profile;

            string currentViewName = string.Empty;
            // Each file is decrypted whole and split on Environment.NewLine, and its first line
            // becomes the display text; a file holding "ABC", "FP", "123", "1.2" on four lines
            // shows as "ABC".
            foreach (var file in profilesDirInfo.GetFiles())
            {
                var sr = new StreamReader(myPath + "\\profiles\\" + file.Name);
                var allRecords = sr.ReadToEnd();
                sr.Close();
                string[] records;

                records = GlobVar.EncryptDecrypt(false, allRecords, "PROFILE-KEY-PLACEHOLDER")
                    .Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                profilesList.Items.Add(records[0]);

                // The match uses the file name saved in settings, while the list shows the
                // decrypted first line.
                if (file.Name == profileName) currentViewName = records[0];
            }
            if (currentViewName != string.Empty)
            {
                // IndexOf returns the first item with that text, so if two profiles share a first
                // line, the earlier one is selected.
                profilesList.SelectedIndex = profilesList.Items.IndexOf(currentViewName);
            }

            else
            {
                if (profilesList.Items.Count > 0)
                    profilesList.SelectedIndex = 0;
                else
                {
                    // A placeholder item is added so the list always has something selected.
                    profilesList.Items.Add("No available profiles found");
                    profilesList.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Sends the registration request and acts on the reply code; the fingerprint is sent,
        /// reused to decrypt the reply and stored in the profile.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string resString = string.Empty;
            string key = "PROFILE-KEY-PLACEHOLDER";
            string userId = RegCode.Text;
            string fingerprint = FingerPrint.ValueNew();

            using (var wc = new WebClient())
            {
                wc.Proxy = WebRequest.DefaultWebProxy;
                wc.Credentials = CredentialCache.DefaultCredentials;
                wc.Proxy.Credentials = CredentialCache.DefaultCredentials;

                // Every posted value is encrypted with the same shared key.
                NameValueCollection postData = new NameValueCollection()
                {
                    { "kodas", GlobVar.EncryptDecrypt(true, userId, key) },
                    { "vartotojoId", GlobVar.EncryptDecrypt(true, fingerprint, key) },
                    { "versija", GlobVar.EncryptDecrypt(true, Assembly.GetExecutingAssembly().GetName().Version.ToString(), key) }
                };
                string url = "https://updates.example/Update/kompakt/aCoil/Registracija2.php";
                try
                {
                    // A HEAD request with redirects turned off finds where the URL points; on 302
                    // Found, the Location header becomes the POST target, so the POST goes
                    // straight to it.
                    HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                    req.AllowAutoRedirect = false;
                    req.Method = "HEAD";
                    HttpWebResponse resp = req.GetResponse() as HttpWebResponse;
                    resp.Close();
                    if (resp.StatusCode == HttpStatusCode.Found)
                        url = resp.GetResponseHeader("Location");

                    // client.UploadValues returns page's source as byte array (Byte[])
                    // so it must be transformed into string
                    var responsebytes = wc.UploadValues(url, "POST", postData);
                    resString = Encoding.UTF8.GetString(responsebytes);
                    // Non-ASCII characters, such as a byte order mark, are stripped before
                    // decryption.
                    resString = Regex.Replace(resString, @"[^\u0000-\u007F]", string.Empty);
                    // The reply is decrypted with the key produced by decrypting the posted
                    // vartotojoId value with the shared key.
                    resString = GlobVar.EncryptDecrypt(false, resString, GlobVar.EncryptDecrypt(false, postData["vartotojoId"], key));
                }
                catch (Exception exception)
                {
                    // Any network or decryption failure shows its message and leaves profiles and
                    // settings untouched.
                    MessageBox.Show(exception.Message);
                    return;
                }
            }

            // A valid reply has exactly five dash-separated fields: index 4 is the code, 1 the
            // price factor and 2 the heat correction. For example, "a-1.15-0.9-b-0" gives code 0,
            // PriceKoef 1.15 and HeatCorrection 0.9. Replies with any other field count do
            // nothing.
            string[] responses = resString.Split('-');

            if (responses.Length == 5)
            {
                int responseCode;
                int.TryParse(responses[4], out responseCode);
                string myPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                string data = string.Empty;
                string title = string.Empty;

                switch (responseCode)
                {
                    case 0: //sekmingas vartotojo priskyrimas
                        string profileName;
                        do
                        {
                            // The dot in a random file name is replaced with a character from a
                            // second random name, and a new name is drawn until none exists in the
                            // profiles folder.
                            profileName = Path.GetRandomFileName().Replace('.', Path.GetRandomFileName()[1]);
                        } while (File.Exists(myPath + "\\profiles\\" + profileName));

                        StringBuilder content = new StringBuilder();
                        content.AppendLine(userId);
                        content.AppendLine(fingerprint);
                        // The registration time is stored as seconds elapsed since 1 January 1970
                        // UTC.
                        TimeSpan t = DateTime.UtcNow - new DateTime(1970, 1, 1);
                        content.AppendLine(t.TotalSeconds.ToString());
                        // The last line has no trailing newline, so the fourth record read back is
                        // exactly responses[1], which ProfilesList_SelectionChanged parses as
                        // PriceKoef.
                        content.Append(responses[1]); //*laukelis*
                        var fs = new FileStream(myPath + "\\profiles\\" + profileName, FileMode.Create);
                        var sw = new StreamWriter(fs);
                        sw.Write(GlobVar.EncryptDecrypt(true, content.ToString(), key));
                        sw.Close();
                        fs.Close();

                        // Localized strings are read from the third merged resource dictionary, so
                        // the order of the merged dictionaries matters.
                        data = (string)Application.Current.Resources.MergedDictionaries[2]["regCong"];
                        MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["regOk"], data);
                        Properties.Settings.Default.Profile = profileName;
                        Properties.Settings.Default.PriceKoef = Double.Parse(responses[1]);
                        Properties.Settings.Default.HeatCorrection = Double.Parse(responses[2]);
                        Properties.Settings.Default.Save();
                        break;
                    case 1: //Naudotojas jau registruotas
                        // Codes 1 to 4 each show their own localized message; code 5 and any
                        // unknown code share the regSomething text.
                        title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                        MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["regAlready"], title);
                        break;
                    case 2: //Naudotojas deaktyvuotas
                        title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                        MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["regDeactivated"], title);
                        break;
                    case 3: //Neteisingas kodas ir/arba el.pastas
                        title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                        MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["regWrong"], title);
                        break;
                    case 4: //Kodas panaudotas
                        title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                        MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["regUsed"], title);
                        break;
                    case 5: //Kazkokia klaida
                        title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                        MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["regSomething"], title);
                        break;
                    default:
                        title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                        MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["regSomething"], title);
                        break;
                }
            }
        }

        /// <summary>
        /// Rescans and decrypts every profile file and compares its first line to the selected
        /// text. Each match overwrites settings, so the last matching file wins, and
        /// FingerPrint.SutvarkomProfilius runs whether or not anything matched.
        /// </summary>
        private void ProfilesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string myPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);

            var profilesDirInfo = new DirectoryInfo(myPath + "\\profiles\\");

            foreach (var file in profilesDirInfo.GetFiles())
            {
                var sr = new StreamReader(myPath + "\\profiles\\" + file.Name);
                var allRecords = sr.ReadToEnd();
                sr.Close();
                string[] records;

                records = GlobVar.EncryptDecrypt(false, allRecords, "PROFILE-KEY-PLACEHOLDER")
                    .Split(new[] { Environment.NewLine }, StringSplitOptions.None);

                if (records[0] == profilesList.SelectedItem.ToString())
                {
                    Properties.Settings.Default.Profile = file.Name;
                    // The fourth line is the price field written at registration.
                    Properties.Settings.Default.PriceKoef = Double.Parse(records[3]);
                    Properties.Settings.Default.Save();
                }
            }
            FingerPrint.SutvarkomProfilius();
        }

        private void KlientuValdymas_Click(object sender, RoutedEventArgs e)
        {
            // Opens the client management page in the default browser.
            Process.Start("http://info.example/acoil/index.php");
        }

        private void PriceFactor_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void Discount_TextChanged(object sender, TextChangedEventArgs e)
        {
            var discount = Properties.Settings.Default.Discount;
            // The discount is saved to settings on every text change, not only when the box loses
            // focus.
            int.TryParse(((TextBox)sender).Text, out discount);
            Properties.Settings.Default.Discount = discount;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Only reached through the class handler registered for TextBox, so the cast holds.
        /// </summary>
        private void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }
    }
}
