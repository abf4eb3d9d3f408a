/*
 * Provides the shared state, elapsed time, per-spawn instance id, scale handling and rotation
 * locking for effect components, with subclasses hooking in through OnCreate, OnRelease,
 * OnUpdateScale and Sample. OnSpawned resets per-lifetime fields and calls OnCreate, while
 * OnDespawned calls OnRelease and sets the id to InvalidId. ChangeState fires onFinish on entering
 * Finished. Each Update reapplies scale only when the world x scale changes, and zeroes locked
 * euler axes.
 */
using System;
using IxriNix.Base;
using UnityEngine;
using Object = UnityEngine.Object;

[ExecuteInEditMode]
public abstract class VFXBase : CachedMonoBehaviour
{
	public const float MaxLifeTime = 30.0f;
	public const UInt32 InvalidId = 0;
	public const string PlaceHolderPrefix = "PlaceHolder_";
	public const string LODTagRegx = @"level_(\d+)";

	[SerializeField]
	protected bool m_isPlaceholder = false;

	[SerializeField]
	protected float m_duration;

	[SerializeField]
	protected AxisMask m_rotateMask = AxisMask.None;

	protected float m_time;
	protected float m_lastTime;
	protected PelroTo.VFXState m_state;
	protected UInt32 m_instId;
	protected bool m_playOnce = true;
	protected float m_speedScale = 1.0f;
	protected Vector3 m_scaleSize = Vector3.one;
	
	protected ActionClosure? m_onFinish;
	
	// 随机因子
	protected float m_randomSeed;
	// 优化过后的真实旋转锁
	// 因为受限于unity有些模型无法做真正的角度锁，所有必须在代码中修正，但是修正会对一般孙吴做修正，因此比较耗性能
	// 所有计算出一个精确的旋转轴，把修悬会对象的数减到最少
	protected AxisMask m_curRotateMask;
	protected int m_vfxTag;
	protected bool m_isParentPrefab;

	/// <summary>
	/// Shared by every instance of every subclass; ids are pre-incremented, so no spawn gets
	/// InvalidId until the counter wraps.
	/// </summary>
	private static UInt32 _InstanceIdGen;
	
	static VFXBase()
	{
		RegisterCachedMonoBehaviourType(typeof(VFXBase));
	}

	public abstract bool Play(bool playOnce = true);
	public abstract bool Stop();
	public abstract bool Finish();
	
	public float duration
	{
		get { return m_duration; }
	}

	public bool isPlaceholder
	{
		get { return m_isPlaceholder; }
	}

	public bool isParentPrefab
	{
		get { return m_isParentPrefab; }
	}

	public float time
	{
		get { return m_time; }
	}

	// 表示特效的速度倍数
	public float speedScale
	{
		get { return m_speedScale; }
		set { m_speedScale = value; }
	}

	// 尺寸
	public Vector3 scaleSize
	{
		get { return m_scaleSize; }
	}

	public UInt32 id
	{
		get { return m_instId; }
	}
	
	public PelroTo.VFXState state
	{
		get { return m_state; }
	}
	
	public ActionClosure? onFinish
	{
		get { return m_onFinish; }
		set { m_onFinish = value; }
	}

	// 随机因子
	public float randomSeed
	{
		get { return m_randomSeed; }
		set { m_randomSeed = value; }
	}

	/// <summary>
	/// The setter changes only the current mask; the next spawn or despawn restores it from the
	/// serialized m_rotateMask.
	/// </summary>
	public AxisMask rotateMask
	{
		get
		{
			return m_curRotateMask;
		}
		set
		{
			m_curRotateMask = value;
		}
	}
	
	// 生成一个新的id
	public void ReGenInstId()
	{
		m_instId = ++_InstanceIdGen;
	}

	/// <summary>
	/// 获取或设置此实例的 LOD。
	/// </summary>
	public int levelOfDetail
	{
		get { return m_vfxLOD; }
		set { m_vfxLOD = value; }
	}

	// 标签
	public int vfxTag
	{
		get { return m_vfxTag; }
		set { m_vfxTag = value; }
	}

	// 设置删减比例
	public void SetParticleDensity(float value)
	{
		// Values outside 0..1 are clamped, so 1.5 becomes 1 and -0.2 becomes 0.
		var clampedValue = Mathf.Clamp01(value);
		if (clampedValue != m_particleDensity)
		{
			m_particleDensity = clampedValue;
		}
	}

	/// <summary>
	/// Returns false and skips the callback when the state is unchanged, so onFinish runs once per
	/// entry into Finished.
	/// </summary>
	protected bool ChangeState(PelroTo.VFXState state)
	{
		if (m_state != state)
		{
			m_state = state;
			if (m_state == PelroTo.VFXState.Finished && m_onFinish.HasValue)
			{
				m_onFinish.Value.Invoke();
			}
			return true;
		}
		return false;
	}

	// 唤醒技能表现,
	protected override void OnAwake()
	{
		if (m_transform == null)
		{
			m_transform = GetComponent<Transform>();
		}
	}

	public virtual float GetDuration()
	{
		return 1.0f;
	}

	//预调用
	/// <summary>
	/// 预调用
	/// </summary>
	public virtual void CacheComponents()
	{
		// Runs only while no transform is cached; the placeholder flag comes from an ordinal
		// prefix match on the trimmed name, and the duration from the overridable GetDuration.
		if (m_transform == null)
		{
			m_transform = GetComponent<Transform>();
			
			var uppName = m_transform.name.Trim();
			m_isPlaceholder = uppName.StartsWith(PlaceHolderPrefix, StringComparison.Ordinal);
			
			m_duration = GetDuration();
		}
	}

