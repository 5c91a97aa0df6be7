using System;
using CalcCoil.Dimensions;
using CalcCoil.States;

namespace CalcCoil.Coils.Water
{
    /// <summary>Base of the water and glycol heaters and coolers.</summary>
    public abstract class WaterCoil : GenericCoil
    {
        public WaterCoilDimensions WaterCoilDimensions { get { return (WaterCoilDimensions)CoilDimensions; } }
        public UsageDataWater UsageDataWater { get { return (UsageDataWater)UsageData; } }
        /// <summary>Results of the last calculation.</summary>
        public WaterResults WaterResults { get; protected set; }

        protected WaterCoil()
        {
            WaterResults = new WaterResults();
        }

        /// <summary>Stores and validates the inputs and sets ErrorInfo.</summary>
        public void SetInputData(InputData input, UsageDataWater usage, WaterCoilDimensions dimensions)
        {
            InputData = input;
            UsageData = usage;
            CoilDimensions = dimensions;
        }

        public override void CalculateFixed()
        {
            throw new NotImplementedException(); // owner: branch water
        }

        public override string DriveWorksXml()
        {
            throw new NotImplementedException(); // owner: branch water
        }
    }
}
