/*
 * Registers singleton components, one entry per exact runtime type while its component is alive,
 * so edit-mode code can forward Update and LateUpdate to those whose type carries
 * ExecuteInEditMode. Entries for destroyed components stay listed until Sweep drops them, but
 * Exists skips them, so their type can be saved again.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace CalraBex
{
    // Used to save all the instances of monosignleton and invoke the update
    // function of them manually.
    public static class MonoSingletonSaver
    {
        /// <summary>
        /// Caches the type's attributes and whether ExecuteInEditMode is among them, so the
        /// per-frame loops test a bool instead of using reflection.
        /// </summary>
        struct Item
        {
            internal Type type;
            internal Component behaviour;
            internal object[] attributes;
            internal bool executeInEditMode;
        }

        /// <summary>
        /// Compares exact types, so a subclass and its base count as different. The != null test is
        /// Unity's check and is false for destroyed components.
        /// </summary>
        public static bool Exists(Type type)
        {
            for (int i = 0; i < _items.Count; ++i)
                if (_items[i].type == type && _items[i].behaviour != null)
                    return true;
            return false;
        }

        public static void Sweep()
        {
            _items.RemoveAll((e) => e.behaviour == null);
        }

        public static void Save(Component behaviour)
        {
            if (behaviour == null)
                return;

            var type = behaviour.GetType();
            if (Exists(type))
            {
                LogFile.Instance.LogError("MonoSingletonSaver: {0}, already exists!", type.FullName);
                return;
            }

            var item = new Item()
            {
                type = type,
                attributes = type.GetCustomAttributes(true),
                executeInEditMode = false,
                behaviour = behaviour,
            };
            if (item.attributes != null)
            {
                for (int i = 0, iend = item.attributes.Length; i < iend; ++i)
                {
                    if (item.attributes[i] is ExecuteInEditMode)
                    {
                        item.executeInEditMode = true;
                        break;
                    }
                }
            }

            _items.Add(item);
        }

        /// <summary>
        /// Matches the component by reference and removes only the first match; returns whether one
        /// was found.
        /// </summary>
        public static bool Remove(Component behaviour)
        {
            for (int i = 0; i < _items.Count; ++i)
            {
                if (_items[i].behaviour == behaviour)
                {
                    _items.RemoveAt(i);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Does nothing in play mode. Otherwise each live edit-mode entry gets Update through
        /// SendMessage, which does not require a receiver.
        /// </summary>
        public static void UpdateInEditMode()
        {
            if (Application.isPlaying)
                return;

            // iend is read once, so entries added by an Update call during the loop are not
            // visited in this pass.
            for (int i = 0, iend = _items.Count; i < iend; ++i)
            {
                var item = _items[i];
                if (item.executeInEditMode && item.behaviour != null)
                {
                    item.behaviour.SendMessage("Update", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        public static void LateUpdateInEditMode()
        {
            if (Application.isPlaying)
                return;

            for (int i = 0, iend = _items.Count; i < iend; ++i)
            {
                var item = _items[i];
                if (item.executeInEditMode && item.behaviour != null)
                {
                    item.behaviour.SendMessage("LateUpdate", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        static List<Item> _items = new List<Item>();
    }
}
