namespace CTSModel.Models.Line
{
    /// <summary>
    /// Line styles, numbered as the MQL4 STYLE_ constants.
    /// </summary>
    public enum LineType
    {
        solid = 0,
        dashedLine = 1,
        dotLine = 2,
        dashedDottedLine = 3,
        dotDotLine = 4
    }
}
