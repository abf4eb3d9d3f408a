/*
 * Plays reusable pickup effects that travel along a chain of eased curves. One path drops them
 * from an entity and bounces them on the terrain; the other flies them from a UI point to a body
 * position. The static Play methods load an instance by path plus type number, set its start, end
 * callback and label, build the curve list and play it. Each Tick runs the current curve and moves
 * to the next when it stops, finishing after the last curve or after 10 seconds. Scene, camera and
 * HUD work goes through static delegates assigned elsewhere, each skipped or defaulted when null.
 */
using PelroTo;
using System.Collections.Generic;
using SolriTra;
using FGDTable;
using UnityEngine;
using Client;
using CalraBex;
using SolriTra.Framework;

public class VFXiTweenSplicer : VFXffect
{
    /// <summary>
    /// Path prefix; the type number is appended, so type 3 loads baozhu/baozhu3.
    /// </summary>
    protected static readonly string m_baozhuPath = "baozhu/baozhu";
    protected static readonly Vector3 m_HUDLabelOffset = Vector3.up * 50f;
    /// <summary>
    /// Seconds left before Tick forces Finish whatever the curves are doing; ResetData restores it
    /// to 10.
    /// </summary>
    protected float exitMaxTime = 10f;
    protected int m_curCurveIndex = 0;
    protected List<EasyMath.ComplexCurve> allCurves = new List<EasyMath.ComplexCurve>();
    protected EasyMath.ComplexCurve tickingCurve = null;

    public static System.Func<float> getLPCameraDis;    //玩家身前的相机距离

    private static Vector3 UIImpossiblePos = new Vector3(0f , 100000f , 0f);

    /// <summary>
    /// Picks a random horizontal offset of length 2.5 to 5 and lets get_caculatedDir adjust it. It
    /// then queues a 0.36 s rise of 2.2 to the halfway point, then a 1.2 s bounce down to the
    /// terrain at one and a half offsets from the start. A 0.7 s hold follows, then a 0.2 s segment
    /// given getModelBodyPos.
    /// </summary>
    protected void CreatEntityDropCurve(Vector3 startPos)
    {
        var dir = UnityEngine.Random.insideUnitCircle.normalized* UnityEngine.Random.Range(2.5f, 5f);
        Vector3 lastPos = new Vector3(dir.x, 0 , dir.y);

        var oriPos = new Vector2(startPos.x , startPos.z);
        var lastPosVec2 = new Vector2(startPos.x +lastPos.x , startPos.z + lastPos.z);

        if (get_caculatedDir != null)
            lastPos = get_caculatedDir(oriPos, lastPosVec2, lastPos);

        Vector3 midPos = startPos + new Vector3(lastPos.x * 0.5f, 2.2f, lastPos.z * 0.5f);
        Vector3 bouncePos = PelroTo.BaseScene.GetTerrainPosition(midPos.x + lastPos.x * 1.0f, midPos.z + lastPos.z * 1.0f);
        allCurves.Add(new EasyMath.ComplexCurve(0.36f, startPos, midPos,
            EasyMath.ComplexCurve.iTweenType.linear, EasyMath.ComplexCurve.iTweenType.easeOutQuad, null));

        allCurves.Add(new EasyMath.ComplexCurve(1.2f, midPos, bouncePos,
            EasyMath.ComplexCurve.iTweenType.linear, EasyMath.ComplexCurve.iTweenType.easeOutBounce, null));

        allCurves.Add(new EasyMath.ComplexCurve(0.7f, bouncePos, bouncePos,
            EasyMath.ComplexCurve.iTweenType.DEFAULT, EasyMath.ComplexCurve.iTweenType.DEFAULT, null));

        var ScaleCurve = new EasyMath.ComplexCurve(0.2f, bouncePos, bouncePos,
            EasyMath.ComplexCurve.iTweenType.linear, EasyMath.ComplexCurve.iTweenType.easeInQuad, getModelBodyPos);
        ScaleCurve.ResetScale(0.3f, 1);
        allCurves.Add(ScaleCurve);
    }

    /// <summary>
    /// Starts only when the entity's body position is ready. Every failure path, including a load
    /// that yields null or id 0, still calls endCallBack.
    /// </summary>
    public static void PlayEntityDropEffect(Entity tagChara , int typeEnum , System.Action endCallBack = null , string labelText = null)
    {
        bool isReady = false;
        var startPos = (Common.CommonHelper.UIHelps.GetModelBodyPos(tagChara, out isReady));
        if (isReady)
        {
            Singleton<VFXManager>.sharedInstance.AsyncRequireLoad<VFXiTweenSplicer>(m_baozhuPath + typeEnum,
                (sfx) =>
                {
                    if (sfx != null && sfx.id != 0)
                    {
                        sfx.InitInfo(startPos, endCallBack, labelText);
                        sfx.CreatEntityDropCurve(startPos);
                        sfx.Play();
                    }
                    else
                    {
                        if (endCallBack != null)
                            endCallBack();
                    }
                }, true, 0, 0, 0);
        }
        else
        {
            if (endCallBack != null)
                endCallBack();
        }
    }

