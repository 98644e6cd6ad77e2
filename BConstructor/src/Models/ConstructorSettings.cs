/*
 * Holds a trading strategy's saved settings: the blocks for opening and closing long and short
 * positions, stops, trails, trading time, limit-order conditions, lot, take-profit, stop and
 * application settings, exit parameters and a name. It is shaped for Newtonsoft.Json. Properties
 * marked with NullValueHandling.Ignore are left out of the JSON when null. Tralls, LotSettings,
 * TakeProfitSett, StopSett, AppSettings and Name carry no such attribute, so under default
 * serializer settings a null value is written as an explicit JSON null. The four open/close
 * properties are nested collections: an outer collection whose items are themselves collections of
 * Block.
 */
namespace BConstructor.Models
{
    using System.Collections.ObjectModel;
    using CTSModel.Models.Blocks;
    using CTSModel.Models.Condition;
    using CTSModel.Models.Indicators;
    using CTSModel.Models.Tralls;

    /// <summary>
    /// Класс сохраняемых настроек
    /// </summary>
    public class ConstructorSettings
    {
        /// <summary>
        /// Блоки открытия в лонг
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ObservableCollection<ObservableCollection<Block>> OpenBuy { get; set; }

        /// <summary>
        /// Блоки открытия в шорт
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ObservableCollection<ObservableCollection<Block>> OpenSell { get; set; }

        /// <summary>
        /// Блоки закрытия лонга
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ObservableCollection<ObservableCollection<Block>> CloseBuy { get; set; }

        /// <summary>
        /// Блоки закрытия шорта
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ObservableCollection<ObservableCollection<Block>> CloseSell { get; set; }

        /// <summary>
        /// Стопы
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ObservableCollection<Indicator> Stops { get; set; }

        /// <summary>
        /// Тралы
        /// </summary>
        public ObservableCollection<Trall> Tralls { get; set; }

        /// <summary>
        /// Время работы
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ObservableCollection<CTSModel.Models.Time.TradeTime> TradeTime { get; set; }

        /// <summary>
        /// Блоки работы с лимитками
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ConditionLimit ConditionLimitBuy { get; set; }

        /// <summary>
        /// Блоки работы с лимитками
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ConditionLimit ConditionLimitSell  { get; set; }

        /// <summary>
        /// Settings
        /// </summary>
        public CTSModel.Models.Settings.LotSettings LotSettings { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so under default serializer settings a null value is
        /// written out rather than omitted.
        /// </summary>
        public CTSModel.Models.Settings.TakeProfitSettings TakeProfitSett { get; set; }

        /// <summary>
        /// Like TakeProfitSett, a null value is kept in the JSON under default serializer settings.
        /// </summary>
        public CTSModel.Models.Settings.StopSettings StopSett { get; set; }

        /// <summary>
        /// No NullValueHandling attribute here either, so a missing value is written as null.
        /// </summary>
        public CTSModel.Models.Settings.ApplicationSettings AppSettings { get; set; }

        /// <summary>
        /// Exit 
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ExitParams ExitSet { get; set; }

        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; set; }
    }
}
