/*
 * Drives one effect made of the Animator, Animation, ParticleSystem and TrailRenderer components
 * found under its transform. CacheComponents gathers them and fills VFXInfo arrays that run
 * parallel to the component arrays. It also raises child LODs and computes the duration, and it
 * must run before Play, whose reset steps index those arrays. Play restarts every component with
 * scale, speed, LOD and particle density applied, and Tick polls them until all have ended, then
 * sets Finished or Stoped by playOnce. Stop halts everything at once, Sample scrubs to a time for
 * preview, and OnUpdateScale rewrites the recorded values multiplied by m_transformScale.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

using Random = UnityEngine.Random;

using Common.Graphics;
using Common;
using PelroTo;

public class VFXffect : VFXBase
{
	/// <summary>
	/// Start lifetime, in seconds, above which OnUpdateScale clears a still-emitting system after
	/// rescaling it, so particles emitted at the old scale are removed.
	/// </summary>
	private const float _MaxStartLifetimeToClear = 2;

	public Animator[] m_animators;

	public Animation[] m_animations;

	public ParticleSystem[] m_particleSystems;

	public TrailRenderer[] m_trailRenderers;

	/// <summary>
	/// Entry i holds the recorded values for m_particleSystems[i]; it stays null where that system
	/// was null at cache time.
	/// </summary>
	public VFXInfo_PS[] m_particleSystemsInfo;

	/// <summary>
	/// Entry i holds the recorded values for m_trailRenderers[i], filled the same way as the
	/// particle info.
	/// </summary>
	public VFXInfo_TR[] m_trailRenderersInfo;

	#region Interface Related

	static VFXffect()
	{
		RegisterCachedMonoBehaviourType(typeof(VFXffect));
	}

	protected override bool OnCreate()
	{
		return true;
	}

	protected override void OnRelease()
	{
		
	}

	public override bool Finish()
	{
		Stop();
		// Stop acts only while Playing, but the state is forced to Finished either way; the result
		// reports whether that state change succeeded.
		return ChangeState(VFXState.Finished);
	}

	public override bool Stop()
	{
		if( state != VFXState.Playing )
		{
			return false;
		}

		// Playback time restarts at zero.
		m_time = 0;

		bool ret = false;

		if( m_animators != null )
		{
			for( int i = 0; i < m_animators.Length; i++ )
			{
				Animator ator = m_animators[i];
				if( ator != null )
				{
					ator.StopPlayback();
					ator.speed = 1;
					ret = true;
				}
			}
		}

		if( m_animations != null )
		{
			for( int i = 0; i < m_animations.Length; i++ )
			{
				Animation animation = m_animations[i];
				if( animation != null )
				{
					animation.Stop();
				}
			}
		}

		if( m_particleSystems != null )
		{
			for( int i = 0; i < m_particleSystems.Length; i++ )
			{
				ParticleSystem ps = m_particleSystems[i];
				if( ps != null )
				{
					// Stops without children, wipes live particles, restores the simulation speed
					// and turns emission off. Tick counts a stopped or non-emitting system as
					// ended.
					ps.Stop(false);
					ps.Clear(false);
					// force stop emission
					ParticleSystem.MainModule main = ps.main;
					main.simulationSpeed = 1;
					ParticleSystem.EmissionModule ef = ps.emission;
					ef.enabled = false;
				}
			}

			// Reports success whenever the particle array exists, even if every entry is null.
			ret = true;
		}

		if( m_trailRenderers != null )
		{
			for( int i = 0; i < m_trailRenderers.Length; i++ )
			{
				TrailRenderer tr = m_trailRenderers[i];
				if( tr != null )
				{
					tr.enabled = false;
					ret = true;
				}
			}
		}

		// A play-once effect becomes Finished, which Play then refuses. A looping effect becomes
		// Stoped and can be played again.
		if( m_playOnce )
		{
			ChangeState(VFXState.Finished);
		}
		else
		{
			ChangeState(VFXState.Stoped);
		}
	
		return ret;
	}

	public override void StopEmitting()
	{
		if( m_particleSystems != null && m_particleSystems.Length > 0 )
		{
			for( int i = 0; i < m_particleSystems.Length; i++ )
			{
				ParticleSystem ps = m_particleSystems[i];

				if( ps.gameObject.activeSelf )
				{
					ParticleSystem.EmissionModule ef = ps.emission;
					ef.enabled = false;
				}

			}
		}
	}

	public override bool Play(bool playOnce = true)
	{
		// Replaying a running effect goes through Stop first, and the state that Stop sets is
		// overwritten by Playing at the end. A Finished effect cannot be replayed.
		if( state == VFXState.Playing )
		{
			Stop();
		}
		else if( state == VFXState.Finished )
		{
			return false;
		}

		m_lastTime = 0;
		m_time = 0;
		m_playOnce = playOnce;
		// 设置默认的缩放大小
		m_transform.localScale = scaleSize;

		bool ret = false;

		// Animators 暂时不需要Scale ，特殊机制的可以自行调整
		if( m_animators != null )
		{
			for( Int32 i = 0; i < m_animators.Length; ++i )
			{
				Animator ator = m_animators[i];
				if( ator != null )
				{
					ator.speed = speedScale;
					Int32 nLayer = ator.layerCount;

					for( Int32 j = 0; j < nLayer; ++j )
					{
						AnimatorStateInfo    tTempInfo = ator.GetCurrentAnimatorStateInfo(j);
						// Restarts each layer's current state from normalized time 0, running at
						// speedScale.
						ator.Play(tTempInfo.fullPathHash, j, 0.0f);
						ret = true;
					}
				}
			}
		}

		// do animations
		if( m_animations != null )
		{
			for( int i = 0; i < m_animations.Length; ++i )
			{
				if( m_animations[i].GetClipCount() > 0)
				{
					AnimationClip ac = m_animations[i].clip;
					if( ac != null )
					{
						m_animations[i].Play(ac.name);

						AnimationState tmpState = m_animations[i][ac.name];

						if( tmpState != null )
							tmpState.time = 0f;


						// Counts as started only if the Animation reports playing after the call.
						ret |= m_animations[i].isPlaying;
					}
				}
			}
		}

		// The non-short-circuit OR makes both resets always run, so trails restart even after
		// something else has already started.
		ret |= PS_ResetInfo();
		ret |= TR_ResetInfo();
	
		ChangeState(VFXState.Playing);
		return ret;
	}

	/// <summary>
	/// Sets a copied MinMaxCurve from recorded values by its mode and returns it; callers must
	/// assign the result back because the struct is a copy. Example: TwoConstants with value 4, min
	/// 2 and scale 0.5 becomes the range 1 to 2. In curve modes only the multiplier is set to
	/// scale, so value and min are ignored and the curve shape is kept.
	/// </summary>
	private static ParticleSystem.MinMaxCurve _SetMinMaxCurve(ParticleSystem.MinMaxCurve minMaxCurve, float value, float min, float scale = 1)
	{
		if( minMaxCurve.mode == ParticleSystemCurveMode.Constant )
		{
			minMaxCurve.constant = value * scale;
		}
		else if( minMaxCurve.mode == ParticleSystemCurveMode.TwoConstants )
		{
			minMaxCurve.constantMin = min * scale;
			minMaxCurve.constantMax = value * scale;
		}
		else
		{
			// 其他情况都归结到曲线上处理
			minMaxCurve.curveMultiplier = scale;
		}
		
		return minMaxCurve;
	}

	// particle systems
	protected bool PS_ResetInfo()
	{
		bool ret = false;

		if( m_particleSystems != null && m_particleSystems.Length > 0 && m_particleSystemsInfo != null)
		{
			// Only the x component of world scale is used, as the multiplier for the per-axis 3D
			// start sizes.
			float originalScale = m_transform.lossyScale.x;
			VFXInfo_PS[] psInfo = m_particleSystemsInfo;
			// Jump to random
			if( Application.isPlaying )
			{
				// In play mode one value is drawn and discarded, which advances Unity's global
				// random state.
				Random.Range(0, 100);
			}

			for( int i = 0, icount = m_particleSystems.Length; i < icount; ++i )
			{
				ParticleSystem ps = m_particleSystems[i];
				if( ps == null )
				{
					continue;
				}

				VFXInfo_PS info = psInfo[i];
				ParticleSystem.EmissionModule ef = ps.emission;


				// A system plays only when the effect's levelOfDetail is at least its recorded
				// lod; otherwise it is deactivated. Example: lod 2 plays at levelOfDetail 2 or 3
				// but not at 1.
				if( ps != null && levelOfDetail >= info.lod )
				{
					ps.gameObject.SetActive(true);
					ps.time = 0; // Reset 
					ParticleSystem.MainModule main = ps.main;
					
					main.startSpeed = _SetMinMaxCurve(main.startSpeed, info.startSpeed, info.minStartSpeed);
					main.startSize = _SetMinMaxCurve(main.startSize, info.startSize, info.minStartSize);
					if( main.startSize3D )
					{
						main.startSizeX = _SetMinMaxCurve(main.startSizeX, info.startSizeX, info.startSizeX, originalScale);
						main.startSizeY = _SetMinMaxCurve(main.startSizeY, info.startSizeY, info.startSizeY, originalScale);
						main.startSizeZ = _SetMinMaxCurve(main.startSizeZ, info.startSizeZ, info.startSizeZ, originalScale);
					}
					main.gravityModifier = _SetMinMaxCurve(main.gravityModifier, info.gravityModifier, info.minGravityModifier);
					main.simulationSpeed = m_speedScale;
					ef.enabled = true;

					main.maxParticles = FixMaxParticle(m_particleDensity, info.maxParticle);

					// Clear followed by Play without children restarts the system from empty with
					// the new settings. Descendant systems have their own entries in the array.
					ps.Clear(false);
					ps.Play(false);
					ret = true;
				}
				else if (ps != null)
				{
					ps.gameObject.SetActive(false);

					// force stop emission
					ef.enabled = false;
				}

			}
		}

		if( ret )
		{
			enabled = true;
			// Resets the factor that OnUpdateScale multiplies the recorded values by.
			m_transformScale = 1;
		}

		return ret;
	}


	// trailrenderers
	protected bool TR_ResetInfo()
	{
		bool ret = false;
		if( m_trailRenderers != null && m_trailRenderers.Length > 0 )
		{
			float originalScale = m_transform.lossyScale.x;
			VFXInfo_TR[] trInfo = m_trailRenderersInfo;
			// trailRenderers
			for( int i = 0; i < m_trailRenderers.Length; ++i )
			{
				TrailRenderer tr = m_trailRenderers[i];
				// trInfo entries line up with m_trailRenderers by index.
				if( tr != null && trInfo != null && levelOfDetail >= trInfo[i].lod )
				{
					tr.gameObject.SetActive(true);
					tr.enabled = true;
					// Widths and trail time scale with world x scale; for example, a width of 0.2
					// at scale 2 becomes 0.4.
					tr.startWidth = trInfo[i].startWidth * originalScale;
					tr.endWidth = trInfo[i].endWidth * originalScale;
					tr.time = trInfo[i].time * originalScale;
					ret = true;
				}
				else if (tr != null)
				{
					tr.gameObject.SetActive(false);
				}
				else
				{
					UnityEngine.Debug.LogError(string.Format("VFX is null need export VFX:{0}", m_transform.name));
				}
			}
		}

		if( ret )
		{
			enabled = true;
		}

		return ret;
	}

	private static int ParseLOD(Transform cur, Transform root)
	{
		int lod = 1;
		string[] path = UnityUtils.GetHierarchyPathFrom(cur, root).Split('/');
		for( int i = 0; i < path.Length; ++i )
		{
			Match match = Regex.Match(path[i].Trim(), LODTagRegx);
			if( match.Success && match.Groups.Count == 2 )
			{
				if( int.TryParse(match.Groups[1].Value, out lod) )
				{
					break;
				}
			}
			
		}

		return Mathf.Clamp(lod, 1, 3);
	}

	/// <summary>
	/// For each component, scans the array in order for another component whose transform is the
	/// component's own transform or one of its ancestors below root. The first such match sets the
	/// component's LOD to the matched one's LOD if that is higher. Example: a parent at LOD 3
	/// raises a child at LOD 1 to 3, so the child is hidden whenever the parent is. The infos and
	/// components arrays are expected to be parallel.
	/// </summary>
	private static void CheckLOD<C, T>(Transform root, C[] components, T[] infos)
		where C : Component
		where T : VFXInfo
	{
		for( int i = 0; i < infos.Length; ++i )
		{
			C c = components[i];
			int parentIndex = -1;
			for( int p = 0; (p < components.Length) && parentIndex == -1; ++p )
			{
				if( c == components[p] )
				{
					continue;
				}

				Transform pt = components[p].transform;
				Transform ct = c.transform;
				
				while( ct != root )
				{
					
					if( ct == pt )
					{
						parentIndex = p;
						break;
					}

					ct = ct.parent;
				}
			}

			if( parentIndex != -1 )
			{
				int lod = infos[parentIndex].GetLOD();
				if( infos[i].GetLOD() < lod )
				{
					infos[i].SetLOD(lod);
				}
			}
		}
	}

	private void PS_InitOriInfo()
	{
		if( m_particleSystems != null && m_particleSystems.Length > 0 )
		{
			Transform root = transform;
			m_particleSystemsInfo = new VFXInfo_PS[m_particleSystems.Length];
			VFXInfo_PS[] psInfo = m_particleSystemsInfo;
			int maxlod = 3;
			for( int i = 0; i < m_particleSystems.Length; ++i )
			{
				ParticleSystem ps = m_particleSystems[i];
				if( ps != null )
				{
					ParticleSystemRenderer psr = ps.GetComponent<ParticleSystemRenderer>();
					if( psr != null )
					{
						float minSize = Mathf.Clamp01(psr.maxParticleSize);
						// Limits the renderer's max particle size to the 0 to 1 range.
						psr.maxParticleSize = minSize;
					}
					psInfo[i] = new VFXInfo_PS();
					// The values Init records here are the ones that Play and OnUpdateScale write
					// back.
					psInfo[i].Init(i, ps, root);
					if( psInfo[i].lod < maxlod )
					{
						maxlod = psInfo[i].lod;
					}
				}
			}

			// check
			CheckLOD<ParticleSystem, VFXInfo_PS>(root, m_particleSystems, psInfo);
		}
	}

	private void TR_InitOriInfo()
	{
		if( m_trailRenderers != null )
		{
			int num = m_trailRenderers.Length;
			Transform root = transform;
			m_trailRenderersInfo = new VFXInfo_TR[num];
			VFXInfo_TR[] trInfo = m_trailRenderersInfo;
			int maxlod = 3;
			for( int i = 0; i < num; ++i )
			{
				TrailRenderer tr = m_trailRenderers[i];
				if( tr != null )
				{
					trInfo[i] = new VFXInfo_TR();
					trInfo[i].Init(i, tr, root);
					if( trInfo[i].lod < maxlod )
					{
						maxlod = trInfo[i].lod;
					}
				}
			}

			// check
			CheckLOD<TrailRenderer, VFXInfo_TR>(root, m_trailRenderers, trInfo);
		}
		
	}


	#endregion

	#region IVFX Implement

	/// <summary>
	/// Returns the largest key value, floored at 0, so a null curve or one with only negative keys
	/// gives 0. Only the keys are inspected, not values between them.
	/// </summary>
	private static float GetMaxValueOfCurve(AnimationCurve curve)
	{
		float result = 0;

		if( curve != null )
		{
			for( int i = 0; i < curve.length; ++i )
			{
				Keyframe kf = curve.keys[i];
				if( kf.value > result )
				{
					result = kf.value;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Upper bound used for the duration estimate; curve modes multiply the peak key by
	/// curveMultiplier. Example: TwoCurves with peaks 0.5 and 0.8 and multiplier 3 gives 2.4.
	/// </summary>
	private static float GetUpperBoundValueOfMinMaxCurve(ParticleSystem.MinMaxCurve minMaxCurve)
	{
		switch( minMaxCurve.mode )
		{
			case ParticleSystemCurveMode.Constant:
				return minMaxCurve.constant;
			case ParticleSystemCurveMode.TwoConstants:
				return minMaxCurve.constantMax;
			case ParticleSystemCurveMode.Curve:
				return GetMaxValueOfCurve(minMaxCurve.curve) * minMaxCurve.curveMultiplier;
			case ParticleSystemCurveMode.TwoCurves:
				return Math.Max(GetMaxValueOfCurve(minMaxCurve.curveMin), GetMaxValueOfCurve(minMaxCurve.curveMax)) * minMaxCurve.curveMultiplier;
		}

		return 0f;
	}

	/// <summary>
	/// Get duration of VFX（Animation & particles）
	/// </summary>
	/// <returns></returns>
	public override float GetDuration()
	{
		// The result is the longest of the Animation clip lengths and, for each particle system,
		// its duration plus its maximum start delay plus its maximum start lifetime. Example:
		// duration 1, delay 0.5 and lifetime 2 give 3.5 seconds. Animators and trails do not add
		// to it.
		float duration = 0;

		if( m_animations != null )
		{
			for( int i = 0; i < m_animations.Length; ++i )
			{
				if( m_animations[i] != null )
				{
					AnimationClip ac = m_animations[i].clip;
					if( ac != null && duration < ac.length )
					{
						duration = ac.length;
					}
				}
			}
		}
	
		if( m_particleSystems != null )
		{
			for( int i = 0; i < m_particleSystems.Length; ++i )
			{
				ParticleSystem ps = m_particleSystems[i];
				if( ps != null )
				{
					ParticleSystem.MainModule main = ps.main;
					float value = main.duration;
					value += GetUpperBoundValueOfMinMaxCurve(main.startDelay);
					value += GetUpperBoundValueOfMinMaxCurve(main.startLifetime);

					if( duration < value )
					{
						duration = value;
					}
				}
			}
		}
		return duration;
	}

	/// <summary>
	/// Playback tick function
	/// </summary>
	/// <param name="deltaTime">delta time</param>
	public override void Tick(float deltaTime)
	{
		if( m_state == VFXState.Playing )
		{
			m_lastTime = m_time;
			m_time += deltaTime;

			bool animFinished = true;
			bool animatorFinished = true;
			bool psFinished = true;

			if( m_animations != null )
			{
				for( int i = 0; i < m_animations.Length; ++i )
				{
					if( m_animations[i].isPlaying )
					{
						animFinished = false;
						break;
					}
				}
			}

			if( m_animators != null )
			{
				for( int i = 0; i < m_animators.Length; ++i )
				{
					Animator ator = m_animators[i];
					if( ator != null && ator.runtimeAnimatorController != null && ator.gameObject.activeInHierarchy )
					{
						// Only layer 0 is checked. A looping state, or a normalized time below 1,
						// keeps the effect alive, while inactive animators and those without a
						// controller are ignored.
						AnimatorStateInfo asi = ator.GetCurrentAnimatorStateInfo(0);
						if( asi.loop || asi.normalizedTime < 1 )
						{
							animatorFinished = false;
							break;
						}
					}
				}
			}

			if( m_particleSystems != null )
			{
				// Starts with every slot counted and removes null, inactive, stopped and
				// non-emitting systems. Example: of three systems, if one is stopped and one has
				// emission off, the count is 1 and the effect is not finished. A system with
				// emission off counts as ended even while its particles are still alive.
				int validCount = m_particleSystems.Length;
				int max = validCount;
				for( int i = 0; i < max; ++i )
				{
					ParticleSystem ps = m_particleSystems[i];
					if( ps == null || !ps.gameObject.activeInHierarchy )
					{
						--validCount;
					}
					else if( !ps.isStopped && ps.emission.enabled )
					{
						continue;
					}
					else
					{
						--validCount;
						continue;
					}
				}

				psFinished = (validCount <= 0);
			}
			else
			{
				psFinished = true;
			}

			// An inactive GameObject also ends playback.
			if( ( gameObject == null ) || ( !gameObject.activeInHierarchy ) || ( animFinished && animatorFinished && psFinished  ) )
			{
				if( m_playOnce )
				{
					ChangeState(VFXState.Finished);
				}
				else
				{
					ChangeState(VFXState.Stoped);
				}
			}
		}
	}

	/// <summary>
	/// Cache animations/animator/particle system/trail renderers
	/// </summary>
	public override void CacheComponents()
	{
		base.CacheComponents();

		// Every cache is rebuilt from the current hierarchy.
		m_animations = null;
		m_animators = null;
		m_particleSystems = null;
		m_trailRenderers = null;
		m_particleSystemsInfo = null;
		m_trailRenderersInfo = null;

		if( m_transform != null )
		{
			Animation[] animations = UnityUtils.GetComponentsInChildren<Animation>(m_transform, int.MaxValue);
			if( animations != null && animations.Length > 0 )
			{
				// Animations without clips and Animators without a controller are filtered out;
				// the filtered arrays may end up empty rather than null.
				m_animations = animations.Where(a => a.GetClipCount() > 0).ToArray();
			}

			Animator[] animators = UnityUtils.GetComponentsInChildren<Animator>(m_transform, int.MaxValue);
			if( animators != null && animators.Length > 0 )
			{
				m_animators = animators.Where( a => a.runtimeAnimatorController != null).ToArray();
			}

			ParticleSystem[] particleSystems = UnityUtils.GetComponentsInChildren<ParticleSystem>(m_transform, int.MaxValue);
			if( particleSystems.Length > 0 )
			{
				m_particleSystems = particleSystems;
			}

			TrailRenderer[] trs = UnityUtils.GetComponentsInChildren<TrailRenderer>(m_transform, int.MaxValue);
			if( trs != null && trs.Length > 0 )
			{
				m_trailRenderers = trs;
			}
		}

		// The info arrays are rebuilt after the component arrays because they are sized and
		// indexed from them; the duration is computed last from the same arrays.
		PS_InitOriInfo();

		TR_InitOriInfo();

		m_duration = GetDuration();
		m_time = 0;
	}

	/// <summary>
	/// Movie sample in editor
	/// </summary>
	/// <param name="time">playback time</param>
	/// <param name="dt">delta time</param>
	protected override void Sample(float time, float dt)
	{
		// Scrubs to an absolute time. Animation states are enabled and moved to that time. In edit
		// mode, Animators step by dt and then return to speed 0 so they hold between samples.
		// Particle systems that are stopped are restarted while time is within their duration, and
		// in edit mode they are re-simulated from the start up to that time.
		if( m_animations != null )
		{
			for( int i = 0; i < m_animations.Length; ++i )
			{
				Animation animation = m_animations[i];

				if( animation != null && animation.clip != null )
				{
					AnimationState animationState = animation[animation.clip.name];
					if( animationState != null )
					{
						if( !animationState.enabled )
						{
							animationState.enabled = true;
						}

						AnimationPlayer.SetNewTimeToAnimStateSafe(animationState, time);
					}			
				}
			}
		}

		if( m_animators != null )
		{
			for( int i = 0; i < m_animators.Length; ++i )
			{
				Animator ator = m_animators[i];
				if( ator != null )
				{
					ator.GetCurrentAnimatorStateInfo(0);
					if( !Application.isPlaying )
					{
						ator.speed = 1;
						ator.Update(dt);
						ator.speed = 0;
					}
				}
			}	
		}
	
		ParticleSystem[] ps = m_particleSystems;
		if( ps != null && ps.Length > 0 )
		{
			for( int i = 0; i < ps.Length; ++i )
			{
				ParticleSystem particle = ps[i];
				if( particle != null )
				{
                    ParticleSystem.MainModule main = particle.main;

					if( !Application.isPlaying && !particle.isPlaying )
					{
						particle.randomSeed = 0;
					}

					if( particle.isStopped && main.duration > time )
					{
						particle.Play(false);
					}

					if( !Application.isPlaying )
					{
						particle.time = time;
						particle.Simulate(time, false, true, true);
					}
				}
			}
		}
	}


	/// <summary>
	/// Setup LOD
	/// </summary>
	public override void OnSetupLOD()
	{
		// Sets the highest levelOfDetail, 3, which Play's reset steps compare against each
		// recorded lod.
		levelOfDetail = 3;
	}

	/// <summary>
	/// Reset size and speed
	/// </summary>
	protected override bool OnUpdateScale()
	{
		bool updated = false;
		if( m_particleSystems != null && m_particleSystems.Length > 0 )
		{
			float transformScale = m_transformScale;
			for( int i = 0; i < m_particleSystems.Length; ++i )
			{
				// An exception for one system, such as a missing info entry, is swallowed, and the
				// loop moves on to the next system.
				try
				{
					ParticleSystem ps = m_particleSystems[i];
					VFXInfo_PS psInfo = m_particleSystemsInfo[i];
					if( ps != null && ps.gameObject.activeSelf )
					{
						ParticleSystem.MainModule main = ps.main;

						// The larger of the start lifetime evaluated at times 0 and 1, checked
						// against _MaxStartLifetimeToClear below.
						float		tTempLifeTime = Mathf.Max(main.startLifetime.Evaluate(0.0f), main.startLifetime.Evaluate(1.0f));

						// Recorded values are multiplied by m_transformScale; a start speed of 5
						// at scale 2 becomes 10.
						main.startSpeed = _SetMinMaxCurve(main.startSpeed, psInfo.startSpeed, psInfo.minStartSpeed, transformScale);
						main.startSize = _SetMinMaxCurve(main.startSize, psInfo.startSize, psInfo.minStartSize, transformScale);
						if( main.startSize3D )
						{
							main.startSizeX = _SetMinMaxCurve(main.startSizeX, psInfo.startSizeX, psInfo.startSizeX, transformScale);
							main.startSizeY = _SetMinMaxCurve(main.startSizeY, psInfo.startSizeY, psInfo.startSizeY, transformScale);
							main.startSizeZ = _SetMinMaxCurve(main.startSizeZ, psInfo.startSizeZ, psInfo.startSizeZ, transformScale);
						}

						main.gravityModifier = _SetMinMaxCurve(main.gravityModifier, psInfo.gravityModifier, psInfo.minGravityModifier, transformScale);
						
						// clear and restart long time particles
						if(tTempLifeTime > _MaxStartLifetimeToClear)
						{
							if( ps.emission.enabled && !ps.isStopped )
							{
								ps.Clear(false);
								// A system capped at one particle is also played again after the
								// clear, while other systems keep emitting on their own.
								if( main.maxParticles == 1 )
								{
									ps.Play(false);
								}
							}
						}
					}
				} catch(Exception)
				{
					// prevent crash
				}
			}

			updated = true;
		}
		if( m_trailRenderers != null && m_trailRenderers.Length > 0 )
		{
			float transformScale = m_transformScale;
			for( int i = 0; i < m_trailRenderers.Length; ++i )
			{
				TrailRenderer tr = m_trailRenderers[i]; 
				if( tr != null && tr.gameObject.activeSelf )
				{
					tr.startWidth = m_trailRenderersInfo[i].startWidth * transformScale;
					tr.endWidth = m_trailRenderersInfo[i].endWidth * transformScale;
					tr.time = m_trailRenderersInfo[i].time * transformScale;
				}
			}

			// Returns true once trails exist, whether or not any particles were updated.
			return true;
		}

	return updated;
	}

	/// <summary>
	/// Scales the particle cap by density, truncating and clamping to the range 1 to maxParticles,
	/// and returns caps of 1 or less unchanged. Example: density 0.3 on 50 gives 15, density 0.01
	/// gives 1, and density 2 stays at 50.
	/// </summary>
	private int FixMaxParticle(float density, int maxParticles)
	{
		if( maxParticles > 1 )
		{
			return Mathf.Clamp( (int)(density * maxParticles), 1, maxParticles);
		}

		return maxParticles;
	}
	#endregion

}
