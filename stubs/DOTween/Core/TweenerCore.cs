// Stand-in for DOTween (DG.Tweening.Core): the getter/setter delegates and the typed tweener that
// reads its start value through the getter and writes every step through the setter.
using DG.Tweening.Plugins;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue;
        public T2 endValue;
        public T2 changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal readonly ABSTweenPlugin<T1, T2, TPlugOptions> tweenPlugin;

        internal TweenerCore(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            this.tweenPlugin = plugin;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration < 0f ? 0f : duration;
        }

        internal override void Startup()
        {
            startValue = tweenPlugin.ConvertToStartValue(getter());
            changeValue = tweenPlugin.GetChangeValue(plugOptions, startValue, endValue);
        }

        internal override void Apply(float easedProgress)
        {
            setter(tweenPlugin.Evaluate(plugOptions, getter, startValue, changeValue, easedProgress));
        }
    }
}
