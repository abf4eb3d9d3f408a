/*
 * Draws a flat warning shape as a runtime mesh. On the first Update the object gets a MeshFilter,
 * a MeshRenderer with its own copy of a shared material, and a mesh built from m_shapeType and
 * m_parameters. Each frame then pulses the material's _Alpha and redraws a yellow child mesh
 * scaled by elapsed time over exitTime. Subclasses hook in through OnUpdate, called every frame
 * with unscaled delta time, and SetRemainTime, called whenever exitTime is assigned.
 */
using System;
using SolriTra;
using UnityEngine;

namespace WarningField
{
    public class WarningField : MonoBehaviour
    {
        private const string matPath = "Default/Combat/WarningFieldMat";

        public int skillId;
        //参数
        public float[] m_parameters;
        //形状
        public WarningFieldShape m_shapeType;
        /// <summary>
        /// Only tints the mesh; the public StartFiled forces its alpha to 0.23 before building.
        /// </summary>
        public Color color = Color.red;
        //这个是更新的间隔率，单位为0.01f
        public float alphaChangeValue = 0.01f;

        //结束时间
        private float m_exitTime = 1f;

        /// <summary>
        /// Setting exitTime also passes the value to SetRemainTime, so TimeWarningField's countdown
        /// matches it; the initial 1 is not passed because no setter runs.
        /// </summary>
        public float exitTime
        {
            get { return m_exitTime; }
            set
            {
                m_exitTime = value;
                SetRemainTime(m_exitTime);
            }
        }

        //完成任务时做的事
        public Action finishAction;

        private Transform m_transform;

        /// <summary>
        /// Hides Component.transform with a version that caches base.transform on first read.
        /// </summary>
        public Transform transform
        {
            get
            {
                if (m_transform == null)
                {
                    m_transform = base.transform;
                }
                return m_transform;
            }
        }

        private Material m_mat;
        private Mesh m_changeMesh;
        private float m_alphaValue;
        private float m_progressValue;

        private bool isAlphaIncrease;

        private static Material m_warningFieldMat;

        /// <summary>
        /// Shared by all fields; loaded on first use from AssetLoader with a Resources fallback and
        /// kept across scene loads. Each field renders an instantiated copy, so tinting one does
        /// not affect the others.
        /// </summary>
        private static Material WarningFieldMat
        {
            get
            {
                if (m_warningFieldMat == null)
                {
                    m_warningFieldMat = AssetLoader.Load<Material>(matPath, AssetLoadFlag.None);
                    if (m_warningFieldMat == null)
                    {
                        m_warningFieldMat = Resources.Load(matPath) as Material;
                    }
                    DontDestroyOnLoad(WarningFieldMat);
                }

                return m_warningFieldMat;
            }
        }

        public void StartFiled()
        {
            color.a = 0.23f;
            StartFiled(gameObject, m_shapeType, m_parameters, color, 1f);
        }


        public void SetPosition(Vector3 pos)
        {
            // Lifts the field 0.2 units above the given point, e.g. y = 3 becomes 3.2.
            pos.y = pos.y + 0.2f;
            transform.position = pos;
        }

        public void SetRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        void OnApplicationQuit()
        {
            if (false == ChanelDifine.isQuitGame)
                return;

            if (m_warningFieldMat != null)
            {
                m_warningFieldMat = null;
            }
        }

        void Update()
        {
            // Lazy setup: the first frame builds the mesh and caches the renderer's material
            // instance; nothing pulses until this succeeds.
            if (m_mat == null)
            {
                this.StartFiled();
                m_mat = gameObject.GetComponent<MeshRenderer>().material;
            }
            if (m_mat == null)
            {
                return;
            }

            // The pulse advances by alphaChangeValue per frame, not per second, and is skipped
            // when that value is 1 or more. m_alphaValue starts at 0 moving down, so the first
            // frame clamps it to 0.1; with 0.01 it then climbs to 1 in about 90 frames and falls
            // back.
            if (alphaChangeValue < 1f)
            {
                if (isAlphaIncrease)
                {
                    m_alphaValue += alphaChangeValue;
                    if (m_alphaValue >= 1f)
                    {
                        m_alphaValue = 1f;
                        isAlphaIncrease = false;
                    }
                }
                else
                {
                    m_alphaValue -= alphaChangeValue;
                    if (m_alphaValue <= 0.1f)
                    {
                        m_alphaValue = 0.1f;
                        isAlphaIncrease = true;
                    }
                }
                m_mat.SetFloat("_Alpha", m_alphaValue);
            }
            // Mesh growth and the subclass hook use unscaled time, so they keep running when
            // Time.timeScale is 0.
            float time = Time.unscaledDeltaTime;
            UpdateChangeMesh(time);
            OnUpdate(time);
        }