	// 技能表现的生命周期，表现在OnDestroy调用之后就会停止
	protected override void OnFinish()
	{
	}

	// 从预设池中生成一个实例
	// 从display中创建一个VFX实例
	// 将实例返回给技能模板，让它更新
	public void OnSpawned()
	{
		try
		{
			// Skipped when the state is already New, so a repeated spawn call does not rerun
			// OnCreate.
			if (m_state != PelroTo.VFXState.New)
			{
				// 初始状态不要进OnCreate
				m_time = 0;

				m_onFinish = null;
				m_state = PelroTo.VFXState.New;
				m_playOnce = true;
				m_curRotateMask = m_rotateMask;

				// 创建新的生命周期id
				++_InstanceIdGen;
				m_instId = _InstanceIdGen;

				// Setting enabled to true raises Unity's OnEnable, which calls ResetScale, so only
				// the already-enabled case needs the explicit call.
				if (!enabled)
				{
					// 重新开启脚本
					enabled = true;
				}
				else
				{
					ResetScale();
				}
				if (!OnCreate())
				{
					LogFile.Instance.LogError("Create VFX failed!");
				}
			}
		}
		finally
		{
		}
	}
	// 预设池的调用
	public void OnDespawned()
	{
		try
		{
			// Skipped when the state is already Invalid, so OnRelease runs once per despawn.
			if (m_state != PelroTo.VFXState.Invalid)
			{
				// 在OnRelease里做的事情我们也要做
				OnRelease();

				m_instId = InvalidId;

				m_onFinish = null;

				m_state = PelroTo.VFXState.Invalid;

				m_curRotateMask = m_rotateMask;
			}
		}
		finally
		{
		}
	}

	// 生成
	// 用于初始化某些组件，创建场景对象
	protected virtual bool OnCreate()
	{
		return true;
	}

	// 释放
	// 用于销毁某些组件，释放场景对象
	// OnCreate(此时初始化资源)
	// OnRelease(此时销毁资源)
	// 会不断成对调用
	protected virtual void OnRelease()
	{
	}

	public virtual void StopEmitting()
	{
	}

	public virtual void Tick(float deltaTime)
	{
		m_time += deltaTime;
	}


	public void SetTimeline(float time)
	{
		m_lastTime = m_time;
		m_time = Mathf.Clamp(time, 0.0f, time);

		// dt is measured from the previous time, so moving from 2.0 to 1.5 samples with dt -0.5.
		Sample(m_time, m_time - m_lastTime);
	}

	protected virtual void Sample(float time, float dt)
	{
	}

	public virtual void SetSpeedScale(float f)
	{
		m_speedScale = f;
	}

	public virtual void SetScaleSize(Vector3 f)
	{
		m_scaleSize = f;
		_UpdateScale(true);
	}

	// 设置默认LOD
	public virtual void OnSetupLOD()
	{
		levelOfDetail = 3;
	}

	public void SetLookAt(Vector3 tagPos)
	{
		// Skips when already at the target, where the look direction would be a zero vector.
		if (m_transform == null || m_transform.position == tagPos)
			return;
		m_transform.rotation = Quaternion.LookRotation(tagPos - m_transform.position);
	}

	protected float m_transformScale = 1.0f;
	protected int m_vfxLOD = 3;
	protected float m_particleDensity = 1.0f;
	
	public void OnEnable()
	{
		ResetScale();
	}

	public void Update()
	{		
		_UpdateScale();
		_UpdateRotate();
	}

	public void ResetScale()
	{
		// The base OnUpdateScale returns false, so without an override and with no locked axis the
		// component disables itself and Update stops running.
		try
		{
			// 如果这部分代码会影响性能，这里检测更新失败则让update也返回失败
			if (!_UpdateScale(true) && m_curRotateMask == AxisMask.None)
				enabled = false;
		}
		catch (Exception ex)
		{
			LogFile.Instance.LogError("{0}\n{1}", name, ex.ToString());
		}
	}

	protected bool _UpdateScale(bool force = false)
	{
		// Only the x component of world scale is watched; a change above 0.0001 or a forced call
		// reruns OnUpdateScale, and otherwise the result is true.
		var localSacle = transform.lossyScale.x;

		// 当scale值发生变化时再对大小进行缩放
		if (force || Math.Abs(m_transformScale - localSacle) > 0.0001f)
		{
			m_transformScale = localSacle;
			return OnUpdateScale();
		}

		return true;
	}

	protected void _UpdateRotate()
	{
		// Each locked axis of the world euler angles is zeroed; with X and Z locked, (30, 45, 10)
		// becomes (0, 45, 0).
		if (m_curRotateMask != AxisMask.None && transform != null)
		{
			var angle = transform.eulerAngles;
			angle.x = ((Int32)m_curRotateMask & (int)AxisMask.X) > 0 ? 0.0f : angle.x;
			angle.y = ((Int32)m_curRotateMask & (int)AxisMask.Y) > 0 ? 0.0f : angle.y;
			angle.z = ((Int32)m_curRotateMask & (int)AxisMask.Z) > 0 ? 0.0f : angle.z;
			transform.eulerAngles = angle;
		}
	}

	protected virtual bool OnUpdateScale()
	{
		// 用于子类控制大小
		return false;
	}
	
	public void InitSerializeFields(Transform thisTransform, float duration, bool isPlaceholder, AxisMask rotateMask)
	{
		// Marks the instance as the parent prefab, sets the given fields, then runs the normal
		// spawn reset.
		m_isParentPrefab = true;
		m_transform = thisTransform;
		m_duration = duration;
		m_isPlaceholder = isPlaceholder;
		m_rotateMask = rotateMask;
		OnSpawned();
	}
}
