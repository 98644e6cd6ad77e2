using CTSModel.Enums;

namespace CTSModel.Models.Time
{
    /// <summary>
    /// A trading session. Start and End are display strings ("weekday\tHH:mm");
    /// StartHoursAndMinTrade and EndHoursAndMinTrade hold only "HH:mm".
    /// </summary>
    public class TradeTime
    {
        public string Start { get; set; }
        public string End { get; set; }
        public string StartHoursAndMinTrade { get; set; }
        public string EndHoursAndMinTrade { get; set; }
        public TradeDaysType StartTradeDays { get; set; }
        public TradeDaysType EndTradeDays { get; set; }
        public TradeTimeType TradeTimeType { get; set; }
    }
}
