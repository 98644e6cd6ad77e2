namespace CTSModel.Models.Line
{
    /// <summary>
    /// A line (buffer) of a custom indicator. Type holds a LineType value; Color, Type and Weigth
    /// all 0 mean no style.
    /// </summary>
    public class IndicatorLine
    {
        public string Name { get; set; }
        public int Color { get; set; }
        public int Type { get; set; }
        public int Weigth { get; set; }
    }
}
