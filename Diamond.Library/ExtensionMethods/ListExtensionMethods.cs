using System.Collections.Generic;

namespace Diamond.Library.ExtensionMethods
{
    public static class MyExtensions
    {
        /// <summary>
        /// Adding item to beginning of List
        /// </summary>
        /// <typeparam name="T">List type</typeparam>
        /// <param name="list">List instance</param>
        /// <param name="item">Item to add</param>
        public static void AddToFront<T>(this List<T> list, T item)
        {
            // Inserting at index 0 shifts every existing element, so each call costs time
            // proportional to the list length.
            list.Insert(0, item);
        }

        /// <summary>
        /// Appends in argument order; with no arguments the list is left unchanged.
        /// </summary>
        public static void AddToListt<T>(this List<T> list, params T[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                list.Add(items[i]);
            }
        }
    }
}
