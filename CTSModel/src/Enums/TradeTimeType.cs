namespace CTSModel.Enums
{
    /// <summary>
    /// Kind of a trading session.
    /// </summary>
    public enum TradeTimeType
    {
        TimeInterval = 0
    }
}
