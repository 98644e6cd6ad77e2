/*
 * Chooses the template for a Block. Only the Indicator property decides the choice: a Block with
 * an Indicator gets IndicatorBlockTemplate, and a Block without one gets NestedBlockDataTemplate.
 */
using CTSModel.Models.Blocks;
using System.Windows;
using System.Windows.Controls;

namespace BConstructor.Converters.DataTemplateSelector
{
    public class NestedBlockTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public System.Windows.DataTemplate NestedBlockDataTemplate
        {
            get;
            set;
        }

        public System.Windows.DataTemplate IndicatorBlockTemplate
        {
            get;
            set;
        }

        public System.Windows.DataTemplate IndicatorAndDataTemplate
        {
            get;
            set;
        }
        public override System.Windows.DataTemplate SelectTemplate(object item, DependencyObject container)
        {

             var nestedBlock = item as Block;
             if(nestedBlock != null) 
             {
                 if(nestedBlock.Indicator != null)return IndicatorBlockTemplate;

                 else return NestedBlockDataTemplate;

             }

             // An item that is not a Block, including null, gets no template from this selector.
             return null;
          
        }

    }
}
