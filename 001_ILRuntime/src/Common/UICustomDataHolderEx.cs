/*
 * Same as UICustomDataHolder, but a separate component type, so Get on one never returns the other
 * and a GameObject can hold both.
 */
using UnityEngine;

namespace Common
{
    public class UICustomDataHolderEx : NGUIMonoBehaviour
    {
        public object data
        {
            get;
            set;
        }

        public static UICustomDataHolderEx Get(GameObject go)
        {
            UICustomDataHolderEx holder = NGUIMonoBehaviour.GetComponent<UICustomDataHolderEx>(go);
            if (holder == null)
            {
                holder = go.AddComponent<UICustomDataHolderEx>();
            }

            return holder;
        }
    }

}
