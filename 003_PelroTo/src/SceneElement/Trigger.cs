/*
 * Makes an object a trigger zone that posts configured messages when the local player's collider
 * enters or leaves it. Start sets the layer and builds a box or sphere volume around a trigger
 * collider, and Update rebuilds that volume when m_volumeType changes. Binding to a scene through
 * Initlaize parses the message ids and comma-joined arguments, which DoTriggerIn and DoTriggerOut
 * then post through the scene's messenger. Exits count toward an optional limit, and a failed
 * condition on enter disables the collider until the object is back in its owner scene.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using PelroTo;

namespace SceneElement
{
    /// <summary>
    /// 触发器
    /// </summary>
    [ExecuteInEditMode]
    public class Trigger : SceneObject
    {
        /// <summary>
        /// Start turns None into Box and any other value besides Box into Sphere.
        /// </summary>
        public TriggerVolume.VolumeType m_volumeType = TriggerVolume.VolumeType.Box;

        /// <summary>
        /// 内外部"in"事件或外部"out"事件发送消息，是相同的消息类型，还是不同类型的消息，这里给出统一的入口，定义内外消息类型
        /// </summary>
        [TriggerMessageId(true)]
        public string m_inMessageId = string.Empty;

        [TriggerMessageFormat(true)]
        public string m_inArgFormat = string.Empty;

        [TriggerMessageId(false)]
        public string m_outMessageId = string.Empty;

        [TriggerMessageFormat(false)]
        public string m_outArgFormat = string.Empty;

        /// <summary>
        /// Joined with commas into one string for Message.Parse; a null or empty list gives an
        /// empty argument string.
        /// </summary>
        public List<string> m_inArgs;
        public float m_inDelayTime = 0f;
        public List<string> m_outArgs;
        public float m_outDelayTime = 0f;

        /// <summary>
        /// 触发器外部事件触发次数，为0，则不计算触发次数，无限触发
        /// </summary>
        public int m_totalTriggerCount = 0;

        /// <summary>
        /// 触发器内部事件触发次数
        /// </summary>
        protected int m_currentTriggerCount = 0;

        public MessageId inMsgId
        {
            get { return m_inMsgId; }
        }
        /// <summary>
        /// These stay UnDefine when the message id string is empty or parsing throws, and then
        /// nothing is posted for that direction.
        /// </summary>
        protected MessageId m_inMsgId = MessageId.UnDefine;
        protected MessageId m_outMsgId = MessageId.UnDefine;

        protected Message.Params m_inMsgParams = new Message.Params();

        protected Message.Params m_outMsgParams = new Message.Params();
        /// <summary>
        /// 触发包围盒
        /// </summary>
        private TriggerVolume m_triggerVolume;
        public MessageId outMsgId { get { return m_outMsgId; } }

        /// <summary>
        /// When set, this decides whether enter and exit may fire; when null, being in the owner
        /// scene decides instead.
        /// </summary>
        public Func<Trigger, bool> triggerCondition;
        /// <summary>
        /// Set when an enter is refused and the collider disabled. Update clears it and re-enables
        /// the collider once IsInOwnerScene is true, without asking triggerCondition again.
        /// </summary>
        private bool m_isPanelTarget = false;
        /// <summary>
        /// Serialize calls this again, so it must stay safe to repeat: it reuses an existing
        /// trigger collider of the right kind instead of adding another.
        /// </summary>
        public void Start()
        {
            gameObject.layer = LayerUtils.Trigger;
            InitCollider();
        }

        protected override void OnInitilaize()
        {
            // Parameters are parsed only when the object is bound to a scene, so m_inMsgId and
            // m_outMsgId stay UnDefine until then.
            InitParams();
        }

        private void InitCollider()
        {
            // Only colliders with isTrigger set are reused, so a plain collider on the same object
            // is not taken over.
            if (m_volumeType == TriggerVolume.VolumeType.None)
            {
                m_volumeType = TriggerVolume.VolumeType.Box;
            }

            if (m_volumeType != TriggerVolume.VolumeType.Box)
            {
                m_volumeType = TriggerVolume.VolumeType.Sphere;
                SphereCollider collider = Array.Find<SphereCollider>(GetComponents<SphereCollider>(), (c) => { return c.isTrigger; });
                if (collider == null)
                {
                    collider = gameObject.AddComponent<SphereCollider>();
                    collider.isTrigger = true;
                }
                m_triggerVolume = new TriggerSphere(collider);
            }
            else
            {
                m_volumeType = TriggerVolume.VolumeType.Box;
                BoxCollider collider = Array.Find<BoxCollider>(GetComponents<BoxCollider>(), (c) => { return c.isTrigger; });
                if (collider == null)
                {
                    collider = gameObject.AddComponent<BoxCollider>();
                    collider.isTrigger = true;
                }
                m_triggerVolume = new TriggerBox(collider);
            }
        }

        /// 初始化消息参数
        private void InitParams()
        {
            // 内部事件(不同类型消息)
            if (!string.IsNullOrEmpty(this.m_inMessageId))
            {
                try
                {
                    // Example: args "3" and "a" are joined as "3,a" and passed with the id string
                    // to Message.Parse, which fills m_inMsgParams.
                    string input = string.Empty;

                    if (m_inArgs != null && m_inArgs.Count > 0)
                    {
                        var builder = Common.StringUtils.newStringBuilder;
                        builder.Append(m_inArgs[0]);

                        for (int i = 1; i < m_inArgs.Count; i++)
                        {
                            builder.Append(',');
                            builder.Append(m_inArgs[i]);
                        }

                        input = builder.ToString();
                    }

                    m_inMsgId = Message.Parse(ref m_inMsgParams, this.m_inMessageId, input);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    // A bad id or argument string is logged and disables the in message without
                    // stopping initialization; the out message below is still parsed.
                    m_inMsgId = MessageId.UnDefine;
                }
            }

            // 外部事件
            if (!string.IsNullOrEmpty(this.m_outMessageId))
            {
                try
                {
                    string input = string.Empty;
                    if (m_outArgs != null && m_outArgs.Count > 0)
                    {
                        var builder = Common.StringUtils.newStringBuilder;
                        builder.Append(m_outArgs[0]);
                        for (int i = 1; i < m_outArgs.Count; i++)
                        {
                            builder.Append(',');
                            builder.Append(m_outArgs[i]);
                        }

                        input = builder.ToString();
                    }

                    m_outMsgId = Message.Parse(ref m_outMsgParams, this.m_outMessageId, input);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    m_outMsgId = MessageId.UnDefine;
                }
            }
        }

        public void OnEnable()
        {
            if (!UnityEngine.Application.isPlaying)
            {
                if (base.gameObject.GetComponent<ObjectSerializer>() == null)
                {
                    base.gameObject.AddComponent<ObjectSerializer>();
                }
            }
        }

        private void DeleteTriggerCollider()
        {
            if (m_triggerVolume != null)
            {
                UnityEngine.Object.DestroyImmediate(m_triggerVolume.GetCollider());
                m_triggerVolume = null;
            }
        }

        public void Update()
        {
            _Update();
            // Turns back on a collider that OnTriggerEnter switched off, once the object is again
            // in its owner scene.
            if (m_isPanelTarget && IsInOwnerScene())
            {
                this.m_isPanelTarget = false;
                this.m_triggerVolume.GetCollider().enabled = true;
            }
        }
        private void _Update()
        {
            // Runs every frame, also in the editor, and rebuilds only when there is no volume or
            // its type differs from m_volumeType. The new collider is found or added before the
            // old volume's collider is destroyed. For None, the old collider is destroyed and the
            // volume set to null.
            if (m_triggerVolume == null || m_triggerVolume.m_volumeType != m_volumeType)
            {
                switch (m_volumeType)
                {
                    case TriggerVolume.VolumeType.Box:
                        {
                            BoxCollider collider = Array.Find<BoxCollider>(GetComponents<BoxCollider>(), (c) => { return c.isTrigger; });
                            if (collider == null)
                            {
                                collider = gameObject.AddComponent<BoxCollider>();
                                collider.isTrigger = true;
                            }
                            DeleteTriggerCollider();
                            m_triggerVolume = new TriggerBox(collider);
                        }
                        break;
                    case TriggerVolume.VolumeType.Sphere:
                        {
                            SphereCollider collider = Array.Find<SphereCollider>(GetComponents<SphereCollider>(), (c) => { return c.isTrigger; });
                            if (collider == null)
                            {
                                collider = gameObject.AddComponent<SphereCollider>();
                                collider.isTrigger = true;
                            }
                            DeleteTriggerCollider();
                            m_triggerVolume = new TriggerSphere(collider);
                        }
                        break;
                    default:
                        DeleteTriggerCollider();
                        break;
                }
            }
        }

        private void OnDrawGizmos()
        {
            if (!m_debugDraw)
            {
                return;
            }

            if (m_triggerVolume != null)
            {
                m_triggerVolume.DrawGizmos(this.transform);
            }
        }
        /// <summary>
        /// Frame numbers of the last enter and exit that passed the condition check; each direction
        /// fires at most once per frame when several colliders touch at once.
        /// </summary>
        protected int m_lastTriggerInFrame = -1;
        protected int m_lastTriggerOutFrame = -1;

        private void OnTriggerEnter(UnityEngine.Collider collider)
        {
            if (m_lastTriggerInFrame == UnityEngine.Time.frameCount)
            {
                return;
            }
            // A failed condition disables the collider and sets m_isPanelTarget so Update can
            // re-enable it. The frame stamp is not set, so another enter in the same frame is
            // checked again.
            if ((triggerCondition != null && !triggerCondition(this)) || (triggerCondition == null && !IsInOwnerScene()))
            {
                this.m_isPanelTarget = true;
                this.m_triggerVolume.GetCollider().enabled = false;
                return;
            }
            m_lastTriggerInFrame = UnityEngine.Time.frameCount;

            // Negative totals also mean no limit. Otherwise both enter and exit stop firing once
            // the exit count reaches the total: with a total of 2, after two exits any further
            // enters and exits are ignored until Reset.
            if (m_totalTriggerCount <= 0 || m_currentTriggerCount < m_totalTriggerCount)			// 判定外部事件触发次数
            {
                if (base.m_scene != null && m_scene.GetLocalPlayer() != null)        // 触发
                {
                    // Only the local player's collider fires the trigger. A different collider
                    // that enters first still takes this frame's stamp.
                    if (base.m_scene.entityContainer.localPlayer.ColliderCompare(collider))	// 过滤其它模型的进入
                    {
                        this.DoTriggerIn();
                    }
                }
            }
        }

        private void OnTriggerExit(UnityEngine.Collider collider)
        {
            // Unlike enter, a failed condition on exit just returns and leaves the collider
            // enabled.
            if (m_lastTriggerOutFrame == UnityEngine.Time.frameCount || (triggerCondition != null && !triggerCondition(this)) || (triggerCondition == null && !IsInOwnerScene()))
            {
                return;
            }
            m_lastTriggerOutFrame = UnityEngine.Time.frameCount;

            if (m_totalTriggerCount <= 0 || m_currentTriggerCount < m_totalTriggerCount)			// 判定外部事件触发次数
            {
                if (base.m_scene != null && m_scene.GetLocalPlayer() != null)        // 触发
                {
                    if (base.m_scene.entityContainer.localPlayer.ColliderCompare(collider))	// 过滤其它模型的进入
                    {
                        this.DoTriggerOut();
                    }
                }
            }
        }

        /// <summary>
        /// Posts the in message only and does not change the trigger count; with m_inMsgId UnDefine
        /// nothing happens.
        /// </summary>
        public virtual void DoTriggerIn()
        {
            if (m_inMsgId != MessageId.UnDefine)
            {
                LogFile.Instance.Log("Trigger in[{0}] Message: {1}, count = {2}/{3}"
                    , this.gameObject.name
                    , m_inMessageId
                    , m_currentTriggerCount
                    , m_totalTriggerCount);

                switch (m_inMsgId)
                {
                    default:
                        {
                            Messenger msger = m_scene.msger;
                            if (msger != null)
                            {
                                // Posted with m_inDelayTime. On the returned message, toId is set
                                // to 0 and fromId to m_id when positive, otherwise 0, before the
                                // parsed parameters are attached. A null messenger or null message
                                // skips sending.
                                Message msg = msger.PostMessage(m_inMsgId, m_inDelayTime);
                                if (msg != null)
                                {
                                    msg.toId = 0;
                                    msg.fromId = (uint)(m_id > 0 ? m_id : 0);
                                    Message.SendParams(msg, this.m_inMsgParams);
                                }
                            }
                        }
                        break;
                }
            }
        }

        public virtual void DoTriggerOut()
        {
            // The count rises on every exit that reaches here, even when no out message is
            // configured, so the limit counts exits rather than sent messages.
            m_currentTriggerCount++;

            if (m_outMsgId != MessageId.UnDefine)
            {
                LogFile.Instance.Log("Trigger out[{0}] Message: {1}, count = {2}/{3}"
                    , this.gameObject.name
                    , m_outMessageId
                    , m_currentTriggerCount
                    , m_totalTriggerCount);

                switch (m_outMsgId)
                {
                    default:
                        {
                            Messenger msger = m_scene.msger;
                            if (msger != null)
                            {
                                Message msg = msger.PostMessage(m_outMsgId, m_outDelayTime);
                                if (msg != null)
                                {
                                    msg.toId = 0;
                                    msg.fromId = (uint)(m_id > 0 ? m_id : 0);
                                    Message.SendParams(msg, m_outMsgParams);
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// True only when the volume exists, has the same type as m_volumeType, and wraps a
        /// collider of the matching class; None and other values give false.
        /// </summary>
        private bool CheckCollider()
        {
            switch (m_volumeType)
            {
                case TriggerVolume.VolumeType.Box:
                    if (m_triggerVolume == null || m_triggerVolume.volumeType != m_volumeType)
                    {
                        return false;
                    }
                    return (m_triggerVolume.GetCollider() as BoxCollider) != null;
                case TriggerVolume.VolumeType.Sphere:
                    if (m_triggerVolume == null || m_triggerVolume.volumeType != m_volumeType)
                    {
                        return false;
                    }
                    return (m_triggerVolume.GetCollider() as SphereCollider) != null;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 重置触发前数据
        /// </summary>
        public void Reset()
        {
            // Clears only the exit count, so a trigger that reached m_totalTriggerCount can fire
            // again.
            m_currentTriggerCount = 0;
        }

        public override void Serialize(System.IO.BinaryWriter w)
        {
            // Start makes sure the layer and a volume exist before the check below. A type that
            // still fails CheckCollider is saved as None, with no shape data.
            Start();

            base.Serialize(w);

            if (!this.CheckCollider())
            {
                m_volumeType = TriggerVolume.VolumeType.None;
            }

            // Layout after the base fields: Int32 volume type, four 32-character strings, the in
            // and out delays, the total count, the two argument lists, then either the box center
            // and size or the sphere center and radius.
            BinSerializer.Write_Int32(w, (int)m_volumeType);

            BinSerializer.Write_StringFixSize(w, this.m_inMessageId, 32);
            BinSerializer.Write_StringFixSize(w, this.m_inArgFormat, 32);
            BinSerializer.Write_StringFixSize(w, this.m_outMessageId, 32);
            BinSerializer.Write_StringFixSize(w, this.m_outArgFormat, 32);
            BinSerializer.Write_Single(w, m_inDelayTime);
            BinSerializer.Write_Single(w, m_outDelayTime);
            BinSerializer.Write_Int32(w, this.m_totalTriggerCount);
            BinSerializer.WriteList_String(w, m_inArgs);
            BinSerializer.WriteList_String(w, m_outArgs);
            switch (m_volumeType)
            {
                case TriggerVolume.VolumeType.Box:
                    if (m_triggerVolume != null)
                    {
                        BoxCollider collider = m_triggerVolume.GetCollider() as BoxCollider;
                        BinSerializer.Write_Vector3(w, collider.center);
                        BinSerializer.Write_Vector3(w, collider.size);
                    }
                    break;
                case TriggerVolume.VolumeType.Sphere:
                    if (m_triggerVolume != null)
                    {
                        SphereCollider collider = m_triggerVolume.GetCollider() as SphereCollider;
                        BinSerializer.Write_Vector3(w, collider.center);
                        BinSerializer.Write_Single(w, collider.radius);
                    }
                    break;
            }
        }

        public override void Deserialize(System.IO.BinaryReader r)
        {
            base.Deserialize(r);

            // Reads in the order Serialize writes. Each Box or Sphere load adds a new trigger
            // collider rather than reusing one already on the object. None reads no shape data and
            // leaves m_triggerVolume as it was.
            m_volumeType = (TriggerVolume.VolumeType)BinSerializer.Read_Int32(r);

            this.m_inMessageId = BinSerializer.Read_StringFixSize(r, 32);
            this.m_inArgFormat = BinSerializer.Read_StringFixSize(r, 32);
            this.m_outMessageId = BinSerializer.Read_StringFixSize(r, 32);
            this.m_outArgFormat = BinSerializer.Read_StringFixSize(r, 32);
            m_inDelayTime = BinSerializer.Read_Single(r);
            m_outDelayTime = BinSerializer.Read_Single(r);
            this.m_totalTriggerCount = BinSerializer.Read_Int32(r);
            m_inArgs = BinSerializer.ReadList_String(r);
            m_outArgs = BinSerializer.ReadList_String(r);
            switch (m_volumeType)
            {
                case TriggerVolume.VolumeType.Box:
                    BoxCollider boxcollider = gameObject.AddComponent<BoxCollider>();
                    boxcollider.isTrigger = true;
                    m_triggerVolume = new TriggerBox(boxcollider);
                    boxcollider.center = BinSerializer.Read_Vector3(r);
                    boxcollider.size = BinSerializer.Read_Vector3(r);
                    break;
                case TriggerVolume.VolumeType.Sphere:
                    SphereCollider sphereCollider = gameObject.AddComponent<SphereCollider>();
                    sphereCollider.isTrigger = true;
                    m_triggerVolume = new TriggerSphere(sphereCollider);
                    sphereCollider.center = BinSerializer.Read_Vector3(r);
                    sphereCollider.radius = BinSerializer.Read_Single(r);
                    break;
            }
        }
        #region for triggerState
        /// <summary>
        /// Parses into a throwaway parameter set only to learn the id. An empty id or a parse error
        /// returns UnDefine, and the error is logged.
        /// </summary>
        public static MessageId GetTriggerMessageId(string messageId, List<string> args)
        {
            MessageId result = MessageId.UnDefine;
            if (!string.IsNullOrEmpty(messageId))
            {
                try
                {
                    string input = string.Empty;

                    if (args != null && args.Count > 0)
                    {
                        var builder = Common.StringUtils.newStringBuilder;
                        builder.Append(args[0]);

                        for (int i = 1; i < args.Count; i++)
                        {
                            builder.Append(',');
                            builder.Append(args[i]);
                        }

                        input = builder.ToString();
                    }
                    Message.Params msgParams = new Message.Params();
                    result = Message.Parse(ref msgParams, messageId, input);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }

            return result;
        }

        public T GetInMsgParams<T>(int index)
        {
            // Returns default(T) when the index is past the parsed parameters; a stored value of
            // another type makes the cast throw InvalidCastException.
            if (m_inMsgParams != null && m_inMsgParams.Count > index)
            {
                return (T)this.m_inMsgParams[index].Value;
            }
            else
            {
                return default(T);
            }
        }

        public T GetOutMsgParams<T>(int index)
        {
            // Same rule as GetInMsgParams, applied to the out message parameters.
            if (this.m_outMsgParams != null && this.m_outMsgParams.Count > index)
            {
                return (T)this.m_outMsgParams[index].Value;
            }
            else
            {
                return default(T);
            }
        }
        #endregion

    }
}