        public void DestoryField()
        {
            if (finishAction != null)
            {
                finishAction.Invoke();
            }
            Destroy(gameObject);
        }

        //开始画图
        static void StartFiled(GameObject obj, WarningFieldShape shapeType, float[] parameters, Color color, float curProgress)
        {
            // Does nothing if obj already has a MeshFilter, so repeated calls do not add
            // components twice.
            if (obj.GetComponent<MeshFilter>() == null)
            {
                Mesh mesh = new Mesh();

                DrawMesh(mesh, shapeType, parameters, 1f);

                CreateField(obj, mesh, color);
            }
        }

        //添加到场景
        static void CreateField(GameObject obj, Mesh mesh, Color color)
        {
            MeshFilter meshFilter = obj.AddComponent<MeshFilter>();
            MeshRenderer renderer = obj.AddComponent<MeshRenderer>();
            // Both material and mesh are instantiated copies, so per-field color and later redraws
            // leave the shared assets untouched.
            Material mat = ObjectEx.Instantiate(WarningFieldMat) as Material;
            mat.SetColor("_TintColor", color);
            renderer.material = mat;
            Mesh currentMesh = ObjectEx.Instantiate(mesh) as Mesh;
            meshFilter.mesh = currentMesh;
        }

        //画图
        static void DrawMesh(Mesh mesh, WarningFieldShape shapeType, float[] parameters, float curProgress)
        {
            // Null parameters, too few entries for the shape, or an unlisted shape leave the mesh
            // unchanged. Circles scale parameters[0] by curProgress; rectangles and sectors keep
            // parameters[0] and scale parameters[1].
            if (parameters == null)
            {
                return;
            }
            Vector3 centerPos = Vector3.zero;
            switch (shapeType)
            {
                case WarningFieldShape.CircleFrame:
                case WarningFieldShape.CenterCircleFrame:
          
                    if (parameters.Length >= 1)
                    {
                        GraphicsTool.CircleFrame.DrawCircleMesh(mesh, parameters[0] * curProgress, 10, 1);
                        return;
                    }
                    break;
                case WarningFieldShape.RectangleFrame:
                    if (parameters.Length >= 2)
                    {
                        GraphicsTool.RectangleFrame.DrawRectangleMesh(mesh, parameters[0], parameters[1] * curProgress, centerPos, 1f);
                        return;
                    }
                    break;
                case WarningFieldShape.SectorFrame:
                    if (parameters.Length >= 2)
                    {
                        GraphicsTool.SectorFrame.DrawNewSectorMesh(mesh, parameters[0], parameters[1] * curProgress, 0, 10, 0.5f);
                        return;
                    }
                    break;
            }
        }

        protected virtual void OnUpdate(float time)
        {
        }

        protected virtual void SetRemainTime(float remainTime)
        {
        }

        private void UpdateChangeMesh(float time)
        {
            // A zero or negative exitTime disables the progress mesh, which also avoids dividing
            // by zero below.
            if (exitTime <= 0f)
            {
                return;
            }
            // The ratio m_progressValue / exitTime is not clamped to 1: with exitTime 2, after 0.5
            // s a circle is drawn at a quarter of its radius. The first call creates a child
            // object with its own yellow mesh; later calls redraw that mesh in place.
            m_progressValue += time;
            if (m_changeMesh == null)
            {
                GameObject changeObj = NGUITools.AddChild(gameObject);
                StartFiled(changeObj, m_shapeType, m_parameters, Color.yellow, m_progressValue / exitTime);
                MeshFilter changeFilter = changeObj.GetComponent<MeshFilter>();
                m_changeMesh = changeFilter.mesh;
            }
            else
            {
                DrawMesh(m_changeMesh, m_shapeType, m_parameters, m_progressValue / exitTime);
            }
        }
    }
}
