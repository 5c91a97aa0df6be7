/*
 * Declares twelve public members whose implicit values run 0 through 11 in order.
 */
namespace RalneTec.Classes_etc
{
    public enum WindowTypes
    {
        wc,
        co,
        ra,
        cc,
        ec,
        rc,
        pp,
        pl,
        pc,
        ct,
        ap,
        pt
    }
}
