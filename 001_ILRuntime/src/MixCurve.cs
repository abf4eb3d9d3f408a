using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 复杂曲线，可以是横向，竖向，还能平滑的衔接
/// </summary>
public class MixCurve
{
    /// <summary>
    /// 根据传入的时间差来设当前位置
    /// </summary>
    /// <param name="deltaTime">delt时间</param>
    /// <param name="pos">当前位置</param>
    /// <returns>是否正在运动</returns>
    public bool UpdatePos(float deltaTime, ref Vector3 pos, ref float scale)
    {
        // m_needUpdate false means all curves are done; call Restart or ResetData to play again.
        if (m_needUpdate)
        {
            bool hasNext = false;
            if (tickingCurve != null)
            {
                bool finished;
                var np = tickingCurve.UpdateCurvePosByDeltaTime(deltaTime, out finished);
                scale = tickingCurve.UpdateScale();
                // The out flag is true while the curve runs: the position is written then; once the
                // curve has ended the next one is chosen.
                if (finished)
                {
                    pos = np;
                    hasNext = true;
                }
            }
            // Skips null entries in the list.
            while (!hasNext && allCurves != null && m_curCurveIndex < allCurves.Count)
            {
                tickingCurve = allCurves[m_curCurveIndex];
                hasNext = tickingCurve != null;
                ++m_curCurveIndex;
            }
            // Throws if allCurves is null.
            m_needUpdate = hasNext || m_curCurveIndex < allCurves.Count;
        }
        return m_needUpdate;
    }

    protected bool m_needUpdate = true;
    protected int m_curCurveIndex = 0;
    protected EasyMath.ComplexCurve tickingCurve = null;
    protected List<EasyMath.ComplexCurve> allCurves = new List<EasyMath.ComplexCurve>();

    public void AddCurve(EasyMath.ComplexCurve curve)
    {
        allCurves.Add(curve);
    }

    /// <summary>
    /// 重置数据对象初始状态
    /// </summary>
    public void ResetData()
    {
        if (allCurves != null)
        {
            allCurves.Clear();
        }
        m_curCurveIndex = 0;
        tickingCurve = null;
        m_needUpdate = true;
    }

    /// <summary>
    /// Keeps the curve list and replays it from the first curve.
    /// </summary>
    public void Restart()
    {
        m_needUpdate = true;
        m_curCurveIndex = 0;
        tickingCurve = null;
    }
}
