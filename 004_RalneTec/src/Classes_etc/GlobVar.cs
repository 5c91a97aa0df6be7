/*
 * Static helpers and shared state: constant strings, an IsLocal flag that Vietiniai sets after
 * probing a MySQL server, and a circuit-name lookup in a local SQLite file. It also has a
 * key-cycling character shift that both encodes and decodes, a compact timestamp formatter and a
 * file-lock test.
 */
using MySql.Data.MySqlClient;
using System;
using System.Data.SQLite;
using System.IO;
using System.Reflection;

namespace RalneTec.Classes_etc
{
    public static class GlobVar
    {
        public const string SifrRaktas = "ENCRYPTION_KEY_PLACEHOLDER";
        public const string RegAddress = "https://updates.example/Update/kompakt/aCoil/Registracija2.php";
        public const string RegFixAddress = "https://updates.example/Update/kompakt/aCoil/RegistracijaFix.php";

        public static bool IsLocal = false;
        public static double SuperKoeficientas { get; set; }

        public static bool circuitingExists(int RowsNumber, int TubesPerHeight, int TotalCircuits)
        {
            bool returnas = false;

            // E.g. 4 rows, 12 tubes and 6 circuits give "4R12T6C".
            string circuitNameComplete = RowsNumber.ToString() + "R" + TubesPerHeight.ToString() + "T" + TotalCircuits.ToString() + "C";
            // Makes the relative data source "CircSol" resolve in the entry assembly's folder;
            // this changes the working directory for the whole process.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));

            SQLiteConnection sqliteCon = new SQLiteConnection("data source=CircSol");
            sqliteCon.Open();

            string command = "SELECT * FROM CircuitsToExport WHERE CircName = @circName";
            SQLiteCommand sqlcomm = new SQLiteCommand(sqliteCon);
            sqlcomm.CommandText = command;
            sqlcomm.Parameters.AddWithValue("@circName", circuitNameComplete);
            var reader = sqlcomm.ExecuteReader();
            // True once any matching row is read; the remaining rows are read without being used.
            while (reader.Read())
            {
                returnas = true;
            }
            reader.Close();
            sqliteCon.Close();
            return returnas;
        }

        /// <summary>
        /// Opens and closes one connection with a 5-second timeout; any exception is swallowed and
        /// counts as failure, and IsLocal is set to match the result.
        /// </summary>
        public static int Vietiniai() //geriausiu atveju grąžins 1 - prisetina į vietinį serverį; jei ne - tai 0 - prisijungs prie debesinio
        {
            try
            {
                MySqlConnection conn = new MySqlConnection("server=" + Properties.Settings.Default.MySqlServer + "; uid=coil;password=DB_PASSWORD_PLACEHOLDER;database=DorlaniaCoil;Connection Timeout=5");
                conn.Open();
                conn.Close();
                IsLocal = true;
                return 1;
            }
            catch (Exception)
            { }
            IsLocal = false;
            return 0;
        }

        /// <summary>
        /// Shifts each character of the trimmed input by its key character's code minus 33, cycling
        /// through the key. With key character 'B' (66), 'a' (97) encodes to char 130 and decodes
        /// back to 97. Decoding needs the same key, and leading or trailing whitespace is lost.
        /// </summary>
        public static string EncryptDecrypt(bool enc, string stringas, string Raktas)
        {
            int PradedOk = 33; //nuo simbolio "!"
            int skaitl = 0;
            int stringSymbol; //stringo aktualus simbolis
            int keySymbol; //rakto aktualus simbolis
            string Paruostas = string.Empty;
            stringas = stringas.Trim();
            for (int i = 0; i < stringas.Length; i++)
            {
                stringSymbol = (int)stringas[i];
                keySymbol = (int)Raktas[skaitl];
                if (enc) { Paruostas += ((char)(stringSymbol + keySymbol - PradedOk)).ToString(); }
                else { Paruostas += ((char)(stringSymbol - keySymbol + PradedOk)).ToString(); }
                skaitl++;
                if (skaitl == Raktas.Length) { skaitl = 0; }
            }
            return Paruostas;
        }

        public static string GetTimestamp(DateTime value)
        {
            // Fourteen digits on a 24-hour clock, so the strings sort in time order.
            return value.ToString("yyyyMMddHHmmss");
        }

        public static bool IsLocked(this FileInfo file)
        {
            FileStream stream = null;

            try
            {
                // FileShare.None fails if any other handle is open; exceptions other than
                // IOException, such as UnauthorizedAccessException, are not caught and reach the
                // caller.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                // Closing the probe stream at once keeps the check itself from leaving the file
                // locked.
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }
    }
}
