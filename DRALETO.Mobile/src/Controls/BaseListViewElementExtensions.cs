/*
 * Flags the first and last items of a list of list-view elements, and leaves an empty list
 * untouched.
 */
using System.Collections.Generic;
using System.Linq;

namespace DRALETO.Mobile.Controls
{
    public static class BaseListViewElementExtensions
    {
        public static void SetFirstAndLastElements<T>(this IList<T> list) where T : BaseListViewElement
        {
            if (list.Any())
            {
                var firstElement = list[0];
                firstElement.IsFirstElement = true;

                // With a single item, both flags land on the same element.
                var lastElement = list[list.Count() - 1];
                lastElement.IsLastElement = true;
            }
        }
    }
}
