/*
 * Manages one loaded scene: its root transform, entity container, navigator, messenger and camera,
 * plus caches of scene-object roots, path grid data and map bodies. Each cache is reached through
 * an integer map id that maps to a string key. Load fills the caches through the overridable
 * LoadSceneDataCache hook, then builds the navigator, attaches scene objects, initializes the
 * entity container and calls OnCreate, in that order. Reload keeps the same level and swaps only
 * names and remote entities. Unload sends ExitScene to entities, destroys what Load and the
 * constructor built, and resets identity fields. Each frame, Update ticks the messenger, which
 * routes messages to OnSceneMessage, and then the entity container.
 */
using System;
using System.Collections.Generic;
using IxriNix.Base;
using Common.BitMsger;
using UnityEngine;
using Common;
using SceneElement;

namespace PelroTo
{

    public class BaseScene
    {
        /// <summary>
        /// Child names looked up under scene roots; of these, the code here uses the WayPoint,
        /// PatrolPoint, DynamicBlocker, SceneObjects and SceneCameraRoot names.
        /// </summary>
        public const string CameraBounderRootName = "[CameraBounder]";
        public const string SpawnPointRootName = "[SpawnPoint]";
        public const string MonsterStubRootName = "[MonsterStub]";
        public const string WayPointRootName = "[WayPoint]";
        public const string PatrolPointRootName = "[PatrolPoint]";
        public const string DynamicBlockerRootName = "[DynamicBlocker]";
        public const string CollectionRootName = "[Collection]";
        public const string CameraRootName = "[SceneCameraRoot]";
        public const string CameraName = "[SceneCamera]";
        public const string SceneObjectsName = "[SceneObjects]";
        public const string TriggerRootName = "[Trigger]";
        public const string DecorationRootName = "[Decoration]";
        public const string NpcStubRootName = "[NpcStub]";

        /// <summary>
        /// Set by LoadSceneCamera or the camera setter; DisableLocalLayer edits its culling mask.
        /// </summary>
        private Camera m_sceneCamera = null;
        /// <summary>
        /// Ticked in Update; HandleSceneMessage is registered on it in Load and unregistered in
        /// Unload.
        /// </summary>
        protected Messenger m_msger = new Messenger(0);
        protected Transform m_root = null;
        protected Transform m_sceneObjectsRoot = null;
        protected WayPointPlanData m_wayPointRoot = null;
        protected PatrolPathData m_patrolPathRoot = null;
        protected Transform m_dynamicBlockerRoot = null;
        protected Transform m_cameraRoot = null;
        private EntityContainer m_entityContainer = null;
        private SceneGfxController m_gfxController = null;
        private Navigator m_navigator = null;
        /// <summary>
        /// Nesting counter: the local player layer is hidden while this is above zero, and it is
        /// clamped so it never goes negative.
        /// </summary>
        private int m_disableLocalLayer = 0;

        private int m_id = -1;
        private string m_name = string.Empty;
        private string m_levelName = string.Empty;
        private string m_pathFileName = string.Empty;
        private string m_mapInfoFileName = string.Empty;

        /// <summary>
        /// Each id maps to one string key, and data is cached per key, so several ids can share one
        /// cached entry. For example, AddGridData(5, "lv1", d) followed by AddGridData(6, "lv1",
        /// null) makes GetSceneGirdData(6) return d.
        /// </summary>
        private Dictionary<int, string> m_id2ObjKey = new Dictionary<int, string>();
        private Dictionary<int, string> m_id2GridKey = new Dictionary<int, string>();
        private Dictionary<int, string> m_id2MapBodyKey = new Dictionary<int, string>();

        private Dictionary<string, SceneGameObject> m_objCache = new Dictionary<string, SceneGameObject>();
        private Dictionary<string, PathGridData> m_gridCache = new Dictionary<string, PathGridData>();
        private Dictionary<string, MapInfoData.MapBody> m_mapBodyCache = new Dictionary<string, MapInfoData.MapBody>();

        //--------------------

