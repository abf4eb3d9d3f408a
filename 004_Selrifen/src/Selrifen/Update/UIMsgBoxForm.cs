using System;
using UnityEngine;

namespace Selrifen.Update
{
    /// <summary>
    /// The update's message box: a text, an OK button and an optional cancel button (shown only
    /// when it has a text). One box is built from the prefab at UpdateCenter.MyMsgBoxUIPath under
    /// the update's UIRoot and reused; a button closes the box, then runs its action.
    /// </summary>
    public class UIMsgBoxForm : MonoBehaviour
    {
        public enum GodActionMode
        {
            None,
            /// <summary>
            /// A failed update enters the game instead of showing the box.
            /// </summary>
            AlreadyEnable,
        }

        public static GodActionMode GodAction = GodActionMode.None;

        static UIMsgBoxForm s_instance;

        UILabel m_msgLabel;
        GameObject m_okBtn;
        UILabel m_okLabel;
        GameObject m_cancelBtn;
        UILabel m_cancelLabel;
        Action m_onOk;
        Action m_onCancel;

        public static UIMsgBoxForm Open(string msg, string ok, string cancel, Action onOk, Action onCancel)
        {
            if (s_instance == null)
            {
                GameObject go = UpdateCenter.LoadPrefabFromResources(UpdateCenter.MyMsgBoxUIPath, "UIMsgBoxForm");
                if (go == null) return null;
                Transform root = UpdateCenter.UIRootTrans;
                if (root == null)
                {
                    GameObject rootGo = GameObject.Find("[UIRootForUpdate]");
                    root = rootGo != null ? rootGo.transform : null;
                }
                if (root != null) UpdateCenter.AddChild(root.gameObject, go);
                s_instance = go.GetComponent<UIMsgBoxForm>();
                if (s_instance == null) s_instance = go.AddComponent<UIMsgBoxForm>();
                s_instance.FindAll();
            }
            s_instance.Show(msg, ok, cancel, onOk, onCancel);
            return s_instance;
        }

        void FindAll()
        {
            m_msgLabel = transform.Find("MsgLabel").GetComponent<UILabel>();
            m_okBtn = transform.Find("OkBtn").gameObject;
            m_okLabel = transform.Find("OkBtn/Label").GetComponent<UILabel>();
            m_cancelBtn = transform.Find("CancelBtn").gameObject;
            m_cancelLabel = transform.Find("CancelBtn/Label").GetComponent<UILabel>();
            UIEventListener.Get(m_okBtn).onClick = (GameObject btn) => Close(m_onOk);
            UIEventListener.Get(m_cancelBtn).onClick = (GameObject btn) => Close(m_onCancel);
        }

        void Show(string msg, string ok, string cancel, Action onOk, Action onCancel)
        {
            m_onOk = onOk;
            m_onCancel = onCancel;
            m_msgLabel.text = msg ?? "";
            m_okLabel.text = ok ?? "";
            m_cancelLabel.text = cancel ?? "";
            m_cancelBtn.SetActive(!string.IsNullOrEmpty(cancel));
            gameObject.SetActive(true);
        }

        void Close(Action action)
        {
            gameObject.SetActive(false);
            if (action != null) action();
        }
    }
}
