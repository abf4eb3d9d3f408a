/*
 * A pooled model component that caches its renderers, particle systems, trail renderers, sub-slot
 * transforms, collider and animation, and restores or adjusts them on spawn, despawn and scale or
 * LOD changes. Static particle density and global VFX LOD settings reach every registered model
 * through ReflushLOD, which calls each model's ReflushSelfLOD to switch particle systems on or off
 * and scale their maxParticles. Scale changes rewrite particle and trail parameters from the
 * cached info arrays. Update runs a trail-renderer activation countdown, rescales, zeroes masked
 * rotation axes and runs user tickers. The component disables itself once none of this per-frame
 * work remains.
 */
using UnityEngine;
using IxriNix.Base;
using System;
using System.Collections.Generic;

using Debug = UnityEngine.Debug;

namespace PelroTo
{
  using ArM = Common.Graphics.RendererInfo;
  using ArP = Common.Graphics.VFXInfo_PS;
  using ArR = Common.Graphics.VFXInfo_TR;
  using ArS = Common.Graphics.SkinnedMeshInfo;

  [ExecuteInEditMode]
  public class ModelInfoCache : CachedMonoBehaviour
  {
    /// <summary>
    /// Clamped to [0,1], so setting 1.5 stores 1; a real change forces every registered model to
    /// recompute maxParticles even when its LOD is unchanged.
    /// </summary>
    public static float particleDensity
    {
      set 
      {
        float temp = Mathf.Clamp01(value);
        if( temp != m_particleDensity )
        {
          m_particleDensity = temp;
          ReflushLOD(true);
        }
      }

      get { return m_particleDensity; }
    }

    /// <summary>
    /// Valid VFX LOD range; each particle or trail info entry is shown only when the effective LOD
    /// is at least its lod value.
    /// </summary>
    public const int VFXLOD_Min = 1;
    public const int VFXLOD_Max = 3;
    /// <summary>
    /// Counted down once per Update, so trail renderers are enabled 60 updates after the countdown
    /// starts.
    /// </summary>
    private const int TrailRenderer_ActiveDelayFrame = 60;

    private static int _GlobalVFXLOD = 2;
    /// <summary>
    /// Clamped to 1..3. A change refreshes without forcing, so only models whose effective LOD
    /// actually changes redo their particle systems, and models with a positive selfVFXLOD ignore
    /// it.
    /// </summary>
    public static int globalVFXLOD
    {
      set 
      {
        int temp = Mathf.Clamp(value, VFXLOD_Min, VFXLOD_Max);
        if( temp != _GlobalVFXLOD )
        {
          _GlobalVFXLOD = temp;
          ReflushLOD(false);
        }
      }
      
      get { return _GlobalVFXLOD; }
    }

    private static float m_particleDensity = 1f;
    private static int m_maxParticles = 0;

    /// <summary>
    /// In seconds; on a non-restart rescale, only systems whose start lifetime exceeds this are
    /// cleared.
    /// </summary>
    private const float _MaxStartLifetimeToClear = 2f;
    
    public static bool AnimationClipBankEnabled = true;

    /// <summary>
    /// Models registered through EnableLODCheck; ReflushLOD walks only this set.
    /// </summary>
    private static Common.Collections.Generic.HashSet<ModelInfoCache> _allModelsWithVFX = new Common.Collections.Generic.HashSet<ModelInfoCache>();
    /// <summary>
    /// Every instance between OnAwake and OnFinish; the static ForEach overloads iterate it.
    /// </summary>
    private static Common.Collections.Generic.HashSet<ModelInfoCache> _allModels = new Common.Collections.Generic.HashSet<ModelInfoCache>();
    
    /// <summary>
    /// Called by HandleClassOverride; returning false means the class override name was not
    /// recognised and is logged as a warning.
    /// </summary>
    public static System.Func<ModelInfoCache, bool> classOverrideHandler
    {
      get { return _classOverrideHandler; }
      set
      {
        if( _classOverrideHandler != value )
        {
          _classOverrideHandler = value;
          LogFile.Instance.Log("ModelInfoCache ClassOverrideHandler changed.");
        }
      }
    }

    static ModelInfoCache ()
    {
      CalraBex.CachedMonoBehaviour.RegisterCachedMonoBehaviourType(typeof(ModelInfoCache));
    }

    /// <summary>
    /// Zero or negative becomes 0, meaning "no own override, follow the global LOD"; positive
    /// values are clamped, e.g. 7 gives 3 and -2 gives 0.
    /// </summary>
    private static int FixLOD(int value)
    {
      int temp=0;
      if( value > 0 ) temp = Mathf.Clamp(value, VFXLOD_Min, VFXLOD_Max);
      return temp;
    }
        
