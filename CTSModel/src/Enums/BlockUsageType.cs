/*
 * Block role, either none, indicator or cancel block; it has no converter, so JSON holds numbers.
 */
namespace CTSModel.Enums
{
    public enum BlockUsageType
    {
        None = 0,
        Indicator = 1,
        CancelBlock = 2
    }
}
