/*
 * Drives a model's animation and fade from its own movement. Each frame, the distance moved since
 * the last frame gives a speed, and a signed frame counter must pass MinCheckFrame consecutive
 * moving or still frames before the state flips. Movement plays the looping run clip scaled by
 * speed; stillness plays the idle loop and, after a random 8 to 16 second wait, idle_rest. m_alpha
 * is the target opacity, eased by m_alphaModifier and written to cached materials; both stay null
 * unless a subclass sets them.
 */
using System;
using UnityEngine;
using
CalraBex;
using SolriTra;
using PelroTo;

[ExecuteInEditMode]
public class
    WingAnimationController: CachedMonoBehaviour
{
    /// <summary>
    /// A state flip needs the counter's magnitude to exceed this, i.e. at least 11 consecutive
    /// frames of the new kind.
    /// </summary>
    private const int MinCheckFrame = 10;
    /// <summary>
    /// Speed in units per second at or above which a frame counts as moving; speeds between
    /// EpsilonMoveSpeed and this count as neither moving nor still.
    /// </summary>
    private const float MinMoveSpeed = 0.25f;
    private const float AlphaSpeed = 1;
    private const float AlphaFadeTime = 1;
    private const float EpsilonMoveSpeed = 0.02f;
    private const float CrossFadeTime = 0.3f;
    private const string Anim_Idle = "idle";
    private const string Anim_Idle2 = "idle_rest";
    private const string Anim_Move = "run";

    /// <summary>
    /// Run clip speed is the latched moving speed divided by this, clamped to [MinMoveAnimSpeed,
    /// MaxMoveAnimSpeed]: 14 units/s gives 2.0, and 3.5 gives 0.5, which clamps to 0.75.
    /// </summary>
    private const float BaseMoveAnimSpeed = 7;
    private const float MaxMoveAnimSpeed = 2.5f;
    private const float MinMoveAnimSpeed = 0.75f;
    private const float IdleTimeRangeMin = 8;
    private const float IdleTimeRangeMax = 16;

    /// <summary>
    /// Positive while counting consecutive moving frames, negative while counting still frames;
    /// saturates at plus or minus MinCheckFrame.
    /// </summary>
    private int m_moveOrIdleFrameCount;
    /// <summary>
    /// 0 means the idle state. It is set once from the measured speed when movement begins and not
    /// refreshed after; it is -1 after despawn so the next spawn resets.
    /// </summary>
    private float m_movingSpeed;
    private AnimationPlayer m_animPlayer;
    private Vector3 m_lastPosition = Vector3.zero;
    private float?
        m_idle2AnimTime;
    /// <summary>
    /// When positive, seconds left before idle_rest starts; when negative, seconds of idle_rest
    /// still to play.
    /// </summary>
    private float m_idleTime;

    private
        bool m_paused;

    public bool
        paused
    {
        get { return m_paused; }
    }

    [Range(0, 1)] public float m_alpha = 1;

    protected
        MathEx.Interpolator_Linear
            m_alphaModifier;

    protected
        BaseMaterialsCache m_materialsCache;

    protected ModelInfoCache
        m_modelInfoCache;

    // Override
    protected override void OnAwake()
    {
        var animation = gameObject.GetComponent<Animation>();
        if (animation != null)
        {
            m_animPlayer = new AnimationPlayer();
            m_animPlayer.Initialize(animation);
        }

        m_lastPosition = transform.position;
        m_modelInfoCache = gameObject.GetComponent<ModelInfoCache>();
    }

    protected override
        void OnFinish()
    {
        if (m_materialsCache != null)
        {
            m_materialsCache.Revert();
        }

        base.
            OnFinish();
    }

    private void _Reset()
    {
        m_lastPosition = transform.position;
        m_moveOrIdleFrameCount = 0;
        m_idleTime = UnityEngine.Random.Range(IdleTimeRangeMin, IdleTimeRangeMax);
        m_movingSpeed = 0;
        // Restarts the fade from fully transparent toward m_alpha, and ApplyAlpha(0) below makes
        // the model invisible at once so it fades in.
        if (m_alphaModifier != null)
        {
            m_alphaModifier.SetCur(0);
            m_alphaModifier.SetDest(m_alpha);
            m_alphaModifier.SetSpeed(AlphaSpeed);
        }

        OnBeinIdle();
        ApplyAlpha(0);
    }

    private void Start()
    {
        _Reset();
    }

    public void OnSpawned()
    {
        m_paused = false;
        // Only an idle or despawned (-1) controller is reset; one still marked as moving keeps its
        // state.
        if (m_movingSpeed <= 0)
        {
            _Reset();
        }
    }

    public void OnDespawned()
    {
        m_paused = false;
        m_movingSpeed = -1;
    }

    public void Pause(float alpha = -1)
    {
        m_paused = true;
        // A non-negative alpha snaps both the current and target value so no fade follows;
        // otherwise the currently faded value is kept. Either way it is applied now, because
        // Update does nothing while paused.
        if (alpha >= 0)
        {
            m_alpha = Mathf.Clamp01(alpha);
            if (m_alphaModifier != null)
            {
                m_alphaModifier.SetCur(m_alpha);
                m_alphaModifier.SetDest(m_alpha);
            }
        }
        else
        {
            if (m_alphaModifier != null)
            {
                m_alpha = m_alphaModifier.Get();
            }
            else
            {
                m_alpha = 1;
            }
        }

        ApplyAlpha(m_alpha);
    }

    public void Resume()
    {
        m_paused = false;
    }

    private void OnBeginMove()
    {
        m_alpha = 1;
        if (m_alphaModifier != null)
        {
            m_alphaModifier.SetDest(m_alpha);
        }

        if (m_animPlayer != null)
        {
            m_animPlayer.Play(Anim_Move, WrapMode.Loop, CrossFadeTime);
        }
    }

    private void OnBeinIdle()
    {
        if (m_animPlayer != null)
        {
            m_animPlayer.Play(Anim_Idle, WrapMode.Loop, CrossFadeTime);
        }
    }

    private void OnIdleUpdate(bool justChanged)
    {
        if (m_animPlayer != null)
        {
            var modelInfoCache = m_modelInfoCache;
            if (modelInfoCache == null || (modelInfoCache != null && !modelInfoCache.isPlaceholder))
            {
                if (!m_idle2AnimTime.HasValue)
                {
                    var len = m_animPlayer.GetClipLength(Anim_Idle2);
                    m_idle2AnimTime = len;
                    m_idleTime = UnityEngine.Random.Range(IdleTimeRangeMin, IdleTimeRangeMax);
                }

                // When the clip length is 0 or less, idle_rest never plays.
                if (m_idle2AnimTime.Value > 0)
                {
                    var dt = Time.deltaTime;
                    if (m_idleTime > 0)
                    {
                        m_idleTime -= dt;
                        // For the last 2 seconds of the wait the target alpha drops to 0, then
                        // returns to 1 as idle_rest starts.
                        if (m_idleTime < 2)
                        {
                            m_alpha = 0;
                        }

                        if (m_idleTime <= 0)
                        {
                            m_alpha = 1;
                            m_animPlayer.Play(Anim_Idle2, WrapMode.ClampForever, CrossFadeTime);
                            // Stored negated so the branch below counts it back up to 0 over the
                            // clip's length.
                            m_idleTime = -m_idle2AnimTime.Value;
                        }
                    }
                    else if (m_idleTime < 0)
                    {
                        m_idleTime += dt;
                        if (m_idleTime >= 0)
                        {
                            m_idleTime = UnityEngine.Random.Range(IdleTimeRangeMin, IdleTimeRangeMax);
                            m_animPlayer.Play(Anim_Idle, WrapMode.Loop, CrossFadeTime);
                        }
                    }
                }
            }
        }
    }

    private void OnMoveUpdate(bool justChanged)
    {
        if (m_animPlayer != null)
        {
            var state = m_animPlayer.GetCurrentPlayingAnimationState();
            if (state != null && state.name == Anim_Move)
            {
                // Only adjusted while run is the current clip, using the speed latched when
                // movement began.
                state.speed = Mathf.Clamp(m_movingSpeed / BaseMoveAnimSpeed, MinMoveAnimSpeed, MaxMoveAnimSpeed);
            }
        }
    }

    /// <summary>
    /// Writes value to the alpha shader property of every non-null material the cache lists; does
    /// nothing without a cache.
    /// </summary>
    private void ApplyAlpha(float value)
    {
        if (m_materialsCache != null)
        {
            var renderers = m_materialsCache.allReadOnlyRenderers;
            if (renderers != null)
            {
                for (int ii = 0; ii < renderers.Count; ++ii)
                {
                    var rendererInfo = renderers[ii];
                    if (rendererInfo.materials != null)
                    {
                        for (int jj = 0; jj < rendererInfo.materials.Length; ++jj)
                        {
                            var mat = rendererInfo.materials[jj]._2;
                            if (mat != null)
                            {
                                mat.SetFloat(ShaderCache.PropId_Alpha, value);
                            }
                        }
                    }
                }
            }
        }
    }

    private void UpdateAlpha(float dt)
    {
        if (m_alphaModifier != null)
        {
            // Picks up m_alpha changes made elsewhere (idle logic, OnBeginMove, Pause) as the new
            // target.
            if (m_alphaModifier.GetDest() != m_alpha)
            {
                m_alphaModifier.SetDest(m_alpha);
            }

            float lastAlpha = m_alphaModifier.Get();
            m_alphaModifier.Update(dt);
            float curAlpha = m_alphaModifier.Get();
            if (curAlpha != lastAlpha)
            {
                ApplyAlpha(curAlpha);
            }
        }
    }

    private void Update()
    {
        if (m_paused)
        {
            return;
        }

        float dt = Time.deltaTime;

        UpdateAlpha(dt);

        float movingSpeed = 0;
        if (dt > 0)
        {
            // Distance since the previous frame over the frame time, e.g. 0.1 units in 0.02 s
            // gives 5 units/s, a moving frame.
            movingSpeed = MathLib.FastSqrt2(MathLib.Abs((transform.position - m_lastPosition).sqrMagnitude)) / dt;
            if (movingSpeed >= MinMoveSpeed)
            {
                if (m_moveOrIdleFrameCount < 0)
                {
                    m_moveOrIdleFrameCount = 0;
                }

                m_moveOrIdleFrameCount += 1;
            }
            else
            {
                // Speeds in (EpsilonMoveSpeed, MinMoveSpeed) stay non-zero, so the still-frame
                // branch below skips and the counter holds.
                movingSpeed = Mathf.Abs(movingSpeed);
                if (movingSpeed <= EpsilonMoveSpeed)
                {
                    movingSpeed = 0;
                }
            }
        }

        if (movingSpeed == 0)
        {
            if (m_moveOrIdleFrameCount > 0)
            {
                m_moveOrIdleFrameCount = 0;
            }

            m_moveOrIdleFrameCount -= 1;
        }

        m_lastPosition = transform.position;
        bool oldMoving = m_movingSpeed > EpsilonMoveSpeed;

        if (Math.Abs(m_moveOrIdleFrameCount) > MinCheckFrame)
        {
            if (m_moveOrIdleFrameCount > 0)
            {
                // Only the first frame past the threshold enters movement; later frames keep the
                // latched speed.
                if (m_movingSpeed == 0)
                {
                    m_movingSpeed = movingSpeed;
                    OnBeginMove();
                }

                bool moving = m_movingSpeed > EpsilonMoveSpeed;
                OnMoveUpdate(moving != oldMoving);
            }
            else
            {
                if (m_movingSpeed > 0)
                {
                    m_movingSpeed = 0;
                    OnBeinIdle();
                }
            }

            // Clamping to plus or minus MinCheckFrame means each further frame of the same kind
            // passes the check again, while a reversal still needs 11 frames: 10, then 0, -1 ...
            // -11.
            m_moveOrIdleFrameCount = MinCheckFrame * Math.Sign(m_moveOrIdleFrameCount);
        }

        if (m_movingSpeed == 0)
        {
            OnIdleUpdate(oldMoving);
        }
    }
}
