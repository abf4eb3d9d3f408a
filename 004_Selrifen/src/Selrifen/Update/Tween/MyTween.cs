/*
 * All tweens share one static list, and each call to MyTween.Update steps them. A tween is stepped
 * while Enable is true and dropped on the first Update after it turns false.
 */
using System.Collections.Generic;
using UnityEngine;
 
namespace Selrifen.Update.Tween
{
    public abstract class MyTween
    {
        protected bool Enable = false;
        private static List<MyTween> _tweenList = null;

        public static void Add(MyTween tween)
        {
            if (_tweenList == null)
                _tweenList = new List<MyTween>();
            _tweenList.Insert(0, tween);
        }

        public static void Update()
        {
            if (_tweenList == null || _tweenList.Count == 0)
                return;
            // Walking backwards lets RemoveAt drop an entry without skipping the one after it.
            for (int i = _tweenList.Count - 1; i >= 0; --i)
            {
                if (!_tweenList[i].Enable)
                {
                    _tweenList.RemoveAt(i);
                    continue;
                }

                _tweenList[i].OnUpdate();
            }
        }

        public virtual void OnUpdate()
        {

        }
    }
}
