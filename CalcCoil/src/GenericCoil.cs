using System.Globalization;
using System.Xml.Linq;
using CalcCoil.Dimensions;
using CalcCoil.States;
using CalcCoil.Validation;

namespace CalcCoil
{
    /// <summary>Base of the water and refrigerant coils: the inputs, the error state and the calculation entry points.</summary>
    public abstract class GenericCoil
    {
        /// <summary>The usage data passed to SetInputData, with the outputs filled.</summary>
        public UsageData UsageData { get; protected set; }
        /// <summary>The states passed to SetInputData; the outlet states are filled by the calculation.</summary>
        public InputData InputData { get; protected set; }
        /// <summary>Set by SetInputData and by every calculation method.</summary>
        public ErrorInfo ErrorInfo { get; protected set; }
        /// <summary>The dimensions passed to SetInputData, completed by the calculation.</summary>
        public CoilDimensions CoilDimensions { get; protected set; }

        protected GenericCoil()
        {
            ErrorInfo = new ErrorInfo();
        }

        /// <summary>Free selection: finds the coil that meets the duty and fills every output.</summary>
        public abstract void Calculate();

        /// <summary>Rates a fixed catalogue product.</summary>
        public abstract void CalculateFixed();

        /// <summary>DriveWorks CAD export of the calculated coil.</summary>
        public abstract string DriveWorksXml();

        /// <summary>The DriveWorks export: the coil code, the sizes every coil has, then the coil kind's own fields.</summary>
        protected string DriveWorksXml(string code, params XAttribute[] own)
        {
            CoilDimensions d = CoilDimensions;
            UsageData u = UsageData;
            var coil = new XElement("Coil",
                new XAttribute("Code", code ?? ""),
                new XAttribute("Rows", u.RowsNumber),
                new XAttribute("TubesPerHeight", d.TubesNumberPerHeight),
                new XAttribute("Circuits", u.CircuitsNumber),
                new XAttribute("FinnedLength", d.FinnedLength),
                new XAttribute("FinnedHeight", d.FinnedHeight),
                new XAttribute("FinPitch", d.FinPitch.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("OverallLength", d.OverallLength),
                new XAttribute("OverallHeight", d.OverallHeight),
                new XAttribute("CasingDepth", d.CasingDepthTotal));
            coil.Add(own);
            return new XElement("DriveWorks", coil).ToString();
        }
    }
}
