/*
 * Sets up the updater's UI and keeps the device awake while updating. On Start it finds or builds
 * the update UI root and the update form under it, stores the root in the static UIRootTrans, and
 * only then initialises network state. Prefabs come from DefaultResources and are renamed when
 * instantiated, so later lookups by name find them. On quit it aborts the running update flows,
 * but only when ChanelDifine.isQuitGame is set.
 */
using UnityEngine;
using Selrifen.Update.Manager;
using Selrifen.Update.Flow;
using Selrifen.Update.Singleton;
using CalraBex;
using Launcher;

namespace Selrifen.Update
{
    /// <summary>
    /// 更新管理器
    /// 负责检测，本地化更新，强制更新，热更新等
    /// </summary>
    public class UpdateCenter : MonoBehaviour
    {
        //外部需要设置的值
        //必须手动设置
        public static Transform UIRootTrans; //UIRoot Transform
        public const string MyUIRootPath = "Launcher/AppUpdater/UIRoot/UIRoot"; //UIRoot预设
        public const string MyMsgBoxUIPath = "Launcher/AppUpdater/UIRoot/UIMsgBoxForm"; //msgbox界面
        public const string MyUpdateFormUIPath = "Launcher/AppUpdater/UIRoot/UIUpdateForm"; //更新界面
        public const string MyUpdateNoticeUIPath = "Launcher/AppUpdater/UIRoot/UIUpdateNoticeForm"; //更新公告界面


        public const string GameUIRootName = "UIRoot"; //游戏UIRoot的名称

        #region mono
        /// <summary>
        /// 资源下载专用Mono,只需要保活即可
        /// </summary>
        private void Awake()
        {
            // Keeps the screen from dimming or sleeping while downloads run.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        /// <summary>
        /// 启动更新流程:先load 各种必要资源，再开始正式的下载流程
        /// </summary>
        private void Start()
        {
            // UIRootTrans is assigned inside LoadUpdateForm, so it is already set when
            // NetWorkState.InitNetWork runs.
            LoadUpdateForm();

            NetWorkState.InitNetWork();
        }

        private void Update()
        { }


        void OnApplicationQuit()
        {
            //不要在悬停时结束流程
            if (ChanelDifine.isQuitGame == false)
            {
                return;
            }
            //结束所有流程，可能会延时，但还是有可能被杀死
            UpdateManager.Instance.AbortFlows();
        }

        #endregion

        /// <summary>
        /// 加载更新界面
        /// </summary>
        private void LoadUpdateForm()
        {
            //加载游戏的UIRoot面板
            string gameUIRoot = "[UIRootForUpdate]";
            string updateName = "UIUpdateForm";

            // Reuses a root already in the scene under this exact name; otherwise a new one is
            // instantiated with that name, so a second call finds it.
            GameObject gameUIRootGo = GameObject.Find(gameUIRoot);
            if (gameUIRootGo == null)
            {
                gameUIRootGo = LoadPrefabFromResources(MyUIRootPath, gameUIRoot);
            }
            UIRootTrans = gameUIRootGo.transform;
            GameObject updateFormPrefab = null;
            Transform updateFormTransform = gameUIRootGo.transform.Find(updateName);
            if (updateFormTransform == null)
            {
                updateFormPrefab = LoadPrefabFromResources(MyUpdateFormUIPath, updateName);
            }
            else
            {
                updateFormPrefab = updateFormTransform.gameObject;
            }
            // Parenting also resets local position, rotation and scale, so a form that already
            // existed is placed at the root's origin again.
            AddChild(gameUIRootGo, updateFormPrefab);
            // The string lookup checks for a component type named UIUpdateForm, and one is added
            // only if missing, so repeated calls do not stack components.
            if (updateFormPrefab.GetComponent(updateName) == null)
            {
                updateFormPrefab.AddComponent<UIUpdateForm>();
            }


        }


        /// <summary>
        /// Instantiates the prefab at path and names the copy goName, or logs an error and returns
        /// null when the prefab cannot be loaded.
        /// </summary>
        public static GameObject LoadPrefabFromResources(string path, string goName)
        {
            GameObject originalPrehab = null;
            if (originalPrehab == null)
            {
                originalPrehab = MonoSingleton<DefaultResources>.sharedInstance.Load(path, typeof(GameObject)) as GameObject;
            }
            if (originalPrehab == null)
            {
                Debug.LogError("UIUpdateNoticeForm: 没有找到 " + path);
                return null;
            }
            GameObject go = GameObject.Instantiate(originalPrehab) as GameObject;
            go.name = goName;

            return go;
        }

        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        public static void AddChild(GameObject parent, GameObject child)
        {
            // Setting parent keeps the current world transform, so the local values are then reset
            // to put the child at the parent's origin with no rotation and unit scale.
            child.transform.parent = parent.transform;
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = Quaternion.identity;
            child.transform.localScale = Vector3.one;
        }


    }
}