        public BaseScene()
        {
            //create scene objects root
            var root = new GameObject("[SceneRoot]");
            // The whole scene hangs under Root.root; Unload destroys this object, and only this
            // constructor creates it.
            m_root = root.transform;
            m_root.parent = Root.root;

            //create entity container objects
            m_entityContainer = new EntityContainer(this);
        }
        /// <summary>
        /// The disable flag defaults to false, which decrements the counter. Disable(true) twice
        /// gives 2; one Disable(false) gives 1, so the layer is still hidden and the method returns
        /// true. The camera mask and shadow renderer change only when the count crosses between 0
        /// and 1, so nested callers do not undo each other.
        /// </summary>
        public bool DisableLocalLayer(bool disable = false)
        {
            var oldDisabled = m_disableLocalLayer > 0;
            m_disableLocalLayer += disable ? 1 : -1;
            // Extra enables at zero are absorbed here instead of letting the count go negative.
            if (m_disableLocalLayer < 0)
            {
                m_disableLocalLayer = 0;
            }

            var newDisabled = m_disableLocalLayer > 0;
            if (oldDisabled != newDisabled)
            {
                int playerMask = LayerUtils.LayerToMask(LayerUtils.LocalPlayer);
                var cam = this.camera;
                if (cam != null)
                {
                    if (newDisabled)
                        cam.cullingMask &= ~playerMask;
                    else
                        cam.cullingMask |= playerMask;
                }
                // The shadow renderer receives the same new state so shadows match the camera
                // culling.
                var sdRender = ShadowRenderer.sharedInstance;
                if (sdRender != null)
                {
                    sdRender.DisableLocalLayer(newDisabled, false);
                }
            }
            return newDisabled;
        }
        public void EnableSceneObjects(bool enable = true)
        {
            if (m_sceneObjectsRoot != null)
            {
                m_sceneObjectsRoot.gameObject.SetActive(enable);
            }
        }
        /// <summary>
        /// Queued messages are delivered before entities update in the same frame.
        /// </summary>
        public virtual void Update(float deltaTime)
        {
            m_msger.Tick(deltaTime);
            m_entityContainer.Update(deltaTime);
        }

