namespace CalcCoil.Validation
{
    /// <summary>Outcome of the last validation or calculation: ErrorCode 0 = success.</summary>
    public class ErrorInfo
    {
        public int ErrorCode { get; internal set; }
        public string ErrorMessage { get; internal set; }
    }
}
