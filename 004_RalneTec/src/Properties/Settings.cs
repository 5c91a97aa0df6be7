namespace RalneTec.Properties
{
    /// <summary>
    /// The user settings of the program. All are user-scoped, because the program writes them at run time.
    /// </summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>List price of the last result, EUR.</summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0")]
        public double PrimeCost
        {
            get { return (double)this["PrimeCost"]; }
            set { this["PrimeCost"] = value; }
        }

        /// <summary>Price factor of the licence; 0 hides every price until the program is registered.</summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0")]
        public double PriceKoef
        {
            get { return (double)this["PriceKoef"]; }
            set { this["PriceKoef"] = value; }
        }

        /// <summary>Heat-transfer correction factor of the licence.</summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("1")]
        public double HeatCorrection
        {
            get { return (double)this["HeatCorrection"]; }
            set { this["HeatCorrection"] = value; }
        }

        /// <summary>Calculation level: 1 gives the "p" prefix of the selection number, 2 the "s" prefix.</summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0")]
        public int CalcLevel
        {
            get { return (int)this["CalcLevel"]; }
            set { this["CalcLevel"] = value; }
        }

        /// <summary>Running selection number.</summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("1")]
        public int ReferenceNo
        {
            get { return (int)this["ReferenceNo"]; }
            set { this["ReferenceNo"] = value; }
        }

        /// <summary>Discount, %.</summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0")]
        public int Discount
        {
            get { return (int)this["Discount"]; }
            set { this["Discount"] = value; }
        }

        /// <summary>File name of the active licence profile in profiles\.</summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string Profile
        {
            get { return (string)this["Profile"]; }
            set { this["Profile"] = value; }
        }

        /// <summary>Address of the office MySQL server that GlobVar.Vietiniai probes.</summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("127.0.0.1")]
        public string MySqlServer
        {
            get { return (string)this["MySqlServer"]; }
            set { this["MySqlServer"] = value; }
        }
    }
}
