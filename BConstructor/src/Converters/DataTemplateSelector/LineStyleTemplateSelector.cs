/*
 * Picks one of five templates for an IndicatorLine by comparing its integer Type with the LineType
 * enum values. An item that is not an IndicatorLine, or one whose Type matches none of the five
 * values, gets null.
 */
using CTSModel.Models.Line;
using System.Windows;
using System.Windows.Controls;

namespace BConstructor.Converters.DataTemplateSelector
{
    public class LineStyleTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public System.Windows.DataTemplate FirstLineTemplate
        {
            get;
            set;
        }

        public System.Windows.DataTemplate SecondLineTemplate
        {
            get;
            set;
        }

        public System.Windows.DataTemplate ThirdLineTemplate
        {
            get;
            set;
        }

        public System.Windows.DataTemplate FourLineTemplate
        {
            get;
            set;
        }

        public System.Windows.DataTemplate FifthLineTemplate
        {
            get;
            set;
        }

        public override System.Windows.DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            var line = item as IndicatorLine;

            if (line != null)
            {

                // Type is stored as an int, so each LineType member is cast before it is compared;
                // for example, a Type equal to (int)LineType.dotLine returns ThirdLineTemplate.
                switch (line.Type)
                {
                    case (int)LineType.solid:
                        return FirstLineTemplate;
                    case (int)LineType.dashedLine:
                        return SecondLineTemplate;
                    case (int)LineType.dotLine:
                        return ThirdLineTemplate;
                    case (int)LineType.dashedDottedLine:
                        return FourLineTemplate;
                    case (int)LineType.dotDotLine:
                        return FifthLineTemplate;

                }
            }
            // Returning null means this selector picks no template, so WPF falls back to its own
            // template lookup for the content.
            return null;
        }

    }
}