        /// <summary>
        /// A nonzero toId routes the message to that entity. The method returns false, and logs,
        /// both when the entity is missing and when it does not handle the message. A toId of 0 is
        /// a scene-level message, and every scene-level msgId, known or not, returns true.
        /// </summary>
        protected virtual bool OnSceneMessage(Message msg)
        {

            if (msg.toId != 0)
            {
                Entity entity = entityContainer.Find(msg.toId);
                if (entity != null)
                {
                    var handled = entity.HandleGameMessage(msg);
                    if (handled)
                    {
                        return true;
                    }

                }

                LogFile.Instance.Log("Message: {0} not handle, target[{1}] not found!", msg.msgId.ToString(), msg.toId);
                return false;
            }

            switch (msg.msgId)
            {
                case MessageId.DeleteObject:
                    {
                        // The DeleteObject payload carries the entity id as a UInt64, read from
                        // the message body.
                        UInt64 id = msg.Read<UInt64>();
                        Entity entity = entityContainer.Find(id);
                        if (entity != null)
                        {
                            // Running effects are stopped before the entity leaves the container.
                            if (entity.skin != null && entity.skin.vfxPlayer != null)
                            {
                                entity.skin.vfxPlayer.StopAll();
                            }

                            entityContainer.Remove(id);
                        }
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Adapter registered with the messenger; it narrows BaseMessage to Message before routing.
        /// </summary>
        bool HandleSceneMessage(BaseMessage msg)
        {
            return OnSceneMessage(msg as Message);
        }

        /// <summary>
        /// Stops and clears queued action commands and forces the walk state before moving the
        /// transform, so earlier commands do not carry on after the jump. The camera is then
        /// retargeted to the player. Returns false when there is no local player.
        /// </summary>
        public bool SetLocalPlayerPosition(Vector3 position)
        {
            Entity player = m_entityContainer.localPlayer;
            if (player != null)
            {
                player.actionCmdController.StopAction();
                player.actionCmdController.Clear();
                player.fsm.TransTo(StateType.ST_WALK);
                player.transform.position = position;
                SetCameraTarget(player);
                return true;
            }
            return false;
        }

        public bool SetLocalPlayerPosition(Vector2 xz)
        {
            // The vector's y is used as world z; if the terrain raycast misses, the height is 0.
            Vector3 position = GetTerrainPosition(xz.x, xz.y);
            return SetLocalPlayerPosition(position);
        }

        public bool SetLocalPlayerPosition(float x, float z)
        {
            Vector3 position = GetTerrainPosition(x, z);
            return SetLocalPlayerPosition(position);
        }

        public ActionCmdController GetLocalPlayerController()
        {
            if (m_entityContainer.localPlayer == null)
            {
                return null;
            }

            return m_entityContainer.localPlayer.actionCmdController;
        }

        public Entity GetLocalPlayer()
        {
            // The container is null after Unload, so this returns null then.
            if (m_entityContainer != null)
                return m_entityContainer.localPlayer;

            return null;
        }

        public Entity FindEntity(UInt64 code)
        {
            Entity entity = null;
            if (m_entityContainer != null)
            {
                entity = m_entityContainer.Find(code);
            }
            return entity;
        }
        public void FindAll(List<Entity> ret, Func<Entity, bool> predicate)
        {
            m_entityContainer.FindAll(ret, predicate);
        }

        //--------------------

        static BaseScene()
        {
            // Runs once, before BaseScene is first used, to warm the shared path pool and
            // action-command pools.
            PreloadObjectPools();
        }

        public static void PreloadObjectPools()
        {
            Path2dPool pathPool = Path2dPool.sharedInstance;
            // The returned size is discarded.
            pathPool.GetTotalSize();

            ActionCmdController.PreloadPools();
        }

        /// <summary>
        /// Called at the end of Load; its result is ignored there.
        /// </summary>
        protected virtual bool OnCreate()
        {
            return true;
        }

        /// <summary>
        /// Its result becomes the return value of Reload.
        /// </summary>
        protected virtual bool OnReCreate()
        {
            return true;
        }

        /// <summary>
        /// Called first in Unload, while caches, entities and the navigator are still intact.
        /// </summary>
        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Called by Load before any cache lookup, so an override is expected to fill the caches
        /// with AddGridData, AddMapBody and AddSceneObject. With this empty base, Load finds no
        /// grid data or scene objects.
        /// </summary>
        protected virtual void LoadSceneDataCache(int id)
        {
        }


        /// <summary>
        /// The first key registered for an id wins; a later, different key only logs an error. Data
        /// is stored only if it is non-null and its key is not yet cached, so an existing entry is
        /// never replaced.
        /// </summary>
        public void AddGridData(int id, String key, PathGridData data)
        {
            String oldKey = "";
            if (!m_id2GridKey.TryGetValue(id, out oldKey))
            {
                m_id2GridKey.Add(id, key);
            }
            else if (key != oldKey)
            {
                LogFile.Instance.LogError("AddSceneData PathGridData conflict {0}: {1} => {2}", id, oldKey, key);
            }

            if (data != null && !m_gridCache.ContainsKey(key))
            {
                m_gridCache.Add(key, data);
            }
        }

        /// <summary>
        /// Same first-wins id mapping and no-replace caching as AddGridData.
        /// </summary>
        public void AddMapBody(int id, string key, MapInfoData.MapBody body)
        {
            string oldKey = "";
            if (!m_id2MapBodyKey.TryGetValue(id, out oldKey))
            {
                m_id2MapBodyKey.Add(id, key);
            }
            else if (key != oldKey)
            {
                LogFile.Instance.LogError("AddSceneData MapInfoData.MapBody  conflict {0}: {1} => {2}", id, oldKey, key);
            }

            if (body != null && !m_mapBodyCache.ContainsKey(key))
            {
                m_mapBodyCache.Add(key, body);
            }
        }

        /// <summary>
        /// Same first-wins id mapping and no-replace caching as AddGridData.
        /// </summary>
        public void AddSceneObject(int id, string key, SceneGameObject obj)
        {
            String oldKey = String.Empty;
            if (!m_id2ObjKey.TryGetValue(id, out oldKey))
            {
                m_id2ObjKey.Add(id, key);
            }
            else if (key != oldKey)
            {
                LogFile.Instance.LogError("AddSceneData GameObject conflict {0}: {1} => {2}", id, oldKey, key);
            }

            if (obj != null && !m_objCache.ContainsKey(key))
            {
                m_objCache.Add(key, obj);
            }
        }

        /// <summary>
        /// Returns null for an unknown key.
        /// </summary>
        public SceneGameObject GetSceneObject(string key)
        {
            SceneGameObject obj = null;
            if (m_objCache.TryGetValue(key, out obj))
            {
                return obj;
            }

            return null;
        }

        public PathGridData GetSceneGirdData(String key)
        {
            PathGridData ret = null;
            if (m_gridCache.TryGetValue(key, out ret))
            {
                return ret;
            }

            return null;
        }

        public MapInfoData.MapBody GetMapBody(string key)
        {
            MapInfoData.MapBody ret = null;
            if (m_mapBodyCache.TryGetValue(key, out ret))
            {
                return ret;
            }

            return null;
        }

        /// <summary>
        /// Makes the scene-object root for this key the active one, renamed to SceneObjectsName,
        /// with its own name saved in m_sceneObjectName. Every other cached root whose saved name
        /// differs from SceneObjectsName gets its name restored and is deactivated. For example,
        /// calling this with key "A" and then with key "B" activates B and returns A to its old
        /// name and inactive state. An unknown key returns null and deactivates all roots that were
        /// renamed.
        /// </summary>
        public GameObject GetSceneObjects(String key)
        {
            SceneGameObject obj = null;
            GameObject retObj = null;
            if (m_objCache.TryGetValue(key, out obj))
            {
                if (obj.m_sceneObjects != null)
                {
                    // A root that already carries SceneObjectsName keeps its saved name untouched.
                    if (obj.m_sceneObjects.name != SceneObjectsName)
                    {
                        obj.m_sceneObjectName = obj.m_sceneObjects.name;
                        obj.m_sceneObjects.name = SceneObjectsName;
                    }

                    retObj = obj.m_sceneObjects;
                    retObj.SetActive(true);
                }
            } 
            foreach (var item in m_objCache)
            {
                SceneGameObject sceneObj = item.Value;
                if (sceneObj.m_sceneObjects == null)
                    continue;

                if(sceneObj.m_sceneObjects == retObj)
                    continue;

                // A saved name equal to SceneObjectsName marks a root that is not currently
                // renamed.
                if(sceneObj.m_sceneObjectName == SceneObjectsName)
                    continue;

                sceneObj.m_sceneObjects.name = sceneObj.m_sceneObjectName;
                sceneObj.m_sceneObjectName = SceneObjectsName;
                sceneObj.m_sceneObjects.SetActive(false);
            }

            return retObj;
        }

        /// <summary>
        /// Two-step lookup: map id, then key, then cache; returns null when the id was never
        /// registered.
        /// </summary>
        public PathGridData GetSceneGirdData(int mapid)
        {
            String key = "";
            if (m_id2GridKey.TryGetValue(mapid, out key))
            {
                return GetSceneGirdData(key);
            }
            return null;
        }

        public MapInfoData.MapBody GetMapBody(int mapid)
        {
            string key = "";
            if (m_id2MapBodyKey.TryGetValue(mapid, out key))
            {
                return GetMapBody(key);
            }
            return null;
        }

        public GameObject GetSceneObjects(int mapid)
        {
            String key = "";
            if (m_id2ObjKey.TryGetValue(mapid, out key))
            {
                return GetSceneObjects(key);
            }
            return null;
        }


        /// <summary>
        /// Uses Transform.Find with plain names, so only direct children of the scene-object root
        /// are searched. A missing waypoint or patrol child leaves that field as it was.
        /// </summary>
        private void CacheSubRoots()
        {
            if (m_sceneObjectsRoot == null)
                return;

            Transform wayPoints = m_sceneObjectsRoot.Find(WayPointRootName);
            if (wayPoints != null)
            {
                m_wayPointRoot = wayPoints.GetComponent<WayPointPlanData>();
            }

            Transform patrolPoints = m_sceneObjectsRoot.Find(PatrolPointRootName);
            if (patrolPoints != null)
            {
                m_patrolPathRoot = patrolPoints.GetComponent<PatrolPathData>();
            }           

            m_dynamicBlockerRoot = m_sceneObjectsRoot.Find(DynamicBlockerRootName);
        }


        /// <summary>
        /// Accepts only the level already loaded. Reload does not refill caches or rebuild the
        /// navigator; it updates ids, names and file names, then returns OnReCreate. With a
        /// pathSuffix of "b" and level "lv1", the path file name becomes "lv1_b".
        /// </summary>
        public bool Reload(int id, string name, string levelName, Action hackEntitesFunc, string pathSuffix = null, string mapInfoSuffix = null)
        {
            if (m_levelName != levelName)
            {
                LogFile.Instance.LogError("Scene.Reload only for the same level: {0}", levelName);
                return false;
            }

            bool changeSceneObject = (m_name != name); //change from default to curr scene
            m_id = id;
            m_name = name;
            m_levelName = levelName;
            string sceneLevelName = levelName;
            string mapInfoName = levelName;
            if (!string.IsNullOrEmpty(pathSuffix))
            {
                sceneLevelName += "_" + pathSuffix;
            }

            if (!string.IsNullOrEmpty(mapInfoSuffix))
            {
                mapInfoName += "_" + mapInfoSuffix;
            }

            // A supplied callback replaces the default removal of remote entities.
            if (hackEntitesFunc == null)
                m_entityContainer.RemoveAllRemoteObjects();
            else
                hackEntitesFunc();


            m_pathFileName = sceneLevelName;
            m_mapInfoFileName = mapInfoName;
            return OnReCreate();
        }

        /// <summary>
        /// The order matters. Caches are filled first, so the grid and scene-object lookups by id
        /// can succeed. The navigator needs path data before the entity container asks for its 2D
        /// size. Sub-roots are cached only after m_sceneObjectsRoot is set. Load always returns
        /// true.
        /// </summary>
        public bool Load(int id, string name, string levelName, string pathSuffix = null, string mapInfoSuffix = null)
        {
            m_id = id;
            m_name = name;
            m_levelName = levelName;
            m_pathFileName = levelName;
            m_mapInfoFileName = levelName;
            LoadSceneDataCache(m_id);

            var key = string.Format("{0}_{1}", levelName, pathSuffix);
            if (!string.IsNullOrEmpty(pathSuffix))
            {
                m_pathFileName += "_" + pathSuffix;
            }

            if (!string.IsNullOrEmpty(mapInfoSuffix))
            {
                m_mapInfoFileName += "_" + mapInfoSuffix;
            }

            var padata = GetSceneGirdData(id);

            // The pending message pool is emptied before the scene callback is registered.
            m_msger.ClearMsgPool();
            m_msger.RegisterCallback(HandleSceneMessage);
            m_navigator = new Navigator();
            m_navigator.Initialize(this);
            if (padata != null)
            {
                m_navigator.SetPathData(padata);
            }
            else
            {
                // With no cached grid, the navigator loads path data itself from the level name
                // and suffix.
                LogFile.Instance.LogError("navigator data is null, please check!id:{0}, levelName:{1}, pathSuffix:{2}", id, levelName, pathSuffix);
                m_navigator.LoadPathData(levelName, pathSuffix);
            }

            //Load SceneObject
            GameObject sceneObjects = GetSceneObjects(id);
            if (sceneObjects != null)
            {
                m_sceneObjectsRoot = sceneObjects.transform;
                // Reparenting under m_root puts the scene objects under the scene root that Unload
                // destroys.
                m_sceneObjectsRoot.parent = m_root;

                //SceneObject initialize
                SceneObject[] sceneObjectBehaviors = sceneObjects.GetComponentsInChildren<SceneObject>();
                foreach (var it in sceneObjectBehaviors)
                {
                    it.Initlaize(this);
                }
            }

            // Waypoint data is loaded after scene objects are attached.
            m_navigator.LoadWayPointData();
            
            m_entityContainer.Initialize(m_root, m_navigator.Get2DSize());

            CacheSubRoots();

            OnCreate();

            return true;
        }

        /// <summary>
        /// An empty name means nothing is loaded, so repeated calls return early; the end of this
        /// method clears the name.
        /// </summary>
        public void Unload()
        {
            if (string.IsNullOrEmpty(m_name))
                return;

            OnDestroy();

            //Handle ExitScene Message
            {
                // One message instance is reused for every entity; toId is rewritten to each
                // entity's key before delivery.
                Message exitSceneMsg = new Message();
                exitSceneMsg.msgId = MessageId.ExitScene;
                entityContainer.ForEach<Message>(exitSceneMsg, (__exitSceneMsg, key, value) =>
                {
                    exitSceneMsg.toId = key;
                    value.HandleGameMessage(__exitSceneMsg);
                });
            }


            //clear
            if (m_objCache.Count > 0)
            {
                foreach (var item in m_objCache)
                {
                    SceneGameObject gameObj = item.Value;
                    if (gameObj.m_sceneObjects != null)
                    {
                        // Detaching removes each root from the hierarchy at once, while Destroy
                        // itself is deferred to the end of the frame.
                        gameObj.m_sceneObjects.transform.parent = null;
                        UnityEngine.Object.Destroy(gameObj.m_sceneObjects);
                    }
                }
            }
            m_id2ObjKey.Clear();
            m_id2GridKey.Clear();
            m_id2MapBodyKey.Clear();
            m_objCache.Clear();
            m_gridCache.Clear();
            m_mapBodyCache.Clear();

            m_msger.UnregisterCallback(HandleSceneMessage);

            m_wayPointRoot = null;
            m_dynamicBlockerRoot = null;

            if (m_entityContainer != null)
            {
                // The container is dropped, and only the constructor creates one.
                m_entityContainer.UninitializeRemote();
                m_entityContainer = null;
            }

            if (m_gfxController != null)
            {
                m_gfxController.Uninitialize();
            }

            if (m_sceneObjectsRoot != null)
            {
                UnityEngine.Object.DestroyImmediate(m_sceneObjectsRoot.gameObject);
                m_sceneObjectsRoot = null;
            }

            if (m_root != null)
            {
                // Destroying the scene root also destroys everything parented under it.
                UnityEngine.Object.DestroyImmediate(m_root.gameObject);
                m_root = null;
            }

            if (m_navigator != null)
            {
                m_navigator.Uninitialize();
                m_navigator = null;
            }
            m_cameraRoot = null;
            m_sceneCamera = null;
            // Resetting the name makes a second Unload return early.
            m_id = -1;
            m_name = string.Empty;
            m_levelName = string.Empty;
            m_pathFileName = string.Empty;
            m_mapInfoFileName = string.Empty;
        }

        public void SetupCameraBounds()
        {
        }

        /// <summary>
        /// Uses the entity's own vertical camera offset; a null target is ignored.
        /// </summary>
        public void SetCameraTarget(Entity target, float smoothTime = 0f)
        {
            if (target != null)
            {
                SetCameraTarget(target.transform, target.cameraOffY, smoothTime);
            }
        }

        /// <summary>
        /// The base has no camera rig and returns false; subclasses provide the behaviour.
        /// </summary>
        public virtual bool SetCameraTarget(Transform target, float cameraOffY = 0f, float smoothTime = 0f)
        {
            return false;
        }

        /// <summary>
        /// Finds the camera root by CameraRootName directly under Root.root.
        /// </summary>
        public static void DestroyStaticObjects()
        {
            Transform camera = Root.root.Find(CameraRootName);
            if (camera != null)
            {
                UnityUtils.DestroyObject(camera.gameObject);
            }
        }
        /// <summary>
        /// Disables the AudioListener on every active camera found in the loaded scenes.
        /// </summary>
        private void CheckCamera()
        {
            UnityEngine.Camera[] cams = GameObject.FindObjectsOfType(typeof(UnityEngine.Camera)) as UnityEngine.Camera[];
            for (int i = 0; i < cams.Length; i++)
            {
                if (cams[i] != null)
                {
                    AudioListener s = cams[i].GetComponent<AudioListener>();
                    if (s != null)
                    {
                        s.enabled = false;
                    }
                }
            }
        }
        /// <summary>
        /// Takes a camera root transform. If [Camera] is missing under it, builds
        /// [Camera]/CameraNode with three Camera children, then makes sure [Camera] has a
        /// CameraController and adds a CameraManager to CameraNode on each call. If no usable
        /// controller camera results, the passed root is destroyed and the previous m_sceneCamera
        /// is returned. Otherwise it stores the controller camera, creates the gfx controller and
        /// configures every child camera.
        /// </summary>
        public UnityEngine.Camera LoadSceneCamera(Transform cameraTrs)
        {
            CheckCamera();

            CameraController cameraController = null;

            Transform camRoot = cameraTrs;
            if (camRoot != null)
            {
                // 1. 查找Camera挂点
                Transform camera = camRoot.Find("[Camera]");
                if (camera == null)
                {
                    // 创建Camera挂点
                    GameObject cameraNode = new GameObject("[Camera]");
                    camera = cameraNode.transform;
                    cameraNode.transform.parent = camRoot;
                    cameraNode.transform.localPosition = Vector3.zero;
                    // 创建3个Camera
                    GameObject cameraFirst = new GameObject("Camera");
                    GameObject camera01 = new GameObject("Camera01");
                    GameObject camera02 = new GameObject("Camera02");
                    GameObject cameraNodePoint = new GameObject("CameraNode");
                    cameraNodePoint.transform.parent = cameraNode.transform;
                    cameraNodePoint.transform.localPosition = Vector3.zero;
                    cameraFirst.AddComponent<Camera>();
                    camera01.AddComponent<Camera>();
                    camera02.AddComponent<Camera>();
                    cameraFirst.transform.parent = cameraNodePoint.transform;
                    cameraFirst.transform.localPosition = Vector3.zero;
                    camera01.transform.parent = cameraNodePoint.transform;
                    camera01.transform.localPosition = Vector3.zero;
                    camera02.transform.parent = cameraNodePoint.transform;
                    camera02.transform.localPosition = Vector3.zero;

                    // This finds the [Camera] node just created above and gives it the controller.
                    Transform c = camRoot.Find("[Camera]");
                    c.gameObject.AddComponent<CameraController>();
                }
                camera.gameObject.SetActive(true);

                // 添加Camera脚本
                cameraController = camRoot.Find("[Camera]").GetComponent<CameraController>();
                // Covers a pre-existing [Camera] node that had no controller.
                if (cameraController == null)
                {
                    cameraController = camRoot.Find("[Camera]").gameObject.AddComponent<CameraController>();
                }
                
                cameraController.CameraManagerInstance = camRoot.Find("[Camera]/CameraNode").gameObject.AddComponent<CameraManager>();
                
            }

            if (cameraController == null || cameraController.newCamera == null)//测试环境下mainCamera可能为空
            {
                if (camRoot != null)
                {
                    // The passed root is detached and destroyed, so the caller's transform is gone
                    // after this branch.
                    camRoot.parent = null;
                    GameObject.Destroy(camRoot.gameObject);
                    camRoot = null;
                }
                cameraController = null;
            }
            if (camRoot != null)
            {
                // The stored camera root is the [Camera] node, not the transform passed in.
                m_cameraRoot = cameraController.transform;
                m_sceneCamera = cameraController.newCamera;
                SetupCameraBounds();

                m_gfxController = new SceneGfxController();
                m_gfxController.Initialize(this);
                if (m_sceneCamera != null)
                {
                    m_sceneCamera.enabled = true;
                }

                //处理水面裁剪相机
                Transform waterRoot = camRoot.Find("SceneRoot_Static/[water]");
                var cameraCom = m_cameraRoot.GetComponentsInChildren<UnityEngine.Camera>();
                for (int i = 0; i < cameraCom.Length; i++)
                {
                    // Cameras get a depth texture only when the water node exists and has
                    // children; every camera gets Skybox clearing.
                    if (waterRoot != null && waterRoot.childCount > 0)
                        cameraCom[i].depthTextureMode |= DepthTextureMode.Depth;
                    cameraCom[i].clearFlags = UnityEngine.CameraClearFlags.Skybox;
                }
            }
            return m_sceneCamera;
        }

        public int id
        {
            get { return m_id; }
        }

        /// <summary>
        /// True while the DisableLocalLayer count is above zero.
        /// </summary>
        public bool localLayerDisabled{
            get{
                return m_disableLocalLayer > 0;
            }
        }

        public string name
        {
            get { return m_name; }
        }

        public Transform sceneObjectsRoot
        {
            get { return m_sceneObjectsRoot; }
        }

        public Messenger msger
        {
            get { return m_msger; }
        }

        public Camera camera
        {
            get { return m_sceneCamera; }
            // Replaces the camera reference only; culling state set earlier by DisableLocalLayer
            // is not reapplied.
            set
            {
                if (value != m_sceneCamera)
                {
                    m_sceneCamera = value;
                }
            }
        }

     

        /// <summary>
        /// Null after Unload.
        /// </summary>
        public EntityContainer entityContainer
        {
            get { return m_entityContainer; }
        }

        public SceneGfxController gfxController
        {
            get { return m_gfxController; }
        }
        public Navigator navigator
        {
            get { return m_navigator; }
        }


        /// <summary>
        /// Ignores whether the raycast hit, so a miss yields height 0.
        /// </summary>
        public static Vector3 GetTerrainPosition(float x, float z)
        {
            float height = 0f;
            GetHeightOnTerrain(x, z, out height);
            return new Vector3(x, height, z);
        }

        /// <summary>
        /// Casts down from y = 200 over 1000 units against the terrain and path layers, so only
        /// surfaces between y = 200 and y = -800 are found. A hit at y = 12.5 gives a height of
        /// 12.52 after the small lift. A miss returns false, height 0 and an upward normal.
        /// </summary>
        public static bool GetHeightOnTerrain(float x, float z, out float height, out Vector3 normal)
        {
            Ray ray = new Ray();
            ray.origin = new UnityEngine.Vector3(x, 200, z);
            ray.direction = UnityEngine.Vector3.down;
            RaycastHit hitInfo;
            //use only terrain and path
            LayerMask mask = (LayerMask)LayerUtils.TerrainPath_Mask;
            Physics.Raycast(ray, out hitInfo, 1000, mask);

            if (hitInfo.collider != null)
            {
                height = hitInfo.point.y + 0.02f;
                normal = hitInfo.normal;
                return true;
            }
            height = 0f;
            normal = Vector3.up;
            return false;
        }

        public static bool GetHeightOnTerrain(float x, float z, out float height)
        {
            Vector3 normal;
            return GetHeightOnTerrain(x, z, out height, out normal);
        }

        /// <summary>
        /// Goes through GetSceneObjects, so it also reactivates this scene's root and deactivates
        /// the other cached roots before resetting triggers.
        /// </summary>
        public void ResetTrigger()
        {
            GameObject nativeObj = GetSceneObjects(id);
            if (nativeObj != null)
            {
                Trigger[] triggers = nativeObj.GetComponentsInChildren<Trigger>();
                for (int i = 0; i < triggers.Length; i++)
                {
                    triggers[i].Reset();
                }
            }
        }

        /// <summary>
        /// Closes the DynamicBlocker on each direct child; children without one are skipped.
        /// </summary>
        public void ResetDynamicBlocker()
        {
            if (m_dynamicBlockerRoot != null)
            {
                for (int i = 0; i < m_dynamicBlockerRoot.childCount; ++i)
                {
                    DynamicBlocker blocker = m_dynamicBlockerRoot.GetChild(i).GetComponent<DynamicBlocker>();
                    if (blocker != null)
                    {
                        blocker.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Matches child names by ordinal comparison ignoring case and returns the first match that
        /// has a DynamicBlocker; matching children without one are passed over.
        /// </summary>
        public DynamicBlocker FindDynamicBlockerByName(string name)
        {
            if (m_dynamicBlockerRoot != null)
            {
                for (int i = 0; i < m_dynamicBlockerRoot.childCount; ++i)
                {
                    Transform blocker_trans = m_dynamicBlockerRoot.GetChild(i);
                    if (blocker_trans.name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        DynamicBlocker blocker = blocker_trans.GetComponent<DynamicBlocker>();
                        if (blocker != null)
                        {
                            return blocker;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Linear scan by exact name; returns the first match.
        /// </summary>
        public WayPointNode FindWayPointByName(string name)
        {
            WayPointPlanData waypointPlan = m_wayPointRoot;
            if (waypointPlan != null && waypointPlan.m_pointInfo != null)
            {
                for (int i = 0; i < waypointPlan.m_pointInfo.Length; ++i)
                {
                    if (waypointPlan.m_pointInfo[i].name == name)
                    {
                        return waypointPlan.m_pointInfo[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Matches on each node's stored index field, not its array position.
        /// </summary>
        public WayPointNode FindWayPointById(int id)
        {
            WayPointPlanData waypointPlan = m_wayPointRoot;
            if (waypointPlan != null && waypointPlan.m_pointInfo != null)
            {
                for (int i = 0; i < waypointPlan.m_pointInfo.Length; ++i)
                {
                    if (waypointPlan.m_pointInfo[i].index == id)
                    {
                        return waypointPlan.m_pointInfo[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only x and z are used, and pos is not modified here. An index of -1 from the plan means
        /// no node was found.
        /// </summary>
        public WayPointNode GetNearestWayPoint(ref Vector3 pos)
        {
            WayPointPlanData waypointPlan = m_wayPointRoot;
            if (waypointPlan != null)
            {
                Vector2 pos2d = Vector2.zero;
                pos2d.x = pos.x;
                pos2d.y = pos.z;
                int best_idx = waypointPlan.GetNearestIndexBypos(ref pos2d);
                if (best_idx != -1)
                {
                    return waypointPlan.m_pointInfo[best_idx];
                }
            }
            return null;
        }

        public PatrolPointNode FindPatrolPointByName(string name)
        {
            PatrolPathData patrol = m_patrolPathRoot;
            if (patrol != null && patrol.m_pointInfo != null)
            {
                for (int i = 0; i < patrol.m_pointInfo.Length; ++i)
                {
                    if (patrol.m_pointInfo[i].name == name)
                    {
                        return patrol.m_pointInfo[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike FindWayPointById, uses id as the array position and accepts the element only if
        /// its own index equals id. For example, id 3 returns m_pointInfo[3] only when that node's
        /// index is 3.
        /// </summary>
        public PatrolPointNode FindPatrolPointById(int id)
        {
            PatrolPathData waypointPlan = m_patrolPathRoot;
            if (waypointPlan != null && waypointPlan.m_pointInfo != null && id >= 0 && id < waypointPlan.m_pointInfo.Length)
            {
                if (waypointPlan.m_pointInfo[id].index == id)
                {
                    return waypointPlan.m_pointInfo[id];
                }
            }
            return null;
        }

        /// <summary>
        /// Same nearest-point lookup as GetNearestWayPoint, on the patrol path data.
        /// </summary>
        public PatrolPointNode GetNearestPatrolPoint(ref Vector3 pos)
        {
            PatrolPathData waypointPlan = m_patrolPathRoot;
            if (waypointPlan != null)
            {
                Vector2 pos2d = Vector2.zero;
                pos2d.x = pos.x;
                pos2d.y = pos.z;
                int best_idx = waypointPlan.GetNearestIndexBypos(ref pos2d);
                if (best_idx != -1)
                {
                    return waypointPlan.m_pointInfo[best_idx];
                }
            }
            return null;
        }
    }
}
