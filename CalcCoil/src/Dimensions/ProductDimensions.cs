namespace CalcCoil.Dimensions
{
    /// <summary>Outer dimensions of a catalogue product, mm.</summary>
    public class ProductDimensions
    {
        /// <summary>Round duct diameter.</summary>
        public int D { get; internal set; }
        public int L1 { get; internal set; }
        public int L { get; internal set; }
        public int B { get; internal set; }
        public int H { get; internal set; }
        /// <summary>Rectangular duct width.</summary>
        public int b { get; internal set; }
        /// <summary>Rectangular duct height.</summary>
        public int h { get; internal set; }
    }
}