    /// <summary>
    /// Dropping the override (value 0 or less) joins the global LOD registry so global changes
    /// reach this model; setting one leaves it, since global changes no longer apply.
    /// </summary>
    public int selfVFXLOD
    {
      set 
      {
        if( m_selfVFXLOD > 0 && value <= 0 )
          EnableLODCheck(true);
        else if( value > 0 && m_selfVFXLOD <= 0 )
          EnableLODCheck(false);

        int temp = FixLOD(value);

        // The refresh is not forced, so it only does work when the effective LOD differs from
        // m_realVFXLOD.
        if( m_selfVFXLOD != temp )
        {
          m_selfVFXLOD=temp;
          ReflushSelfLOD(false);
        }
      }
      get { return m_selfVFXLOD; }
    }

    public float m_modelHeight = 1f;

    /// <summary>
    /// Last scale applied by SetScale, compared against curScale to detect a change.
    /// </summary>
    protected float m_curScale = 1f;
    /// <summary>
    /// Only the x component of the world scale is used, so VFX follow x alone under non-uniform
    /// scaling.
    /// </summary>
    public float curScale {  get { return transform.lossyScale.x; } }

    //optional infos
    protected int m_selfVFXLOD = 0;
    /// <summary>
    /// Effective LOD last applied by ReflushSelfLOD; Update also uses it to decide which trail
    /// renderers to enable.
    /// </summary>
    protected int m_realVFXLOD = 0;

    protected bool m_castShadows = false;
    public bool castShadows
    {
      get { return m_castShadows; }
      set { m_castShadows = value; }
    }

    public bool m_isPlaceholder = false;
    public bool isPlaceholder { get { return m_isPlaceholder; } }

    /// <summary>
    /// When non-empty and a handler is set, HandleClassOverride passes this model to the handler.
    /// </summary>
    public string m_classOverride;

    //inspector settings
    public int m_defaultVFXLOD = 0;

    /// <summary>
    /// ResetAllRenderers restores each entry's renderer to the entry's enabled flag and layer.
    /// </summary>
    public ArM[]  m_mainRenderers;
    public ArS[]  m_skinnedMeshInfos;
    public ArM[]  m_otherRenderers;

    public ParticleSystem[]     m_particleSystems;
    /// <summary>
    /// Each entry's index selects a system in m_particleSystems; its base speed, size and gravity
    /// values are multiplied by the current scale in SetScale.
    /// </summary>
    public ArP[]                m_particleSystemsInfo;

    /// <summary>
    /// Same pairing as the particle arrays; SetScale only applies trail info when both arrays have
    /// equal length.
    /// </summary>
    public TrailRenderer[]      m_trailRenderers;
    public ArR[]                m_trailRenderersInfo;

    /// <summary>
    /// GetSlot(string) binary-searches this array by name, so entries must be non-null and sorted
    /// in string.CompareTo order.
    /// </summary>
    public Transform[] m_subSlots;

    public Collider m_collider;
    public Animation m_animation;

    /// <summary>
    /// Serialized default that OnDespawned copies back into m_curRotateMask.
    /// </summary>
    [UnityEngine.SerializeField]
    protected AxisMask m_rotateMask = AxisMask.None;
    /// <summary>
    /// Runtime mask; any non-None value keeps the component enabled and zeroes those world Euler
    /// axes each Update.
    /// </summary>
    protected AxisMask m_curRotateMask = AxisMask.None;
    public AxisMask rotateMask
    {
      get { return m_curRotateMask; }
      
      set { m_curRotateMask = value; }
    }
    
    /// <summary>
    /// 0 means no bank, a positive value is a bank id, and -1 marks a failed lookup so animClipBank
    /// stops retrying.
    /// </summary>
    [SerializeField][HideInInspector]
    protected int m_animClipBankId=0;
    protected AnimationClipBank m_animClipBank=null;
    /// <summary>
    /// Resolves the bank lazily from the stored id.
    /// </summary>
    public AnimationClipBank animClipBank
    {
      get 
      {
        if( m_animClipBank == null )
        {
          if( m_animClipBankId > 0 )
          {
            m_animClipBank = AnimationClipBank.Ref( m_animClipBankId, null );
            if( m_animClipBank == null ) {
              m_animClipBankId = -1;
            }
          }
        }
        
        return m_animClipBank;
      }
    }

    public override UnityEngine.Transform[] subSlots
    {
      get { return m_subSlots; }
    }

    /// <summary>
    /// Maps slot enum values to transforms; on duplicate slots the first transform wins, and it is
    /// null when there are no sub-slots.
    /// </summary>
    protected SortedList<int,UnityEngine.Transform> m_subSlotsLut;
    /// <summary>
    /// Frames left before trail renderers are enabled; while nonzero the component cannot disable
    /// itself.
    /// </summary>
    protected int m_delayFrameActiveTrailRenderers = 0;

