/*
 * Five members valued 1 to 5; the default value 0 matches none.
 */
namespace RalneTec
{
    public enum holesState
    {
        blank = 1,
        notYetConnected = 2,
        alreadyConnected = 3,
        inlet = 4,
        outlet = 5,
    }
}
