/*
 * A singleton component that also runs in edit mode and exposes Unity's frame delta time through a
 * static property.
 */
using UnityEngine;
using IxriNix.Base;

namespace PelroTo
{
    [ExecuteInEditMode]
    public class EditorTimer : MonoSingleton<EditorTimer>
    {
        public static float deltaTime
        { 
            get { return Time.deltaTime; }
        }
    }
}
