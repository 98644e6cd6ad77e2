using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BConstructor.Utils
{
    /// <summary>
    /// Расширения коллекций
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Удаляет из коллекции все указанные элементы
        /// </summary>
        /// <param name="collection">коллекция</param>
        /// <param name="items">удаляемые элементы</param>
        public static void RemoveAll<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                collection.Remove(item);
            }
        }
    }
}
