namespace CTSModel.Enums
{
    /// <summary>
    /// Days of a trading session. The value is the index in the weekday combo boxes; any other
    /// index gives All.
    /// </summary>
    public enum TradeDaysType
    {
        Monday = 0,
        Tuesday = 1,
        Wednesday = 2,
        Thursday = 3,
        Friday = 4,
        Saturday = 5,
        Sunday = 6,
        All = 7
    }
}
