using System;
using System.Diagnostics;
using System.IO;

namespace RalneTec.Classes_etc
{
    public static partial class FingerPrint
    {
        /// <summary>
        /// Puts the profiles in order: a profile in the exe folder's profiles\ whose fingerprint
        /// (line 1, read as RegisterWindow reads profiles) is not this machine's is removed; when it
        /// was the active profile, its price factor goes with it.
        /// </summary>
        public static void SutvarkomProfilius()
        {
            string myPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            var profilesDirInfo = new DirectoryInfo(myPath + "\\profiles\\");
            if (!profilesDirInfo.Exists) return;

            string fingerprint = ValueNew();
            foreach (var file in profilesDirInfo.GetFiles())
            {
                var sr = new StreamReader(file.FullName);
                var allRecords = sr.ReadToEnd();
                sr.Close();

                string[] records = GlobVar.EncryptDecrypt(false, allRecords, "PROFILE-KEY-PLACEHOLDER")
                    .Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                if (records.Length < 2 || records[1] != fingerprint)
                {
                    file.Delete();
                    if (file.Name == Properties.Settings.Default.Profile)
                    {
                        Properties.Settings.Default.Profile = string.Empty;
                        Properties.Settings.Default.PriceKoef = 0;
                        Properties.Settings.Default.Save();
                    }
                }
            }
        }
    }
}
