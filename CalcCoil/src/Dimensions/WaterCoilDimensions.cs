/*
 * Holds a water coil's sizes. The constructor stores the given geometry in the inherited
 * CoilDimensions properties and keeps the requested connection size apart from ConnectionSize, the
 * size actually used. The fins, headers, manifold, geometry data and D-fields have internal
 * setters and stay 0 or null until code in the same assembly sets them.
 */
using System;
using CalcCoil.States;

namespace CalcCoil.Dimensions
{
    /// <summary>Sizes of a water coil: the given geometry, completed by the calculation.</summary>
    public class WaterCoilDimensions : CoilDimensions
    {
        /// <summary>Connection size as given, inch (0 = automatic).</summary>
        public double RequiredConnectionSize { get; internal set; }
        public bool Option13 { get; internal set; }
        public bool Option14 { get; internal set; }
        public bool Option15 { get; internal set; }

        /// <summary>Drain nozzle (d5).</summary>
        public int DrenazoAtvamzdys { get; internal set; }
        public int D14 { get; internal set; }
        public int D14_14 { get; internal set; }
        public int D15 { get; internal set; }
        public int D16 { get; internal set; }
        /// <summary>Number of fins (0 = no fins).</summary>
        public int FinsNumberPerCoil { get; internal set; }
        /// <summary>Connection size actually used, inch.</summary>
        public double ConnectionSize { get; internal set; }
        public int HeaderCount { get; internal set; }
        /// <summary>
        /// The constructor sets neither this nor GeometryData, so both are null until assigned.
        /// </summary>
        public ManifoldDimensions ManifoldDimensions { get; internal set; }
        /// <summary>Geometry actually used.</summary>
        public GeometryData GeometryData { get; internal set; }

        /// <summary>
        /// Here finPitch comes second, and connectionLength, casingDepth and flange come last, an
        /// order that differs from the refrigerant coil's constructor.
        /// </summary>
        public WaterCoilDimensions(GeometryType geometryType, double finPitch, int finnedHeight, int finnedLength,
            int overallHeight, double overallLength, double finCoating, double connectionSize, CoilType coilType,
            int connectionLength, int casingDepth, int flange, bool option13 = false, bool option14 = false, bool option15 = false)
        {
            GeometryType = geometryType;
            FinPitch = finPitch;
            FinnedHeight = finnedHeight;
            FinnedLength = finnedLength;
            OverallHeight = overallHeight;
            // The value is rounded to the nearest integer, with a midpoint going to the even one,
            // so 900.5 gives 900.
            OverallLength = (int)Math.Round(overallLength);
            // The cast truncates toward zero, so 1.7 is stored as 1.
            FinCoating = (int)finCoating;
            // Only the request is kept, with 0 meaning automatic, and ConnectionSize stays 0 until
            // it is set.
            RequiredConnectionSize = connectionSize;
            CoilType = coilType;
            ConnectionLength = connectionLength;
            CasingDepth = casingDepth;
            TopFlange = flange;
            BottomFlange = flange;
            Option13 = option13;
            Option14 = option14;
            Option15 = option15;
        }
    }
}
