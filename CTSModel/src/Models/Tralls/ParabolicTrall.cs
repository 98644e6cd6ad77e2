using CTSModel.Models.Indicators;

namespace CTSModel.Models.Tralls
{
    /// <summary>
    /// Trailing stop by Parabolic SAR.
    /// </summary>
    public class ParabolicTrall : Indicator
    {
        public ParabolicTrall()
        {
            Name = "ParabolicTrall";
            ScreenName = "Трал по Parabolic";
        }
    }
}
