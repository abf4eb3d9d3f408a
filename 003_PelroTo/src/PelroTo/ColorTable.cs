/*
 * Maps an integer to one of ten fixed colors in the table, wrapping indices that run past the end
 * so callers can cycle through them.
 */
using UnityEngine;
using IxriNix.Base;
namespace PelroTo
{
    public static class ColorTable
    {
        static Color[] table = new Color[]
        {
            Color.black,
            new Color(0.5f, 0.25f, 0.25f, 1),
            Color.red,
            new Color(1, 0.5f, 0, 1),
            Color.yellow,
            Color.green,
            Color.blue,
            new Color(1, 0, 1),
            Color.grey,
            Color.white
        };


        public static Color Index(int index)
        {
            // For example, index 12 gives 12 % 10 = 2, which is Color.red.
            return table[index % table.Length];
        }

    }
}
