/*
 * Exposes the Animation component on this GameObject through an AnimationPlayer built in Reset,
 * which Unity calls from the editor and Awake calls at runtime. Play and Stop report whether that
 * player exists.
 */
using UnityEngine;

namespace PelroTo
{
    [RequireComponent(typeof(Animation))]
    [ExecuteInEditMode]
    public class AnimPlayer : MonoBehaviour
    {
        private Animation m_animation;
        private AnimationPlayer m_imp;

        public Animation animation
        {
            get { return m_animation; }
        }

        private void Reset()
        {
            // The null check makes repeated Reset calls keep the existing player. Without an
            // Animation component, m_imp stays null.
            if (m_imp == null || m_animation == null)
            {
                m_animation = GetComponent<Animation>();
                if (m_animation != null)
                {
                    m_imp = new AnimationPlayer();
                    m_imp.Initialize(m_animation);
                }
            }
        }

        public void Awake()
        {
            Reset();
        }

        public void OnDestroy()
        {
            m_imp = null;
            m_animation = null;
        }

        public bool Stop()
        {
            if (m_imp != null)
            {
                m_imp.Stop();
                return true;
            }
            return false;
        }

        public bool Play(string animationName, WrapMode wrapMode = WrapMode.Default, bool isCrossFade = true, float crossFadeTime = 0.2f, float speed = 1f, float normalizedTime = 0f)
        {
            // This returns false without playing when no player was built, and otherwise returns
            // AnimationPlayer.Play's result.
            return m_imp != null && m_imp.Play(animationName, wrapMode, crossFadeTime, speed, false, normalizedTime, 0);
        }
    }
}
