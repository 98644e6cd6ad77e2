namespace CTSModel.Enums
{
    /// <summary>
    /// Kinds of signal of an oscillator.
    /// </summary>
    public enum SignalType
    {
        Locating = 0,
        Intersection = 1,
        Direction = 2,
        Peak = 3
    }
}
