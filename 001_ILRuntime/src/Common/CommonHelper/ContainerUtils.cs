/*
 * Adds or overwrites a dictionary entry. It returns true only when the key was new; an overwrite
 * returns false, and a null dictionary is left alone and also returns false.
 */
using System.Collections.Generic;

namespace Common.CommonHelper
{
    public class ContainerUtils
    {
        public static bool DictionaryAdd<K, V>(Dictionary<K, V> tagDict, K key, V value)
        {
            if (tagDict != null)
            {
                V _value;
                if (!tagDict.TryGetValue(key, out _value))
                {
                    tagDict.Add(key, value);
                    return true;
                }
                else
                {
                    tagDict[key] = value;
                }
            }

            return false;
        }
    }
}
