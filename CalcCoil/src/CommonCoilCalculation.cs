using System;
using CalcCoil.Coils.Freon;
using CalcCoil.Coils.Water;
using CalcCoil.States;

namespace CalcCoil
{
    /// <summary>Calculations shared by the coil kinds and the input forms.</summary>
    public static class CommonCoilCalculation
    {
        /// <summary>Duty of a coil in a pump package.</summary>
        public enum KoiloRezimas
        {
            Sildymas = 0,
            Vesinimas = 1
        }

        /// <summary>Allowed circuit counts of a water coil with rows x tubesPerHeight tubes.</summary>
        public static HydraulicWaterCircuits HydraulicWaterCircuits(int rows, int tubesPerHeight)
        {
            throw new NotImplementedException(); // calccoil-core phase 2
        }

        /// <summary>Allowed circuit counts of a refrigerant coil; divisor = 2 x refrigerant steps.</summary>
        public static int[] HydraulicCircuits(int rows, int tubesPerHeight, int divisor)
        {
            throw new NotImplementedException(); // calccoil-core phase 2
        }

        /// <summary>Tubes in each circuit; the entries sum to rows x tubes per height.</summary>
        public static int[] TubesPerCircuits(HydraulicWaterCircuits info, int circuits, int rows)
        {
            throw new NotImplementedException(); // calccoil-core phase 2
        }

        /// <summary>Aluminium fin thickness, mm.</summary>
        public static double FinsAlThickness(GeometryType geometry, double finPitch, int foilType, bool flag)
        {
            throw new NotImplementedException(); // calccoil-core phase 2
        }

        /// <summary>Air process through a heating coil: x in g/kg, h in kJ/kg.</summary>
        public static void GenerateHeatingCoilChartPoints(GenericCoil coil, out double[] x, out double[] h)
        {
            throw new NotImplementedException(); // calccoil-core phase 2
        }

        /// <summary>Air process through a water cooler, with dehumidification: x in g/kg, h in kJ/kg.</summary>
        public static void GenerateWaterCoolerChartPoints(WaterCoil coil, out double[] x, out double[] h)
        {
            throw new NotImplementedException(); // calccoil-core phase 2
        }

        /// <summary>Air process through a DX evaporator, with dehumidification: x in g/kg, h in kJ/kg.</summary>
        public static void GenerateEvaporatorChart(Evaporator coil, out double[] x, out double[] h)
        {
            throw new NotImplementedException(); // calccoil-core phase 2
        }
    }
}
