using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using CRUD.Helpers;
using CTSModel.Models.Indicators;
using CTSModel.Models.Line;
using CTSModel.Models.Template;

namespace BConstructor.Helpers
{
    /// <summary>
    /// Imports the custom indicators of a MetaTrader chart template (.tpl) as user indicators.
    /// A template is plain text of tagged sections; a custom indicator is an &lt;indicator&gt;
    /// section with name=Custom Indicator, an &lt;expert&gt; block holding its name and an
    /// &lt;inputs&gt; block of key=value lines, and color_N, style_N, weight_N for each line N.
    /// </summary>
    public static class TPLHelper
    {
        /// <summary>
        /// Открывает шаблон графика и возвращает его пользовательские индикаторы, null если файл не выбран
        /// </summary>
        public static List<UserIndicator> GetTpl()
        {
            // The dialog helper returns the file's text; cancel and read errors both give "".
            string text = OpenDialogHelper.GetFileContentFromOpenDialog(".tpl", "Шаблоны MetaTrader (*.tpl)|*.tpl");
            if (string.IsNullOrEmpty(text))
                return null;
            return Parse(text);
        }

        /// <summary>
        /// Разбирает текст шаблона графика и возвращает пользовательские индикаторы
        /// </summary>
        public static List<UserIndicator> Parse(string text)
        {
            var result = new List<UserIndicator>();

            bool inIndicator = false, inExpert = false, inInputs = false, isCustom = false;
            string expertName = null;
            ObservableCollection<TplDataType> inputs = null;
            SortedDictionary<int, IndicatorLine> lines = null;

            foreach (var raw in text.Split('\n'))
            {
                string line = raw.Trim();

                switch (line)
                {
                    case "<indicator>":
                        inIndicator = true;
                        inExpert = inInputs = isCustom = false;
                        expertName = null;
                        inputs = new ObservableCollection<TplDataType>();
                        lines = new SortedDictionary<int, IndicatorLine>();
                        continue;
                    case "</indicator>":
                        if (inIndicator && isCustom && !string.IsNullOrEmpty(expertName))
                            result.Add(CreateIndicator(expertName, inputs, lines));
                        inIndicator = inExpert = inInputs = false;
                        continue;
                    case "<expert>":
                        inExpert = inIndicator;
                        continue;
                    case "</expert>":
                        inExpert = false;
                        continue;
                    case "<inputs>":
                        inInputs = inExpert;
                        continue;
                    case "</inputs>":
                        inInputs = false;
                        continue;
                }

                int eq = line.IndexOf('=');
                if (!inIndicator || eq <= 0)
                    continue;

                string key = line.Substring(0, eq);
                string value = line.Substring(eq + 1);

                if (inInputs)
                {
                    // A value that is not a number is passed to iCustom quoted.
                    double number;
                    inputs.Add(new TplDataType
                    {
                        Key = key,
                        Value = value,
                        IsString = !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                    });
                }
                else if (inExpert)
                {
                    if (key == "name")
                        expertName = value;
                }
                else if (key == "name")
                {
                    isCustom = value == "Custom Indicator";
                }
                else
                {
                    SetLineValue(lines, key, value);
                }
            }

            return result;
        }

        /// <summary>
        /// Записывает color_N, style_N или weight_N в линию N
        /// </summary>
        private static void SetLineValue(SortedDictionary<int, IndicatorLine> lines, string key, string value)
        {
            int underscore = key.LastIndexOf('_');
            int index;
            long number;
            if (underscore <= 0 || !int.TryParse(key.Substring(underscore + 1), out index) || !long.TryParse(value, out number))
                return;

            string name = key.Substring(0, underscore);
            if (name != "color" && name != "style" && name != "weight")
                return;

            IndicatorLine indicatorLine;
            if (!lines.TryGetValue(index, out indicatorLine))
            {
                indicatorLine = new IndicatorLine { Name = "линия " + index };
                lines[index] = indicatorLine;
            }

            // Colors are written unsigned (clrNONE is 4294967295), so they are kept as the same
            // 32 bits in an int.
            if (name == "color")
                indicatorLine.Color = unchecked((int)number);
            else if (name == "style")
                indicatorLine.Type = (int)number;
            else
                indicatorLine.Weigth = (int)number;
        }

        /// <summary>
        /// Создаёт пользовательский индикатор по имени из шаблона, его параметрам и линиям
        /// </summary>
        private static UserIndicator CreateIndicator(string expertName, ObservableCollection<TplDataType> inputs, SortedDictionary<int, IndicatorLine> lines)
        {
            // "Examples\Custom Moving Average" is the indicator "Custom Moving Average" in the
            // Indicators\Examples folder. iCustom gets Path + UserName inside an MQL4 string
            // literal, so the folder's backslashes are doubled there.
            int slash = expertName.LastIndexOf('\\');
            string path = slash >= 0 ? expertName.Substring(0, slash + 1).Replace("\\", "\\\\") : "";
            string userName = expertName.Substring(slash + 1);

            // SettingsParam has the layout written by the user indicator dialog: time frame
            // (0 = the chart's), line, shift, then the parameter values.
            string settings = "0;0;1;" + string.Join(";", inputs.Select(t => t.Value));

            return new UserIndicator
            {
                UserName = userName,
                ScreenName = userName,
                Path = path,
                SettingsParam = settings,
                ParamsDictionary = inputs,
                // Lines stays unset for a template without line styles; the dialog then offers
                // lines 0..LineCount, which is why LineCount is the last line's index.
                Lines = lines.Count > 0 ? new ObservableCollection<IndicatorLine>(lines.Values) : null,
                LineCount = lines.Count > 0 ? lines.Count - 1 : 0
            };
        }
    }
}
