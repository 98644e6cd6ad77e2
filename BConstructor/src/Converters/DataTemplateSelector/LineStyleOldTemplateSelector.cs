/*
 * Chooses the display template for an IndicatorLine. A line whose Color, Type and Weigth are all
 * zero gets OldTemplate, and any other line gets NewTemplate. An item that is not an IndicatorLine
 * also gets OldTemplate.
 */
using CTSModel.Models.Line;
using System.Windows;
using System.Windows.Controls;

namespace BConstructor.Converters.DataTemplateSelector
{
    public class LineStyleOldTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public System.Windows.DataTemplate OldTemplate
        {
            get;
            set;
        }

        public System.Windows.DataTemplate NewTemplate
        {
            get;
            set;
        }

        public override System.Windows.DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            var line = item as IndicatorLine;

            if (line != null)
            {
                // One nonzero value is enough for NewTemplate; for example, Type 1 with Color 0
                // and Weigth 0 selects NewTemplate.
                if(line.Color == 0 && line.Type == 0 && line.Weigth == 0) {
                    return OldTemplate;

                }else return NewTemplate;
            }

            else return OldTemplate;

        }

    }
}
