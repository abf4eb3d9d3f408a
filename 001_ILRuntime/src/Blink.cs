/*
 * Overlays a timed blink on a camera's image: while running, OnRenderImage renders the frame
 * through a material whose _Parameter moves between 0 and 1 over m_blinkLifeTime seconds. Get
 * attaches the component to a camera and sets blinkType, which installs the handler in
 * switchedFunc. StartBlink then loads the material, resets the state and starts the effect after
 * an optional wait. Each time _Parameter reaches an end of its range, the handler decides what
 * happens next. It can reverse, restart the timer, or stop and disable the component.
 */
using UnityEngine;

public class Blink : MonoBehaviour
{
    //--------------------------------------------------------
    public enum BlinkType
    {
        Once,       //组合闪动效果
        Keep,       //不间断闪动效果
        PingPong,   //连续闪动效果
        PingPong_Once,
    }

    //--------------------------------------------------------
    public enum BlinkTransType
    {
        Default,
        Hide_To_Show,   //从隐藏到显示
        Show_To_hide,   //从显示到隐藏
    }

    //--------------------------------------------------------
    public delegate void VoidDeleGate();

    //--------------------------------------------------------
    float m_parameter = 1.0f; //(0~1)
    /// <summary>
    /// Made on demand by CheckResource and destroyed in OnDisable, so each StartBlink after a
    /// disable builds it again.
    /// </summary>
    Material m_material;
    BlinkType m_blinkType;
    float m_blinkLifeTime = 1.0f;   //整个闪动效果时间

    //--------------------------------------------------------
    //控制闪动的参数
    bool m_start;
    bool m_plus;            //(m_parameter递增标识)
    float m_blinkwattingTime;   //开始效果的等待时间
    float m_blinkElapsedTime;   //当前效果已流逝的的时间

    public VoidDeleGate switchedFunc;   //闪动类型改变时做特殊处理

    //--------------------------------------------------------
    public BlinkType blinkType
    {
        set
        {
            // Clearing first leaves only the handler for the newest type; anything added to
            // switchedFunc from outside is also dropped. Types outside the four cases end up with
            // no handler.
            if (switchedFunc != null)
            {
                switchedFunc = null;
            }

            m_blinkType = value;

            switch (m_blinkType)
            {
                case BlinkType.Once:
                    // Stops at the first end that is reached; the disable triggers OnDisable,
                    // which destroys the material.
                    switchedFunc += () =>
                      {
                          this.m_start = false;
                          this.enabled = false;
                      };
                    break;
                case BlinkType.Keep:
                    switchedFunc += () =>
                    {
                        this.m_plus = !this.m_plus;
                    };
                    break;
                case BlinkType.PingPong:
                    switchedFunc += () =>
                    {
                        // Restarting the timer lets the next leg lerp from t = 0. Example with
                        // lifeTime 0.5 and Show_To_hide: the value is 0.5 at 0.25 s and 0 at 0.5
                        // s, then it climbs back to 1 over the next 0.5 s.
                        this.m_blinkElapsedTime = 0;
                    };
                    break;
                case BlinkType.PingPong_Once:
                    switchedFunc += () =>
                    {
                        this.m_blinkElapsedTime = 0;
                        // After the first leg it behaves like PingPong; the switch to Once makes
                        // the next end stop the effect, so it runs one out-and-back cycle.
                        this.blinkType = BlinkType.Once;
                    };
                    break;

                default:
                    break;

            }
        }
    }

    //--------------------------------------------------------
    void OnDisable()
    {
        ReleaseMat();
    }

    bool CheckResource()
    {
        if (m_material == null)
        {
            //1.Shader
            Shader shader = SolriTra.ShaderCache.Find("Ares/UI/Blink");
            // Without the shader the component turns itself off and StartBlink returns without
            // starting.
            if (shader == null)
            {
                this.enabled = false;
                return false;
            }
            m_material = new Material(shader);
        }

        return true;
    }

    //--------------------------------------------------------
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        //--------------------------------------------------------
        //未用Blink效果
        if (m_start == false || m_material == null)
        {
            Graphics.Blit(source, destination);
            return;
        }

        //--------------------------------------------------------
        float delta = Time.deltaTime;
        // During the wait the image passes through unchanged, and elapsed time does not advance.
        if (m_blinkwattingTime > 0)
        {
            m_blinkwattingTime -= delta;
            Graphics.Blit(source, destination);
            return;
        }

        //--------------------------------------------------------
        //Blink效果
        m_blinkElapsedTime += delta;
        if (m_plus)
        {
            if (m_parameter < 1.0f)
            {
                // Lerp clamps its t, so once elapsed time goes past lifeTime the value stays at 1.
                // The end is only noticed on the next frame, when the value is no longer below 1.
                m_parameter = Mathf.Lerp(0.0f, 1.0f, m_blinkElapsedTime / m_blinkLifeTime);
            }
            else
            {
                m_plus = false;
                if (switchedFunc != null)
                {
                    switchedFunc();
                }
            }
        }
        else
        {
            if (m_parameter > 0)
            {
                m_parameter = Mathf.Lerp(1.0f, 0.0f, m_blinkElapsedTime / m_blinkLifeTime);
            }
            else
            {
                m_plus = true;
                if (switchedFunc != null)
                {
                    switchedFunc();
                }
            }
        }

        //--------------------------------------------------------

        if (m_material != null)
        {
            m_material.SetFloat("_Parameter", m_parameter);
            Graphics.Blit(source, destination, m_material);
        }
    }

    //--------------------------------------------------------
    void ResetData()
    {
        // These defaults make BlinkTransType.Default start the same way as Show_To_hide: full
        // value, decreasing.
        m_parameter = 1.0f;
        m_start = false;

        m_plus = false;
        m_blinkLifeTime = 1.0f;
        m_blinkElapsedTime = 0;
        m_blinkwattingTime = 0;
    }

    //--------------------------------------------------------
    void ReleaseMat()
    {
        if (m_material != null)
        {
            Destroy(m_material);
        }
    }

    //--------------------------------------------------------
    #region static
    public static Blink Get(Camera camera, BlinkType type = BlinkType.PingPong)
    {
        if (camera != null)
        {
            Blink blink = camera.GetComponent<Blink>();
            if (blink == null)
            {
                blink = camera.gameObject.AddComponent<Blink>();
            }
            if (blink != null)
            {
                // The setter replaces any earlier handler, so calling Get again switches an
                // existing Blink to the new type.
                blink.blinkType = type;
                return blink;
            }
        }

        return null;
    }

    public void StartBlink(float lifeTime = 0.5f, float wattingTime = 0.0f, BlinkTransType transType = BlinkTransType.Default)
    {
        if (CheckResource())
        {
            // ResetData clears m_start, so the effect only starts again at the end of this method,
            // after the new timings are set.
            ResetData();

            m_blinkLifeTime = lifeTime;
            m_blinkwattingTime = wattingTime;

            switch (transType)
            {
                case BlinkTransType.Hide_To_Show:
                    m_parameter = 0;
                    m_plus = true;
                    break;
                case BlinkTransType.Show_To_hide:
                    m_parameter = 1.0f;
                    m_plus = false;
                    break;
                default:
                    break;
            }

            // Enabling brings back OnRenderImage, which OnDisable-based stops had turned off.
            this.enabled = true;
            m_start = true;
        }
    }
    #endregion
}
