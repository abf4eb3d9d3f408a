/*
 * Moves a GameObject's local position in a straight line at constant speed. Creating a tween adds
 * it to MyTween's shared list, and it advances only when MyTween.Update runs. Once the duration
 * has passed, it snaps to the end point, disables itself and fires its callback once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Selrifen.Update.Tween
{
    public class MyTweenPosition : MyTween
    {
        GameObject _targetGO;
        Vector3 _startPos;
        Vector3 _endPos;
        float _duration;
        float _deltaTime;
        Vector3 _speed;

        public Action Callback;

        public GameObject TargetGO { get => _targetGO; set => _targetGO = value; }
        public Vector3 StartPos { get => _startPos; set => _startPos = value; }
        public Vector3 EndPos { get => _endPos; set => _endPos = value; }
        public float Duration { get => _duration; set => _duration = value; }
        public float DeltaTime { get => _deltaTime; set => _deltaTime = value; }
        public Vector3 Speed { get => _speed; set => _speed = value; }

        public static MyTweenPosition Create( GameObject go,  Vector3  endPos,  float duration, Action action = null)
        {
            // This overload starts the tween from the object's current local position.
            return Create(go, go.transform.localPosition, endPos, duration, action);
        }

        public static MyTweenPosition Create( GameObject go,  Vector3  startPos,  Vector3  endPos,  float duration, Action action = null)
        {
            MyTweenPosition tween = new MyTweenPosition();
            Add(tween);
            tween.TargetGO = go;
            tween.EndPos = endPos;
            tween.StartPos = startPos;
            // A zero or negative duration becomes 0.01 s, so the speed division below never
            // divides by zero and the tween ends as soon as 0.01 s has accumulated.
            tween.Duration = duration <= 0 ? 0.01f : duration;
            tween.Enable = true;
            tween.Callback = action;
            var delta = endPos - startPos ;
            // Speed is distance per second. For example, moving (0,10,0) over 2 s gives (0,5,0),
            // so after 0.5 s the object sits at start + (0,2.5,0).
            tween.Speed = delta / tween.Duration;
            tween.DeltaTime = 0;
            return tween;
        }
  
        public override void OnUpdate()
        {
            base.OnUpdate();
            if (!Enable)
                return;
            if (Enable)
            {
                _deltaTime += Time.deltaTime;
                TargetGO.transform.localPosition = StartPos + (Speed * _deltaTime);
            }

            if (_deltaTime >= Duration)
            {
                Enable = false;
                _deltaTime = 0;
                // Snapping to EndPos removes the overshoot from the last step, which can pass the
                // end point when deltaTime exceeds Duration.
                TargetGO.transform.localPosition = EndPos;
                
                if (Callback != null)
                {
                    Callback();
                }

                // Clearing the callback stops it from running again and drops the references it
                // holds.
                Callback = null;
            }

        }
    }
}
