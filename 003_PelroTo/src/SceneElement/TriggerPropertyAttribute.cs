/*
 * Declares inspector property attributes for trigger settings. Two carry an index and two carry an
 * in-or-out flag, and each only stores that value. Trigger tags its in and out message id and
 * argument format strings with the flagged pair.
 */
using UnityEngine;

namespace SceneElement
{
    // 检视器按指定格式过滤消息编号
    public class TriggerBehaviorMessageIdAttribute : PropertyAttribute
    {
        public int index = 0;

        public TriggerBehaviorMessageIdAttribute(int _index)
        {
            this.index = _index;
        }
    }

    // 检视器按指定格式过滤消息参数格式
    public class TriggerBehaviorMessageFromatAttribute : PropertyAttribute
    {
        public int index = 0;

        public TriggerBehaviorMessageFromatAttribute(int _index)
        {
            this.index = _index;
        }
    }

    public class TriggerMessageIdAttribute : PropertyAttribute
    {
        public bool triggerIn = true;

        public TriggerMessageIdAttribute(bool _triggerIn = true)
        {
            this.triggerIn = _triggerIn;
        }
    }

    public class TriggerMessageFormatAttribute : PropertyAttribute
    {
        public bool triggerIn = true;

        public TriggerMessageFormatAttribute(bool _triggerIn = true)
        {
            this.triggerIn = _triggerIn;
        }
    }
}