    /// <summary>
    /// The first leg goes 70% of the way toward the body position over 0.5 s, with a random height
    /// change of -2 to +1. A 0.21 s leg then reaches the body position. Without get_tagBodyPos the
    /// destination is the origin.
    /// </summary>
    protected void CreatFlyToPlayerCurve(Vector3 startPos)
    {
        Vector3 toPos = Vector3.zero;
        if (get_tagBodyPos != null)
            toPos = get_tagBodyPos();

        Vector3 lastPos = startPos * 0.3f + toPos * 0.7f;
        lastPos.y += Random.Range(-2f, 1f);
        allCurves.Add(new EasyMath.ComplexCurve(0.5f, startPos, lastPos,
            EasyMath.ComplexCurve.iTweenType.linear, EasyMath.ComplexCurve.iTweenType.easeInQuad, null));

        var ScaleCurve = new EasyMath.ComplexCurve(0.21f, lastPos, toPos,
            EasyMath.ComplexCurve.iTweenType.linear, EasyMath.ComplexCurve.iTweenType.easeInQuad, getModelBodyPos);
        ScaleCurve.ResetScale(0.3f, 1);
        allCurves.Add(ScaleCurve);
    }

    public static void PlayFlyToPlayerEffect(Vector3 startUIPos, int typeEnum, System.Action endCallBack = null, string labelText = null)
    {
        // The UI point's depth is set to the camera distance before conversion. Without a
        // converter, the start stays at UIImpossiblePos.
        startUIPos.z = GetLPCameraDis;
        Vector3 startPos = UIImpossiblePos;
        if (hudPanelUIToWorldPos != null)
            startPos = hudPanelUIToWorldPos(startUIPos);

        Singleton<VFXManager>.sharedInstance.AsyncRequireLoad<VFXiTweenSplicer>(m_baozhuPath + typeEnum,
            (sfx) =>
            {
                if (sfx != null && sfx.id != 0)
                {
                    sfx.InitInfo(startPos, endCallBack, labelText);
                    sfx.CreatFlyToPlayerCurve(startPos);
                    sfx.Play();
                }
                else
                {
                    if (endCallBack != null)
                        endCallBack();
                }
            }, true, 0, 0, 0);
    }

    public Vector3 myPos
    {
        get { return m_transform.position; }
        // Every position change, including InitInfo and each curve step, is forwarded to updateHud
        // so the label moves with the effect.
        set
        {
            m_transform.position = value;

            if (updateHud != null)
                updateHud(this, value);
        }
    }

    public static float GetLPCameraDis
    {
        get
        {
            // Defaults to 5 when no provider is assigned.
            var retV = 5f;
            if (getLPCameraDis != null)
                retV = getLPCameraDis();

            return retV;
        }
    }

    public static Vector3 UIToWorldPos(Vector3 uiPos, float disRate = 1f)
    {
        // disRate divides the depth; distance 5 with rate 2 gives 2.5.
        uiPos.z = GetLPCameraDis / disRate;
        if (hudPanelUIToWorldPos != null)
            return hudPanelUIToWorldPos(uiPos);

        return UIImpossiblePos;
    }

    #region Hud Delegete
    public static System.Func<Vector2, Vector2, Vector3, Vector3> get_caculatedDir;
    public static System.Func<Vector3> getModelBodyPos;
    public static System.Func<Vector3> get_tagBodyPos;
    public static System.Func<Vector3, Vector3> hudPanelUIToWorldPos;
    //寫在vfx是為了減少對於VFXi素材，所有hud的相依性

    public static System.Action<VFXiTweenSplicer, string> initHud;
    public static System.Action<VFXiTweenSplicer, Vector3> updateHud;
    public static System.Action<VFXiTweenSplicer> freeHud;
    public object m_hudSimpleLabel = null;
    #endregion

    static VFXiTweenSplicer()
    {
        CachedMonoBehaviour.RegisterCachedMonoBehaviourType(typeof(VFXiTweenSplicer));
    }
    public System.Action endFunc = null;
    /// <summary>
    /// Must run before the curves are built and played. It places the effect, keeps the end
    /// callback and lets initHud create a label with the text.
    /// </summary>
    protected void InitInfo(Vector3 startPos , System.Action endCallBack , string showText)
    {
        myPos = startPos;
        endFunc = endCallBack;

        if (initHud != null)
            initHud(this, showText);
    }

    protected void ResetData()
    {
        // freeHud runs before the curve list and callback are cleared for reuse.
        if (freeHud != null)
            freeHud(this);

        if (allCurves != null)
            allCurves.Clear();

        exitMaxTime = 10f;
        m_curCurveIndex = 0;
        tickingCurve = null;
        endFunc = null;
    }

    public override bool Finish()
    {
        // The end callback runs inside try, so an exception from it is logged and ResetData still
        // runs before the base finish.
        try
        {
            if (endFunc != null)
                endFunc();
        }
        catch (System.Exception e)
        {
            LogFile.Instance.LogException(e);
        }
        finally
        {
            ResetData();
        }

        return base.Finish();
    }

    public override void Tick(float deltaTime)
    {
        exitMaxTime -= deltaTime;

        // A curve chain that never stops is still ended once exitMaxTime drops below zero.
        if (UpdatePos(deltaTime) || exitMaxTime < 0f)
        {
            Finish();
            return;
        }
    }

    /// <summary>
    /// Steps the current curve. When it stops, or there is none, it takes the next non-null curve
    /// in order, which starts moving on the following tick. Returns true only when the current
    /// curve has stopped and no curves remain.
    /// </summary>
    protected bool UpdatePos(float deltaTime)
    {
        bool isFinish = true;
        if (tickingCurve != null)
        {
            bool movingState = false;
            var retPos = tickingCurve.UpdateCurvePosByDeltaTime(deltaTime, out movingState);
            if (movingState)
            {
                myPos = retPos;
                isFinish = false;
            }
        }

        while (isFinish && allCurves != null && m_curCurveIndex < allCurves.Count)
        {
            tickingCurve = allCurves[m_curCurveIndex];
            isFinish = tickingCurve == null;
            m_curCurveIndex++;
        }

        return isFinish;
    }
}