    /// <summary>
    /// Its truth value gates both the per-frame call in Update and _Inactivable.
    /// </summary>
    protected BetterEvent<ModelInfoCache> m_userTicker = new BetterEvent<ModelInfoCache>();

    public event Action<ModelInfoCache> userTicker 
    {
      add { m_userTicker += value;}
      remove { m_userTicker -= value;}
    }

    /// <summary>
    /// Marks this as a parent prefab, so HandleClassOverride skips it unless forced. While playing
    /// with banks enabled, it stores the bank id, or -1 on failure.
    /// </summary>
    public void InitSerializeFields(Transform thisTransform, AxisMask rotateMask)
    {
      m_isParentPrefab = true;
      m_rotateMask = rotateMask;

      if( m_transform == null ) m_transform = thisTransform;

      if( m_animation != null && UnityEngine.Application.isPlaying && AnimationClipBankEnabled )
      {
        m_animClipBank = AnimationClipBank.Ref( 0, m_animation );

        if( m_animClipBank != null ) {
          m_animClipBankId = m_animClipBank.id;
        }
        else {
          m_animClipBankId = -1;
        }
      }

      // Runs after the bank id is set, because ClearAnimation does nothing without a positive id.
      ClearAnimation();
      InitSubSlotsLut();
    }

    protected bool m_isParentPrefab = false;
    public bool isParentPrefab { get { return m_isParentPrefab; } }

    /// <summary>
    /// The Conditional attributes remove every call to this method unless DEBUG or UNITY_EDITOR is
    /// defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void CheckAndClearSlots()
    {
      if( SolriTra.GlobalStatus.appQuited ) return;
    }

    /// <summary>
    /// Exceptions from the handler are logged rather than rethrown, so OnAwake still finishes.
    /// </summary>
    public void HandleClassOverride( bool force = false )
    {
      if( m_isParentPrefab && !force ) return;
      
      if( !string.IsNullOrEmpty(m_classOverride) && _classOverrideHandler != null )
      {
        try
        {
          if( !_classOverrideHandler.Invoke(this) ) {
            LogFile.Instance.LogWarning("Unknown class override: {0}", m_classOverride);
          }
        }
        catch( System.Exception e )
        {
          UnityEngine.Debug.LogException(e);
        }
      }
    }

    /// <summary>
    /// Trail renderers start disabled here and are enabled later by the Update countdown. The class
    /// override runs last, after the transform, bank and slot lookup are ready.
    /// </summary>
    protected override void OnAwake ()
    {
      _allModels.Add(this);

      CheckAndClearSlots();

      if( m_transform == null ) m_transform = base.transform;

      m_animClipBank = animClipBank;
      InitSubSlotsLut();

      if( m_trailRenderers != null )
      {
        for( int i=0; i<m_trailRenderers.Length; i++ )
        {
          TrailRenderer renderer = m_trailRenderers[i];
          if( renderer != null ) renderer.enabled=false;
        }
      }

      HandleClassOverride();
    }
    
    /// <summary>
    /// The finally block ensures the model leaves _allModels and releases its bank reference even
    /// if resetting tickers or the LOD registry throws.
    /// </summary>
    protected override void OnFinish ()
    {
      try
      {
        m_userTicker.Reset();
        EnableLODCheck(false);
      }
      finally
      {
        _allModels.Remove(this);

        if( (m_animClipBankId > 0) && (m_animClipBank != null) )
        {
          // The bank reference is dropped only when Unref reports success.
          if( AnimationClipBank.Unref(ref m_animClipBankId) )
          {
            m_animClipBank = null;
          }
        }
      }
    }

    /// <summary>
    /// Refreshes the LOD without forcing and joins the global LOD registry only when the refresh
    /// reports a positive particle or trail count.
    /// </summary>
    public void OnSpawned()
    {
      m_castShadows = false;

      if( ReflushSelfLOD() > 0 )
      {
        EnableLODCheck(true);
      }

      var temp = m_particleSystemsInfo;


      //prepare VFX
      UpdateScale(false,true);
      // Stays enabled when there is particle info or when per-frame work remains.
      if( (temp != null && temp.Length > 0) || !_Inactivable() )
      {
        //always running
        if( !enabled ) enabled=true;
      }
    }

    /// <summary>
    /// Returns the model to its pooled state: tickers cleared, serialized rotate mask restored,
    /// renderers reset, LOD registration dropped, clips removed and trail countdown cancelled.
    /// </summary>
    public void OnDespawned()
    {
      m_userTicker.Reset();
      m_curRotateMask = m_rotateMask;
      ResetAllRenderers();
      EnableLODCheck(false);
      ClearAnimation();
      m_delayFrameActiveTrailRenderers = 0;
    }

