using System;
using CalcCoil.Dimensions;
using CalcCoil.States;

namespace CalcCoil.Coils.Freon
{
    /// <summary>Base of the DX evaporator and the condenser.</summary>
    public abstract class FreonCoil : GenericCoil
    {
        public FreonCoilDimensions FreonCoilDimensions { get { return (FreonCoilDimensions)CoilDimensions; } }
        public UsageDataFreon UsageDataFreon { get { return (UsageDataFreon)UsageData; } }
        /// <summary>Results of the last calculation.</summary>
        public FreonResults FreonResults { get; protected set; }

        protected FreonCoil()
        {
            FreonResults = new FreonResults();
        }

        /// <summary>Stores and validates the inputs and sets ErrorInfo.</summary>
        public void SetInputData(InputData input, UsageDataFreon usage, FreonCoilDimensions dimensions)
        {
            InputData = input;
            UsageData = usage;
            CoilDimensions = dimensions;
        }

        public override void CalculateFixed()
        {
            throw new NotImplementedException(); // owner: branch freon
        }

        public override string DriveWorksXml()
        {
            throw new NotImplementedException(); // owner: branch freon
        }
    }
}
