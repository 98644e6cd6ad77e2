using CTSModel.Models.Indicators;

namespace CTSModel.Models.Orders
{
    /// <summary>
    /// Condition on an open order.
    /// </summary>
    public class OpenOrder : Indicator
    {
        public OpenOrder()
        {
            Name = "OpenOrder";
            ScreenName = "Открытый ордер";
        }
    }
}