    /// <summary>
    /// Null entries are logged and skipped, and a slot whose value is already present keeps the
    /// earlier transform.
    /// </summary>
    private void InitSubSlotsLut()
    {
      if( m_subSlots != null && m_subSlots.Length > 0 )
      {
        m_subSlotsLut = new SortedList<int,UnityEngine.Transform>(m_subSlots.Length);

        for( int i=0; i<m_subSlots.Length; i++ )
        {
          if( m_subSlots[i] != null )
          {
            int temp = (int)SlotTool.GetSlot(m_subSlots[i].name);
            if( !m_subSlotsLut.ContainsKey(temp) ) {
              m_subSlotsLut.Add( temp, m_subSlots[i] );
            }
          }
          else LogFile.Instance.LogError("error : ModelInfoCache m_subSlots item is null !!! => {0}", base.name);
        }
      }
      else m_subSlotsLut = null;

    }

    /// <summary>
    /// After the bank's clips are removed, a missing default clip turns off autoplay, and with
    /// autoplay off the default clip is cleared.
    /// </summary>
    private void ClearAnimation()
    {
      if( (m_animClipBankId > 0) && (m_animClipBank != null) && m_animation != null )
      {
        m_animClipBank.RemoveAllClips(m_animation);

        if( m_animation.clip == null ) m_animation.playAutomatically = false;
        if( !m_animation.playAutomatically ) m_animation.clip = null;
      }
    }

    /// <summary>
    /// Builds the lookup lazily if it is missing. A destroyed transform found in it is removed and
    /// null is returned.
    /// </summary>
    public UnityEngine.Transform GetSlot(SlotTool.Slot slot)
    {   
      UnityEngine.Transform temp = null;

      if( m_subSlotsLut == null && m_subSlots != null && m_subSlots.Length > 0 )
      {
        InitSubSlotsLut();
      }
      
      if( m_subSlotsLut != null )
      {
        var index = (int)slot;

        if( m_subSlotsLut.TryGetValue(index, out temp) )
        {
          if( temp == null ) m_subSlotsLut.Remove(index);
          return temp;
        }
      }
      return temp;
    }

    /// <summary>
    /// Tries the slot enum first when the name maps to a defined slot, then falls back to a
    /// lower-bound binary search on m_subSlots by name.
    /// </summary>
    public UnityEngine.Transform GetSlot(string name)
    {
      var slot = SlotTool.GetSlot(name);
      UnityEngine.Transform temp=null;
      if( slot != SlotTool.Slot.UnDefined ) temp = GetSlot(slot);

      if( temp == null && m_subSlots != null && m_subSlots.Length > 0 )
      {
        int first = 0;  // = 0
        int i, step;
        int count = m_subSlots.Length; // = length

        while (count > 0) 
        {
          step = count >> 1;
          i = first + step;

          // For names a,c,e and target c: i=1 matches, so count=1; then i=0 has a<c, so first=1
          // and count=0. Entry 1 is returned.
          if (m_subSlots[i].name.CompareTo(name) < 0) 
          {
            /* we go upper in this case */
            first = ++i;
            count = count - step - 1;
          } 
          else 
          {     
            /* we go lower */
            count = step;
          }
        }

        // first equals the length when every name sorts below the target; an exact name match is
        // still required because the search only finds the insertion point.
        if( first != m_subSlots.Length && m_subSlots[first].name == name ) {
          temp = m_subSlots[first];
        }
      }

      return temp;
    }

    /// <summary>
    /// Entries here are not null-checked, unlike in ResetAllRenderers, so every cached renderer
    /// must exist; trail renderers keep their layer.
    /// </summary>
    public void SetRenderersLayer( int layer )
    {
      gameObject.layer = layer;

      if( m_mainRenderers != null && m_mainRenderers.Length > 0 )
      {
        for( int i=0; i<m_mainRenderers.Length; i++ )
        {
          m_mainRenderers[i].renderer.gameObject.layer = layer;
        }
      }

      if( m_otherRenderers != null && m_otherRenderers.Length > 0 )
      {
        for( int i=0; i<m_otherRenderers.Length; i++ )
        {
          m_otherRenderers[i].renderer.gameObject.layer = layer;
        }
      }

      if( m_particleSystems != null && m_particleSystems.Length > 0 )
      {
        for( int i=0; i<m_particleSystems.Length; i++ )
        {
          m_particleSystems[i].gameObject.layer = layer;
        }
      }
    }
    
    /// <summary>
    /// Trail renderers are always switched off here; only the Update countdown turns them back on.
    /// </summary>
    public void ResetAllRenderers()
    {
      if( m_mainRenderers != null && m_mainRenderers.Length > 0 )
      {
        for( int i=0; i<m_mainRenderers.Length; i++ )
        {
          var info = m_mainRenderers[i];
          if( info.renderer != null )
          {
            info.renderer.enabled = info.enabled;
            info.renderer.gameObject.layer = info.layer;
          }
        }
      }

      if( m_otherRenderers != null && m_otherRenderers.Length > 0 )
      {
        for( int i=0; i<m_otherRenderers.Length; i++ )
        {
          var info = m_otherRenderers[i];
          if( info.renderer != null )
          {
            info.renderer.enabled = info.enabled;
            info.renderer.gameObject.layer = info.layer;
          }
        }
      }

      if( m_trailRenderers != null )
      {
        for( int i=0; i<m_trailRenderers.Length; i++ )
        {
          TrailRenderer renderer = m_trailRenderers[i];
          if( renderer != null ) renderer.enabled = false;
        }
      }
    }
    
