/*
 * Resolves the project's physics and render layers by name once, when the class is initialised,
 * and builds int bit masks from them for cameras, raycasts and UI hit testing. Each mask either
 * sets the listed layers' bits or inverts that set so it covers every other layer.
 */
using UnityEngine;
using IxriNix.Base;
using Common;
using SolriTra;
using UnityEngine.EventSystems;


namespace PelroTo
{
    //Layer 
    public static class LayerUtils
    {
        //ObjectLayer
        public static readonly int Default = LayerMask.NameToLayer("Default");

        //角色，可选中瞄准的
        public static readonly int Role = LayerMask.NameToLayer("Role");

        //UI
        public static readonly int UI = LayerMask.NameToLayer("AresUI");
        //UIRole
        public static readonly int UIRole = LayerMask.NameToLayer("UIRole");

        //UITopRole
        public static readonly int UITopRole = LayerMask.NameToLayer("UITopRole");

        //UITop
        public static readonly int UITop = LayerMask.NameToLayer("UITop");

        //Terrain
        public static readonly int Terrain = LayerMask.NameToLayer("Terrain");

        //Skybox
        public static readonly int Skybox = LayerMask.NameToLayer("Skybox");

        //TerrainObj
        public static readonly int TerrainObj = LayerMask.NameToLayer("TerrainObj");

        //TerrainMesh
        public static readonly int TerrainMesh = LayerMask.NameToLayer("TerrainMesh");

        //Mission物件
        public static readonly int MissionObj = LayerMask.NameToLayer("MissionObj");

        //不可称为目标的对象
        public static readonly int UnselectableObj = LayerMask.NameToLayer("UnselectableObj");

        //玩家
        public static readonly int LocalPlayer = LayerMask.NameToLayer("LocalPlayer");

        //动画演出用的物体
        public static readonly int CutsceneActor = LayerMask.NameToLayer("CutsceneActor");

        /// <summary>
        /// Unity's built-in layer name contains a space.
        /// </summary>
        public static readonly int IgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");

        //Trigger
        public static readonly int Trigger = LayerMask.NameToLayer("Trigger");

        //无
        public static readonly int Nothing = LayerMask.NameToLayer("Nothing");

        public static readonly int RemotePlayer = LayerMask.NameToLayer("RemotePlayer");

        //可破坏楼
        public static readonly int Destroyed = LayerMask.NameToLayer("Destroyed");
        
        //一般场景物件
        public static readonly int SceneObject = LayerMask.NameToLayer("SceneObject");

        //3C上，CameraObstacle检测用的
        public static readonly int ClipModel = LayerMask.NameToLayer("ClipModel");

        //CameraCollider
        public static readonly int CameraCollider = LayerMask.NameToLayer("CameraCollider");

        public static readonly int SceneCameraChange = LayerMask.NameToLayer("SceneChange");

        public static readonly int SceneChangeSphere = LayerMask.NameToLayer("SceneChangeSphere");

        public static readonly int SkillEffect = LayerMask.NameToLayer("SkillEffect");

        public static readonly int Water = LayerMask.NameToLayer("Water");

        /// <summary>
        /// Only writes a log entry.
        /// </summary>
        public static void Setup()
        {
            LogFile.Instance.Log("LayerUtils.Setup");
        }

        /// <summary>
        /// Static initialisers run in textual order, so every mask must stay below the layer fields
        /// it reads. A layer declared further down would still read 0. The main camera renders
        /// every layer except UI, cutscene actors, Destroyed and ClipModel.
        /// </summary>
        public static readonly int MainCameraCullingMask =
            ~(LayerToMask(UI) | LayerToMask(UITop) | LayerToMask(UITopRole) | LayerToMask(UIRole) | LayerToMask(CutsceneActor) | LayerToMask(Destroyed) | LayerToMask(ClipModel));
        /// <summary>
        /// The cutscene camera also hides roles, players, unselectable objects and scene objects,
        /// on top of the UI layers.
        /// </summary>
        public static readonly int CutsceneCameraCullingMask =
            ~(LayerToMask(UI) | LayerToMask(UITop) | LayerToMask(UIRole) | LayerToMask(UITopRole) | LayerToMask(Role) | LayerToMask(LocalPlayer) | LayerToMask(RemotePlayer) | LayerToMask(UnselectableObj) | LayerToMask(Destroyed) | LayerToMask(SceneObject) | LayerToMask(ClipModel));

        /// <summary>
        /// 场景物件，碰撞，射线等使用，可互动的物件
        /// </summary>
        public static readonly int SceneObject_Mask =
            ~(LayerToMask(UI) | LayerToMask(UITop) | LayerToMask(UIRole) | LayerToMask(UITopRole) | LayerToMask(LocalPlayer) | LayerToMask(UnselectableObj) | LayerToMask(IgnoreRaycast) | LayerToMask(Destroyed) | LayerToMask(ClipModel) | LayerToMask(Trigger) | LayerToMask(Default));
        /// <summary>
        /// 场景，主摄像机使用，光源效果，剔除主角，看到背景
        /// </summary>
        public static readonly int SceneBloomLight =
            ~(LayerToMask(LocalPlayer) | LayerToMask(RemotePlayer) | LayerToMask(Role) | LayerToMask(Skybox) | LayerToMask(Water) | LayerToMask(MissionObj));

        /// <summary>
        /// UI 点机碰撞遮罩
        /// </summary>
        public static readonly int UI_Mask = LayerToMask(UI) | LayerToMask(UITop) | LayerToMask(UIRole) | LayerToMask(UITopRole);
        /// <summary>
        /// Joystick 点机碰撞遮罩
        /// </summary>
        public static readonly int Joystick_UI_Mask = LayerToMask (UI) | LayerToMask (UITop) | LayerToMask (UIRole) | LayerToMask (UITopRole);
        /// <summary>
        /// 不是UI的Mask
        /// </summary>
        public static readonly int NoneUI_Mask = ~(LayerToMask(UI) | LayerToMask(UITop) | LayerToMask(IgnoreRaycast));

        /// <summary>
        /// Covers only the three terrain layers, built from their names by UnityUtils rather than
        /// from the fields above.
        /// </summary>
        public static readonly int Terrain_Mask = UnityUtils.GetLayerMask("Terrain", "TerrainObj", "TerrainMesh");

        /// <summary>
        /// Same as Terrain_Mask but without TerrainObj.
        /// </summary>
        public static readonly int TerrainPath_Mask = UnityUtils.GetLayerMask("Terrain", "TerrainMesh");

        public static readonly int CameraCollider_Mask = LayerToMask(CameraCollider);

        /// <summary>
        /// 是否包含了该layer
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="mask"></param>
        /// <returns></returns>
        public static bool ContainLayer(int layer, int mask)
        {
            // For example, layer 5 gives 1 << 5 = 32, so any mask with bit 32 set contains it.
            int mask2 = 1 << layer;
            return (mask2 & mask) != 0;
        }

        /// <summary>
        /// Converts a layer index to its single-bit mask. Every composite mask above is built from
        /// this.
        /// </summary>
        public static int LayerToMask(int layer)
        {
            return 1 << layer;
        }
    }
}
