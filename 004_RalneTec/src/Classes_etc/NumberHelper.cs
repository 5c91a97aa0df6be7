using System.Globalization;

namespace RalneTec.Classes_etc
{
    public static class NumberHelper
    {
        // apskaičiavus reikšmę naudotojo kalbos reikšme, grazina ta skaiciu patogiu tolimesniam parsinimui specifinėje kultūroje.
        public static string ConvertToLocalNumberString(string input)
        {
            // A comma alone is taken as the decimal mark: "1,5" becomes "1.5", and "1,234" becomes
            // 1.234. When both appear, the rightmost is the decimal: "1.234,5" and "1,234.5" both
            // become "1234.5".
            if (input.Contains(",") && !input.Contains(".")) { input = input.Replace(',', '.'); }
            else if (input.Contains(",") && input.Contains("."))
            {
                if (input.LastIndexOf(',') > input.LastIndexOf('.')) //jei iš paskutiniųjų skiriančių simbolių labiausiai į dešinę stovi apskritai kableliai, o ne taškai
                {
                    input = input.Replace(".", "");
                    input = input.Replace(',', '.');
                }
                else
                {
                    input = input.Replace(",", "");
                }
            }
            double convertedValue;
            // The value is parsed invariantly and returned in the current culture's format;
            // unparsable input returns empty.
            if (double.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out convertedValue)) { return System.Convert.ToString(convertedValue, CultureInfo.CurrentCulture); }
            else { return string.Empty; }
        }
    }
}
