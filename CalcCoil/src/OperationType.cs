namespace CalcCoil
{
    /// <summary>Flow control of a run-around pump package.</summary>
    public enum OperationType
    {
        /// <summary>Three-way valve.</summary>
        Tiekimas = 0,
        FrequencyInverter = 1
    }
}
