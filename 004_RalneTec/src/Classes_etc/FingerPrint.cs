using System;
using System.Security.Cryptography;
using System.Text;

namespace RalneTec.Classes_etc
{
    /// <summary>
    /// The fingerprint of this machine: sent with a registration, stored as line 1 of each profile
    /// and used as the key of the server reply. The profile housekeeping is in FingerPrint.Profiles.cs.
    /// </summary>
    public static partial class FingerPrint
    {
        /// <summary>
        /// A stable, non-empty fingerprint of this machine, from what it reports about itself.
        /// </summary>
        public static string ValueNew()
        {
            return Value(Environment.MachineName,
                Environment.UserDomainName,
                Environment.ProcessorCount.ToString(),
                Environment.OSVersion.VersionString,
                Environment.Is64BitOperatingSystem.ToString(),
                Environment.SystemDirectory);
        }

        /// <summary>
        /// The fingerprint of the given machine inputs: the SHA-256 of the joined inputs, upper-case hex.
        /// </summary>
        internal static string Value(params string[] inputs)
        {
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(string.Join("|", inputs)));
                var sb = new StringBuilder();
                foreach (byte b in hash)
                    sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }
    }
}