    /// <summary>
    /// For main and other renderers this writes the cached enabled flag that ResetAllRenderers
    /// later applies; trail renderers are switched directly.
    /// </summary>
    public void EnableAllRenderers( bool enable = true )
    {
      if( m_mainRenderers != null && m_mainRenderers.Length > 0 )
      {
        for( int i=0; i<m_mainRenderers.Length; i++ )
        {
          m_mainRenderers[i].enabled = enable;
        }
      }
      
      if( m_otherRenderers != null && m_otherRenderers.Length > 0 )
      {
        for( int i=0; i<m_otherRenderers.Length; i++ )
        {
          m_otherRenderers[i].enabled = enable;
        }
      }

      if( m_trailRenderers != null )
      {
        for( int i=0; i<m_trailRenderers.Length; i++ )
        {
          TrailRenderer renderer = m_trailRenderers[i];
          if( renderer != null ) renderer.enabled=enable;
        }
      }
    }

    public void SetMainLayer( int layer )
    {
      gameObject.layer = layer;

      if( m_collider != null ) 
        m_collider.gameObject.layer = layer;

      SetRenderersLayer(layer);
    }

    public int GetMainLayer()
    {
      return gameObject.layer;
    }

    /// <summary>
    /// Recurses into each ModelInfoCache found on a direct child of a sub-slot.
    /// </summary>
    public void SetLayerRecursively( int layer )
    {
      SetMainLayer(layer);

      if( subSlots != null )
      {
        for( int si=0; si<subSlots.Length; si++ )
        {
          Transform slot = subSlots[si];

          if( slot != null )
          {
            int childCount = slot.childCount;

            if( childCount > 0 )
            {
              for( int i=0; i<childCount; i++ )
              {
                var child = slot.GetChild( i );
                var mic = GetComponent<ModelInfoCache>(child);
                if( mic != null )
                {
                  mic.SetLayerRecursively(layer);
                }
              }
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Constant mode gives value times scale. Two-constants mode gives min times scale up to value
    /// times scale, e.g. min 2, value 4, scale 0.5 gives 1..2. Curve modes only get their
    /// multiplier set to scale. The curve is a struct, so the caller must assign the result back.
    /// </summary>
    private static ParticleSystem.MinMaxCurve _SetMinMaxCurve( ParticleSystem.MinMaxCurve minMaxCurve, float value, float min, float scale = 1f )
    {
      switch( minMaxCurve.mode ) 
      {
        case ParticleSystemCurveMode.Constant:
          minMaxCurve.constant = value * scale;
        break;
          
        case ParticleSystemCurveMode.TwoConstants:
          minMaxCurve.constantMin = min * scale;
          minMaxCurve.constantMax = value * scale;
        break;

        default:
          minMaxCurve.curveMultiplier = scale;
        break;
      }

      return minMaxCurve;
    }

    /// <summary>
    /// A new parent can change the world scale, so rescaling is forced and particles are cleared.
    /// </summary>
    public void OnTransformParentChanged()
    {
      UpdateScale(true, true);
    }
    
    public void Reset()
    {
      UpdateScale(true, true);
    }

    /// <summary>
    /// Logs any exception with the object name and returns false. Update treats false like "no VFX
    /// info" when deciding whether to disable.
    /// </summary>
    private bool UpdateScale( bool force = false, bool restart = false )
    {
      try
      {

        return _UpdateScale(force, restart);

      }
      catch( System.Exception e )
      {
        LogFile.Instance.LogError("{0}\n{1}", base.name, e.ToString() );
      }
      
      return false;
    }

    /// <summary>
    /// Returns true whenever VFX info exists, even if the scale changed by 0.0001 or less and
    /// nothing was rewritten.
    /// </summary>
    private bool _UpdateScale( bool force, bool restart )
    {
      var vfxPSInfo = m_particleSystemsInfo;
      var vfxTRInfo = m_trailRenderersInfo;

      if( 
        (vfxPSInfo != null && vfxPSInfo.Length > 0) || 
        (vfxTRInfo != null && vfxTRInfo.Length > 0) )
      {
        float scale = curScale;
        
        if( force || Mathf.Abs(m_curScale - scale) > 0.0001f )
        {
          m_curScale = scale;
          
          SetScale( m_curScale, restart );
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Each kind is skipped unless its component array matches its info array in length. Only
    /// objects that are active themselves are rescaled and counted.
    /// </summary>
    private bool SetScale( float scaleFactor, bool restart = false )
    {
        int actvieVFX = 0;
        
        var vfxTRInfo = m_trailRenderersInfo;
        if( vfxTRInfo != null && vfxTRInfo.Length > 0 && 
            m_trailRenderers != null && m_trailRenderers.Length == vfxTRInfo.Length )
        {
          for( int i=0; i<vfxTRInfo.Length; i++ )
          {
            var renderer = m_trailRenderers[ vfxTRInfo[i].index ];
            if( renderer != null && renderer.gameObject.activeSelf )
            {
              actvieVFX++;
              renderer.time      = vfxTRInfo[i].time;
              renderer.startWidth= vfxTRInfo[i].startWidth * scaleFactor;
              renderer.endWidth  = vfxTRInfo[i].endWidth * scaleFactor;
            }
          }
        }
        
        var vfxPSInfo = m_particleSystemsInfo;
        if( vfxPSInfo != null && vfxPSInfo.Length > 0 && 
            m_particleSystems != null && m_particleSystems.Length == vfxPSInfo.Length )
        {                  
          for( int i=0; i<vfxPSInfo.Length; i++ )
          {
            var renderer = m_particleSystems[ (int)vfxPSInfo[i].index ];

            if( renderer != null && renderer.gameObject.activeSelf )
            {
              actvieVFX++;

              var main = renderer.main;

              //use max startLifetime
              float startLifetime = main.startLifetime.Evaluate(0f);
              // The larger start lifetime at curve times 0 and 1 is read before any values change.
              startLifetime = Mathf.Max(startLifetime, main.startLifetime.Evaluate(1f));
              
              main.startSpeed = _SetMinMaxCurve( main.startSpeed, vfxPSInfo[i].startSpeed, 
                                                vfxPSInfo[i].minStartSpeed, scaleFactor );
              
              main.startSize = _SetMinMaxCurve( main.startSize, vfxPSInfo[i].startSize, 
                                               vfxPSInfo[i].minStartSize, scaleFactor );

              if (main.startSize3D) 
              {
                main.startSizeX = _SetMinMaxCurve(main.startSizeX, vfxPSInfo[i].startSizeX, 
                                                 vfxPSInfo[i].startSizeX, scaleFactor );
                
                main.startSizeY = _SetMinMaxCurve( main.startSizeY, vfxPSInfo[i].startSizeY, 
                                                  vfxPSInfo[i].startSizeY, scaleFactor );
                
                main.startSizeZ = _SetMinMaxCurve( main.startSizeZ, vfxPSInfo[i].startSizeZ, 
                                                  vfxPSInfo[i].startSizeZ, scaleFactor );
              }

              main.gravityModifier = _SetMinMaxCurve( main.gravityModifier, vfxPSInfo[i].gravityModifier,
                                                     vfxPSInfo[i].minGravityModifier, scaleFactor );



              // A restart clears all particles; otherwise only long-lived systems that are playing
              // and emitting are cleared, and shorter-lived ones are left running.
              if( restart ) renderer.Clear(false);
              else
              {
                if( startLifetime > _MaxStartLifetimeToClear )
                {
                  //Loop
                  if( !renderer.isStopped && renderer.emission.enabled ) renderer.Clear(false);
                }
              }
            }
          }
        }
        
        // Any active VFX keeps the component enabled; with none, it disables only when
        // _Inactivable allows.
        if( actvieVFX > 0 )
        {
          //always running
          if( !enabled ) enabled=true;
        }
        else if( _Inactivable() ) enabled=false;

        return enabled;
    }

    /// <summary>
    /// Starts the trail countdown unless one is already running, and enables the component so
    /// Update can count it down.
    /// </summary>
    public void OnEnable()
    {
      UpdateScale( false, false );
      
      if( m_trailRenderers != null && m_trailRenderers.Length > 0 )
      {
        if( m_delayFrameActiveTrailRenderers == 0 )
          m_delayFrameActiveTrailRenderers = TrailRenderer_ActiveDelayFrame;

        if( !enabled ) enabled = true;
      }
    }
    
    /// <summary>
    /// Cancelling the countdown means the next OnEnable restarts the full delay.
    /// </summary>
    public void OnDisable()
    {
      m_delayFrameActiveTrailRenderers = 0;

      if( m_trailRenderers != null )
      {
        for( int i=0; i<m_trailRenderers.Length; i++ )
        {
          TrailRenderer renderer = m_trailRenderers[i];
          if( renderer != null ) renderer.enabled=false;
        }
      }
    }

    /// <summary>
    /// Does nothing for models without particle systems, so they never enter the global LOD
    /// registry.
    /// </summary>
    private void EnableLODCheck( bool enable = true )
    {
      if( (m_particleSystems == null) || (m_particleSystems.Length == 0) ) 
      {
        return;
      }

      if( enable )
      {
        if( !_allModelsWithVFX.Contains(this) )
        {
          _allModelsWithVFX.Add(this);
        }          
      }
      else
      {        
        _allModelsWithVFX.Remove(this);
      }
    }

    /// <summary>
    /// Values of 0 or 1 are returned unchanged; otherwise the result is truncated and kept at least
    /// 1, e.g. 0.25×10 gives 2 and 0.01×10 gives 1.
    /// </summary>
    private int FixMaxParticle( float density, int maxParticles )
    {
      if( maxParticles <= 1 ) return maxParticles;

      return Mathf.Clamp( (int)(density*(float)maxParticles), 1, maxParticles);
    }
        
    /// <summary>
    /// The effective LOD is selfVFXLOD when positive, else the global one. Particle work runs only
    /// when forced or changed. The result sums maxParticles, plus 1 when trail renderers exist.
    /// </summary>
    private int ReflushSelfLOD(bool force = false )
    {
      int count = 0;
      var temp = m_selfVFXLOD > 0 ? m_selfVFXLOD : _GlobalVFXLOD;

      if( force || temp != m_realVFXLOD )
      {
        m_realVFXLOD = temp;

        if( m_particleSystems != null && m_particleSystems.Length > 0 )
        {
          var vfxPS = m_particleSystemsInfo;

          if( vfxPS != null && vfxPS.Length > 0 )
          {
            for( int i=0; i<vfxPS.Length; i++ )
            {
              var temp1 = m_particleSystems[ vfxPS[i].index ];
              if( temp1 == null ) continue;
              
              // With effective LOD 2 and entry lods 1, 2 and 3, the first two systems are
              // activated and the third GameObject is deactivated.
              if( m_realVFXLOD >= vfxPS[i].lod ) 
              {
                temp1.gameObject.SetActive(true);
                
                var main = temp1.main;
                main.maxParticles = FixMaxParticle(m_particleDensity, vfxPS[i].maxParticle);
                
                count += main.maxParticles;
              } else {                    
                temp1.gameObject.SetActive(false);
              }
            }
          }
        }
      }

      // Trails restart their countdown on every call, even when the LOD did not change.
      if( m_trailRenderers != null && m_trailRenderers.Length > 0 )
      {
        m_delayFrameActiveTrailRenderers = TrailRenderer_ActiveDelayFrame;
        count++;
      }

      return count;
    }

    /// <summary>
    /// True only when no trail countdown is pending, no rotation axis is masked and the ticker has
    /// no subscribers.
    /// </summary>
    private bool _Inactivable()
    {
      return (m_delayFrameActiveTrailRenderers == 0) && (m_curRotateMask == AxisMask.None) && !m_userTicker;
    }

    public void Update()
    {
      if( m_delayFrameActiveTrailRenderers > 0 )
      {
        m_delayFrameActiveTrailRenderers--;
        // When the countdown reaches zero, each trail is enabled only if the effective LOD reaches
        // its info entry's lod.
        if( m_delayFrameActiveTrailRenderers == 0 )
        {
          var vfxTRInfo = m_trailRenderersInfo;

          if( m_trailRenderers != null && m_trailRenderers.Length > 0 && 
              vfxTRInfo != null && vfxTRInfo.Length > 0 )
          {
            for( int i=0; i<vfxTRInfo.Length; i++ )
            {
              var tr = m_trailRenderers[ vfxTRInfo[i].index ];
              if( tr == null ) continue;

              if( m_realVFXLOD >= vfxTRInfo[i].lod ) tr.enabled = true;
              else tr.enabled = false;
            }
          }
        }
      }

      
      //always running
      if( !UpdateScale() && _Inactivable() ) enabled=false;

      if( m_curRotateMask != AxisMask.None )
      {
        Vector3 temp = transform.eulerAngles;
        // Mask X|Z with Euler angles (30,90,10) yields (0,90,0), applied in world space every
        // frame.
        temp.x = ((int)m_curRotateMask & (int)AxisMask.X) > 0 ? 0f : temp.x;
        temp.y = ((int)m_curRotateMask & (int)AxisMask.Y) > 0 ? 0f : temp.y;
        temp.z = ((int)m_curRotateMask & (int)AxisMask.Z) > 0 ? 0f : temp.z;
        transform.eulerAngles = temp;
      }

      // Exceptions from subscribers are logged so the rest of the frame is unaffected.
      if( m_userTicker )
      {
        try
        {
          m_userTicker.Invoke(this);
        }
        catch( System.Exception e )
        {
          Debug.LogException(e);
        }
      }
    }

    /// <summary>
    /// Passes force to each registered model's ReflushSelfLOD through a static delegate, logging
    /// any exception.
    /// </summary>
    private static void ReflushLOD( bool force = false )
    {
      int maxParticles = 0;

      if( _allModelsWithVFX != null && _allModelsWithVFX.Count > 0 )
      {
        try
        {
          _allModelsWithVFX.ForEach(force, _ModelsWithVFX_It);
        }
        catch( System.Exception e )
        {
          Debug.LogException(e);
        }
      }

      if( force ) m_maxParticles = maxParticles;
    }

    private static System.Func<ModelInfoCache, bool> _classOverrideHandler = null;
    /// <summary>
    /// Takes force as context; null entries are skipped.
    /// </summary>
    private static System.Action<bool, ModelInfoCache> _ModelsWithVFX_It = 
      (bool force, ModelInfoCache c)=>
      {
        if( c != null ) c.ReflushSelfLOD(force);
      };
    
    /// <summary>
    /// Adds this model, then walks nested sub-slots depth-first using a pooled stack of slot
    /// arrays, adding every ModelInfoCache on a direct child of a slot. A null list adds nothing
    /// and returns 0.
    /// </summary>
    public int FillSubsTo( ref List<ModelInfoCache> cache)
    {
      int count = 0;
      if( cache != null )
      {
        cache.Add(this);
        count++;
        
        if( m_subSlots != null && m_subSlots.Length > 0 )
        {
          using( var buffer = Common.GlobalBuffer<Transform[]>.Get() )
          {
            buffer.Add(m_subSlots);

            // Pops the most recently pushed slot array, so deeper models are visited before
            // remaining siblings.
            do
            {
              var last = buffer.Count - 1;
              var slots = buffer[last];
              buffer.RemoveAt(last);
                
              for( int bi=0; bi<slots.Length; bi++ )
              {
                var temp = slots[bi];
                if( temp != null )
                {
                  int childCount = temp.childCount;

                  for( int i=0; i<childCount; i++ )
                  {
                    var child = temp.GetChild( i );
                    var mic = GetComponent<ModelInfoCache>(child);
                    if( mic != null )
                    {
                      cache.Add(mic);
                      count++;

                      if( mic.m_subSlots != null && mic.m_subSlots.Length > 0 )
                      {
                        buffer.Add(mic.m_subSlots);
                      }
                    }
                  }
                }
              }

            } while( buffer.Count > 0 );

          }
        }
      }

      return count;
    }

    /// <summary>
    /// Same walk, but only managed material caches are added. The root gets subId 0 and each child
    /// gets the id derived from its parent slot's name.
    /// </summary>
    public int FillSubsTo( ref List<BaseMaterialsCache> cache)
    {
      int count = 0;
      if( cache != null )
      {
        var thisInfo = BaseMaterialsCache.Require(base.gameObject);
        if( thisInfo.managed )
        {
          thisInfo.subId = 0;
          cache.Add(thisInfo);
          count++;
        }
        
        if( m_subSlots != null && m_subSlots.Length > 0 )
        {
          using( var buffer = Common.GlobalBuffer<Transform[]>.Get() )
          {
            buffer.Add(m_subSlots);
            
            do
            {
              var last = buffer.Count - 1;
              var slots = buffer[last];
              buffer.RemoveAt(last);
              
              for( int bi=0; bi<slots.Length; bi++ )
              {
                var slot = slots[bi];
                if( slot != null )
                {
                  int childCount = slot.childCount;

                  // Computed once per slot and shared by all models under it.
                  int defaultSubId = SlotTool.SlotToSlotId(SlotTool.GetSlot(slot.name));
                  
                  for( int i=0; i<childCount; i++ )
                  {
                    var child = slot.GetChild( i );
                    var mic = GetComponent<ModelInfoCache>(child);
                    
                    if( mic != null )
                    {
                      var micInfo = BaseMaterialsCache.Require(mic.gameObject);
                      if( micInfo.managed )
                      {
                        micInfo.subId = defaultSubId;
                        cache.Add(micInfo);
                        count++;
                        
                        // Only managed children are descended into, so an unmanaged model's own
                        // sub-slots are skipped.
                        if( mic.m_subSlots != null && mic.m_subSlots.Length > 0 )
                        {
                          buffer.Add(mic.m_subSlots);
                        }
                      }
                    }
                  }
                }
              }
              
            } while( buffer.Count > 0 );
            
          }
        }
      }
      
      return count;
    }

    /// <summary>
    /// A null callback is ignored.
    /// </summary>
    public static void ForEach( System.Action<ModelInfoCache> func )
    {
      if( func != null ) _allModels.ForEach(func);
    }

    /// <summary>
    /// ctx is handed to every call along with the model.
    /// </summary>
    public static void ForEach<C>(C ctx, System.Action<C, ModelInfoCache> func)
    {
      if( func != null ) _allModels.ForEach(ctx, func);
    }
  }

}
