using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;

namespace ITS.Converters
{
    /// <summary>
    /// Объединяет вложенные папки и файлы папки в один список для дерева
    /// </summary>
    public class FolderItemsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The containers pass on the changes of the folder's own lists, so added and removed
            // items show at once.
            var items = new CompositeCollection();
            foreach (var value in values)
            {
                items.Add(new CollectionContainer { Collection = value as IEnumerable });
            }
            return items;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
