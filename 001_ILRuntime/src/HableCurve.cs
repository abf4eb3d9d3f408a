using UnityEngine;

/// <summary>
/// Filmic tone curve in three pieces (John Hable's piecewise power curve): a power toe, a linear
/// middle and a mirrored power shoulder, scaled so that the white point maps to 1. Init turns
/// the artist settings into the segments; uniforms hands them to the tone-mapping shader.
/// </summary>
public class HableCurve
{
    /// <summary>One piece: y = exp(lnA + B * ln((x - offsetX) * scaleX)) * scaleY + offsetY.</summary>
    class Segment
    {
        public float offsetX, offsetY, scaleX = 1f, scaleY = 1f, lnA, B = 1f;

        public float Eval(float x)
        {
            float x0 = (x - offsetX) * scaleX;
            float y0 = x0 > 0f ? Mathf.Exp(lnA + B * Mathf.Log(x0)) : 0f;
            return y0 * scaleY + offsetY;
        }
    }

    /// <summary>The shader inputs: curve = (1 / white point, toe end x, shoulder start x, 0);
    /// each segment A = (offsetX, offsetY, scaleX, scaleY) and B = (lnA, B, 0, 0).</summary>
    public class Uniforms
    {
        public Vector4 curve;
        public Vector4 toeSegmentA, toeSegmentB;
        public Vector4 midSegmentA, midSegmentB;
        public Vector4 shoSegmentA, shoSegmentB;
    }

    public readonly Uniforms uniforms = new Uniforms();

    readonly Segment m_toe = new Segment();
    readonly Segment m_mid = new Segment();
    readonly Segment m_shoulder = new Segment();

    /// <summary>
    /// toeStrength, toeLength, shoulderLength and shoulderAngle are 0..1; shoulderStrength is in
    /// stops of extra range above the white point; gamma bends the whole curve.
    /// </summary>
    public void Init(float toeStrength, float toeLength, float shoulderStrength, float shoulderLength, float shoulderAngle, float gamma)
    {
        // settings to curve points
        toeLength = Mathf.Pow(Mathf.Clamp01(toeLength), 2.2f);
        toeStrength = Mathf.Clamp01(toeStrength);
        shoulderAngle = Mathf.Clamp01(shoulderAngle);
        shoulderLength = Mathf.Max(1e-5f, Mathf.Clamp01(shoulderLength));
        shoulderStrength = Mathf.Max(0f, shoulderStrength);

        float x0 = toeLength * 0.5f;
        float y0 = (1f - toeStrength) * x0;
        float remainingY = 1f - y0;
        float y1Offset = (1f - shoulderLength) * remainingY;
        float x1 = x0 + y1Offset;
        float y1 = y0 + y1Offset;
        float w = x0 + remainingY + (Mathf.Pow(2f, shoulderStrength) - 1f);
        float overshootX = (w * 2f) * shoulderAngle * shoulderStrength;
        float overshootY = 0.5f * shoulderAngle * shoulderStrength;

        // normalized so that the white point is at x = 1
        x0 /= w;
        x1 /= w;
        overshootX /= w;

        float dx = x1 - x0;
        float m = dx == 0f ? 1f : (y1 - y0) / dx;
        float b = y0 - x0 * m;

        m_mid.offsetX = -(b / m);
        m_mid.offsetY = 0f;
        m_mid.scaleX = 1f;
        m_mid.scaleY = 1f;
        m_mid.lnA = gamma * Mathf.Log(m);
        m_mid.B = gamma;

        // slopes where the toe and the shoulder meet the (gamma-bent) line
        float toeM = gamma * m * Mathf.Pow(m * x0 + b, gamma - 1f);
        float shoulderM = gamma * m * Mathf.Pow(m * x1 + b, gamma - 1f);

        y0 = Mathf.Max(1e-5f, Mathf.Pow(y0, gamma));
        y1 = Mathf.Max(1e-5f, Mathf.Pow(y1, gamma));
        overshootY = Mathf.Pow(1f + overshootY, gamma) - 1f;

        m_toe.offsetX = 0f;
        m_toe.offsetY = 0f;
        m_toe.scaleX = 1f;
        m_toe.scaleY = 1f;
        FitPower(m_toe, x0, y0, toeM);

        m_shoulder.offsetX = 1f + overshootX;
        m_shoulder.offsetY = 1f + overshootY;
        m_shoulder.scaleX = -1f;
        m_shoulder.scaleY = -1f;
        FitPower(m_shoulder, (1f + overshootX) - x1, (1f + overshootY) - y1, shoulderM);

        // the curve ends at 1 at the white point
        float invScale = 1f / m_shoulder.Eval(1f);
        foreach (var s in new[] { m_toe, m_mid, m_shoulder })
        {
            s.offsetY *= invScale;
            s.scaleY *= invScale;
        }

        uniforms.curve = new Vector4(1f / w, x0, x1, 0f);
        Pack(m_toe, out uniforms.toeSegmentA, out uniforms.toeSegmentB);
        Pack(m_mid, out uniforms.midSegmentA, out uniforms.midSegmentB);
        Pack(m_shoulder, out uniforms.shoSegmentA, out uniforms.shoSegmentB);
    }

    // the power curve through (x0, y0) with slope m there
    static void FitPower(Segment s, float x0, float y0, float m)
    {
        s.B = (m * x0) / y0;
        s.lnA = Mathf.Log(y0) - s.B * Mathf.Log(x0);
    }

    static void Pack(Segment s, out Vector4 a, out Vector4 b)
    {
        a = new Vector4(s.offsetX, s.offsetY, s.scaleX, s.scaleY);
        b = new Vector4(s.lnA, s.B, 0f, 0f);
    }
}
