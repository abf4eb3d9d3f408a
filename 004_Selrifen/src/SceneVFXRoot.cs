/*
 * Applies a detail level and a particle density to a scene effect. SetLOD shows each entry of
 * m_lodRoot whose 1-based index is at or below the level. It shows each listed particle system
 * whose recorded lod is at or below the level, hides the rest, and sets each shown system's max
 * particles to its stored maximum scaled by density. The scaled counts are summed into
 * curMaxParticle. Setting particleDensity re-applies the current level, so the two settings always
 * act together.
 */
using UnityEngine;

public class SceneVFXRoot : MonoBehaviour
{
    public static bool ShowClipper = false;

    /// <summary>
    /// Each entry points into m_particleSystems through psIndex, and stores the lowest level that
    /// shows that system and its unscaled particle cap.
    /// </summary>
    public OriPSInfo[] m_particleSystemsInfo;
    public ParticleSystem[] m_particleSystems;

    public Transform[] m_lodRoot;

    [HideInInspector]
    [SerializeField]
    private int m_maxParticle;

    [HideInInspector]
    [SerializeField]
    private int m_materialNum;

    private float m_particleDensity = 1.0f;
    /// <summary>
    /// Starts at level 2, so a density change made before any SetLOD call applies level 2.
    /// </summary>
    private int m_curLod = 2;
    private int m_curMaxParticle = 0;
    private int m_curMaterialNum = 0;

    public int curMaterialNum { get { return m_curMaterialNum; } }

    public const int GlobalMaxParticles = 100;
    public const int GlobalMinParticles = 1;

    public float particleDensity
    {
        set
        {
            float newVal = Mathf.Clamp01(value);

            // Only a value that is still different after clamping triggers a rebuild, so setting
            // the same density twice costs nothing.
            if (newVal != m_particleDensity)
            {
                m_particleDensity = newVal;
                SetLOD(m_curLod);
            }
        }

        get
        {
            return m_particleDensity;
        }
    }

    public int maxParticle { get { return m_maxParticle; } }
    public int materialNum { get { return m_materialNum; } }
    public int curMaxParticle { get { return m_curMaxParticle; } }
    public int curLod { get { return m_curLod; } }

    [System.Serializable]
    public struct OriPSInfo
    {
        public int psIndex;
        public int lod;
        public int maxParticle;

        public OriPSInfo(int _psIndex, int _lod, int _maxParticle)
        {
            psIndex = _psIndex;
            lod = _lod;
            maxParticle = _maxParticle;
        }
    }

    /// <summary>
    /// Example: density 0.5 and cap 10 give 5; density 0.05 and cap 10 give 0, which is raised to
    /// 1; caps of 1 or less come back unchanged.
    /// </summary>
    public int FixMaxParticle(float density, int maxParticles, Transform trans)
    {

        if (maxParticles <= 1)
        {
            return maxParticles;
        }
        else
        {
            int maxP = (int)(density * maxParticles);

            int newMaxP = Mathf.Clamp(maxP, 1, maxParticles);
            return newMaxP;
        }
    }

    public bool SetLOD(int lod)
    {
        bool ret = false;

        m_curLod = lod;
        // Reset before the loop, because the loop adds up only the systems that are shown at this
        // level.
        m_curMaxParticle = 0;

        if (m_lodRoot != null)
        {
            for (int j = 0, n = m_lodRoot.Length; j < n; ++j)
            {
                // Index 0 belongs to level 1, so with lod 2 the first two roots are active and any
                // later root is hidden.
                int lv = j + 1;
                if (m_lodRoot[j] != null) m_lodRoot[j].gameObject.SetActive(lod >= lv);
            }
        }

        if (m_particleSystemsInfo != null)
        {
            foreach (var lodItem in m_particleSystemsInfo)
            {
                // psIndex must be a valid index into m_particleSystems, or this lookup throws.
                ParticleSystem ps = m_particleSystems[lodItem.psIndex];

                if (ps != null)
                {
                    if (lod >= lodItem.lod)
                    {
                        ps.gameObject.SetActive(true);

                        var psm = ps.main;

                        psm.maxParticles = (int)FixMaxParticle(m_particleDensity, lodItem.maxParticle, ps.transform);
                        m_curMaxParticle += psm.maxParticles;
                    }
                    else
                    {
                        ps.gameObject.SetActive(false);
                    }
                }
                else
                {
                    LogFile.Instance.LogError("SceneVFXRoot has an error! you may need to reflush scene_effect root.");
                }
            }
        }

        return ret;
    }

    public void InitStat(int lod = 2)
    {
    }
}
