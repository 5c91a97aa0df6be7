/*
 * Holds a refrigerant coil's sizes. The constructor stores the given geometry in the inherited
 * CoilDimensions properties and keeps the four step arrays. Every other property has an internal
 * setter and keeps its default until code in the same assembly sets it. Unlike the water coil's
 * constructor, this one takes finPitch after overallLength, so positional calls must follow each
 * constructor's own order.
 */
using System;
using CalcCoil.States;

namespace CalcCoil.Dimensions
{
    /// <summary>Sizes of a refrigerant coil: the given geometry, completed by the calculation.</summary>
    public class FreonCoilDimensions : CoilDimensions
    {
        /// <summary>Inlets per refrigerant step, 6 entries, or null.</summary>
        public int[] StepInlets { get; internal set; }
        /// <summary>Outlets per refrigerant step, 6 entries, or null.</summary>
        public int[] StepOutlets { get; internal set; }
        /// <summary>Distributors per refrigerant step, 6 entries, or null.</summary>
        public int[] StepDistributors { get; internal set; }
        /// <summary>Distributor-connection flag per step (1 = "1_4" connection), or null.</summary>
        public int[] StepDistributorConnections { get; internal set; }
        public bool Option16 { get; internal set; }
        public bool Option17 { get; internal set; }

        /// <summary>
        /// The constructor sets none of these casing depths or D18 to D23, so they read 0 until
        /// assigned from inside the assembly.
        /// </summary>
        public int CasingDepthD { get; internal set; }
        public int CasingDepthE { get; internal set; }
        public int CasingDepthF { get; internal set; }
        public int CasingDepthG { get; internal set; }
        public int D18 { get; internal set; }
        public int D19 { get; internal set; }
        public int D20 { get; internal set; }
        public int D21 { get; internal set; }
        public int D22 { get; internal set; }
        public int D23 { get; internal set; }

        public FreonCoilDimensions(GeometryType geometryType, int finnedHeight, int finnedLength, int overallHeight,
            double overallLength, double finPitch, double finCoating, int flange, int connectionLength,
            int[] stepInlets, int[] stepOutlets, int[] stepDistributors, int[] stepDistributorConnections,
            CoilType coilType, int casingDepth, bool option16 = false, bool option17 = false)
        {
            GeometryType = geometryType;
            FinnedHeight = finnedHeight;
            FinnedLength = finnedLength;
            OverallHeight = overallHeight;
            // Math.Round sends a midpoint to the even integer, so 1200.5 becomes 1200 and 1201.5
            // becomes 1202.
            OverallLength = (int)Math.Round(overallLength);
            FinPitch = finPitch;
            // The cast truncates toward zero, so a coating of 0.9 is stored as 0.
            FinCoating = (int)finCoating;
            // One flange value serves as both the top and the bottom flange.
            TopFlange = flange;
            BottomFlange = flange;
            ConnectionLength = connectionLength;
            // Arrays are reference types, so these properties share the caller's arrays, and later
            // changes to them show here.
            StepInlets = stepInlets;
            StepOutlets = stepOutlets;
            StepDistributors = stepDistributors;
            StepDistributorConnections = stepDistributorConnections;
            CoilType = coilType;
            CasingDepth = casingDepth;
            Option16 = option16;
            Option17 = option17;
        }
    }
}
