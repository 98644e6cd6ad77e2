namespace CTSModel.Enums
{
    /// <summary>
    /// Chart periods. The value is the index of the period in the dialogs' combo boxes, so the
    /// order must not change.
    /// </summary>
    public enum TimeFrameType
    {
        None = 0,
        m1 = 1,
        m5 = 2,
        m15 = 3,
        m30 = 4,
        m60 = 5,
        m240 = 6,
        d1 = 7,
        w1 = 8,
        m1month = 9
    }
}
