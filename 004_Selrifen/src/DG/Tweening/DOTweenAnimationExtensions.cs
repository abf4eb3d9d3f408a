using System;

namespace DG.Tweening
{
    /// <summary>
    /// Per DOTweenAnimation extensions.
    /// They are here because they are needed by the editor but wouldn't be accessible outside of it
    /// </summary>
    public static class DOTweenAnimationExtensions
    {
        /// <summary>
        /// Type.IsSubclassOf is false for the type itself, so equality is checked as well.
        /// </summary>
        public static bool IsSameOrSubclassOf(this Type t, Type tBase)
        {
            return t.IsSubclassOf(tBase) || t == tBase;
        }
    }
}
