/*
 * Exposes chart generation to native callers: a string entry point exported with stdcall takes
 * four semicolon-separated number lists, turns them into double arrays and hands them to the array
 * overload, which passes them on to one shared view model. The supply and exhaust series are each
 * pairs of humidity-ratio and enthalpy values that must line up index by index.
 */
using System;
using System.Runtime.InteropServices;
using System.Globalization;
using RGiesecke.DllExport;

namespace APsychroChart
{
    public class Calc
    {
        /// <summary>
        /// Created once by the static constructor, so every call in the process draws through the
        /// same view model instance.
        /// </summary>
        static ViewModels.MainViewModel MainViewModel;

        static Calc()
        {
            MainViewModel = new ViewModels.MainViewModel();
        }

        /// <summary>
        /// La función principal de procesamiento
        /// </summary>
        public static void GenerateChart(double[] x_supply, double[] h_supply, double[] x_exhaust, double[] h_exhaust)
        {
            // If the lengths within a pair differ, the method returns without drawing anything.
            if (x_supply.Length != h_supply.Length ||
                x_exhaust.Length != h_exhaust.Length)
            {
                return;
            }

            MainViewModel.GenerateChart(x_supply, h_supply, x_exhaust, h_exhaust);
        }

        [DllExport("GenerateChart", CallingConvention = CallingConvention.StdCall)]
        public static void GenerateChart(
            [MarshalAs(UnmanagedType.LPWStr)]string x_supply,
            [MarshalAs(UnmanagedType.LPWStr)]string h_supply,
            [MarshalAs(UnmanagedType.LPWStr)]string x_exhaust,
            [MarshalAs(UnmanagedType.LPWStr)]string h_exhaust
            )
        {
            // Both commas and dots become the current culture's decimal separator, so Double.Parse
            // reads either form; with a comma culture, "1.5;2,5" becomes "1,5;2,5" and parses to
            // 1.5 and 2.5.
            string sep = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            x_supply = x_supply.Replace(",", sep).Replace(".", sep);
            h_supply = h_supply.Replace(",", sep).Replace(".", sep);
            x_exhaust = x_exhaust.Replace(",", sep).Replace(".", sep);
            h_exhaust = h_exhaust.Replace(",", sep).Replace(".", sep);

            string[] _xs = x_supply.Split(';');
            string[] _hs = h_supply.Split(';');
            string[] _xe = x_exhaust.Split(';');
            string[] _he = h_exhaust.Split(';');

            double[] x_supply_n = new double[_xs.Length];
            // The enthalpy arrays take the humidity-ratio count, so any extra enthalpy entries are
            // dropped.
            double[] h_supply_n = new double[_xs.Length];
            double[] x_exhaust_n = new double[_xe.Length];
            double[] h_exhaust_n = new double[_xe.Length];

            // Fewer enthalpy entries than humidity-ratio entries draws nothing.
            if (_hs.Length < _xs.Length || _he.Length < _xe.Length)
            {
                return;
            }

            int i = 0;
            foreach (string s in _xs)
            {
                // An empty entry, such as one left by a trailing semicolon, makes Double.Parse
                // throw a FormatException.
                x_supply_n[i] = Double.Parse(_xs[i]);
                h_supply_n[i] = Double.Parse(_hs[i]);
                i++;
            }

            i = 0;
            foreach (string s in _xe)
            {
                x_exhaust_n[i] = Double.Parse(_xe[i]);
                h_exhaust_n[i] = Double.Parse(_he[i]);
                i++;
            }

            GenerateChart(
                x_supply_n,
                h_supply_n,
                x_exhaust_n,
                h_exhaust_n
                );
        }
    }
}
