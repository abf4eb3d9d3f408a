/*
 * A component that attaches any object to a GameObject. Get returns the existing holder or adds
 * one, so repeated calls share one holder.
 */
using UnityEngine;

namespace Common
{
    public class UICustomDataHolder : NGUIMonoBehaviour
    {
        public object data
        {
            get;
            set;
        }

        public static UICustomDataHolder Get(GameObject go)
        {
            UICustomDataHolder holder = NGUIMonoBehaviour.GetComponent<UICustomDataHolder>(go);
            if (holder == null)
            {
                holder = go.AddComponent<UICustomDataHolder>();
            }

            return holder;
        }
    }

}
