/*
 * Decides whether voice should be sent, driven by a single key.
 */
using UnityEngine;
using MoPhoGames.USpeak.Interface;
using MoPhoGames.USpeak.Core.Threading;

[AddComponentMenu("USpeak/Default Talk Controller")]
public class DefaultTalkController : MonoBehaviour, IUSpeakTalkController {
        [HideInInspector]
        [SerializeField]
        public KeyCode TriggerKey;//开始和关闭语音聊天

        [HideInInspector]
        [SerializeField]
        public int ToggleMode = 0;//按键模式：按键、切换


        private bool val = false;


        public void OnInspectorGUI() {
           
        }


        /// <summary>
        /// 用于处理语音聊天开关逻辑
        /// </summary>
        public bool ShouldSend()
        {
            // Mode 0 sends only while TriggerKey is held; any other mode flips val on each press
            // and keeps sending until the next press.
            if(ToggleMode == 0)
            {
                val = Input.GetKey(TriggerKey);
            }
            else
                if (Input.GetKeyDown(TriggerKey))
                    val = !val;

            return val;
        }
    }
