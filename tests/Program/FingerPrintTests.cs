/*
 * Checks that FingerPrint.ValueNew returns the same non-empty string on repeated calls, and that
 * Value changes when only the first machine input differs.
 */
using RalneTec.Classes_etc;
using Xunit;

namespace RalneTec.Tests.Program
{
    public class FingerPrintTests
    {
        [Fact]
        public void ValueNew_IsStableAndFollowsTheMachineInputs()
        {
            string first = FingerPrint.ValueNew();

            Assert.False(string.IsNullOrEmpty(first));
            Assert.Equal(first, FingerPrint.ValueNew());
            Assert.NotEqual(FingerPrint.Value("PC-1", "WORKGROUP", "8"), FingerPrint.Value("PC-2", "WORKGROUP", "8"));
        }
    }
}
