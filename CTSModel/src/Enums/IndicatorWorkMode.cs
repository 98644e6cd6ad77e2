/*
 * Selects tick-based or bar-based operation; without a converter it serializes as a number.
 */
namespace CTSModel.Enums
{
    public enum IndicatorWorkMode
    {
        OnTick = 0,
        OnBar = 1
    }
}
