//GENERATED FILE, DO NOT MODIFY
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;
using System;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// Links compiled methods, fields and constructors to the script domain so interpreted code can
    /// call them directly. Without these bindings, calls on the listed types are still possible but
    /// go through the slower reflection path.
    /// </summary>
    class CLRBindings
    {

        /// <summary>
        /// Initialize the CLR binding, please invoke this AFTER CLR Redirection registration
        /// </summary>
        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.BeforeSceneLoad)]
        static private void RegisterBindingAction()
        {
            // Runs once before the first scene loads. It only queues Initialize; nothing is bound
            // until the binding utilities invoke it with a domain. Registering the action more
            // than once would queue Initialize more than once.
            ILRuntime.Runtime.CLRBinding.CLRBindingUtils.RegisterBindingAction(Initialize);
        }

        /// <summary>
        /// Cached binders for the hot value types, read by other binding code to move these structs
        /// without boxing. They are null until Initialize has run and again after Shutdown, so
        /// readers must tolerate null.
        /// </summary>
        internal static ValueTypeBinder<UnityEngine.Vector3> s_UnityEngine_Vector3_Binding_Binder = null;
        internal static ValueTypeBinder<UnityEngine.Vector2> s_UnityEngine_Vector2_Binding_Binder = null;
        internal static ValueTypeBinder<UnityEngine.Quaternion> s_UnityEngine_Quaternion_Binding_Binder = null;

        /// <summary>
        /// Initialize the CLR binding, please invoke this AFTER CLR Redirection registration
        /// </summary>
        public static void Initialize(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Each call attaches the generated bindings of one type, or of one closed generic
            // type, to this domain. Closed generics such as List<int> and List<ILTypeInstance>
            // each have their own entry, so a new closed combination used from script code needs
            // its own generated class. This method is meant to run after redirections are
            // registered, as the summary says.
            // The calls inside #if ILRUNTIME_ALL_BINDINGS (a symbol nothing defines) name binding
            // classes that are not in this repo; only the generator, run over the whole game, makes them.
#if ILRUNTIME_ALL_BINDINGS
            System_String_Binding.Register(app);
            Common_ProjectPath_Binding.Register(app);
            BaseMono_Xml_MonoXmlUtils_Binding.Register(app);
            BaseMono_Xml_SecurityParser_Binding.Register(app);
            System_Security_SecurityElement_Binding.Register(app);
            System_Collections_ArrayList_Binding.Register(app);
            System_Int32_Binding.Register(app);
            System_Boolean_Binding.Register(app);
            LogFile_Binding.Register(app);
            System_Char_Binding.Register(app);
            System_Math_Binding.Register(app);
            UnityEngine_Input_Binding.Register(app);
            UnityEngine_Time_Binding.Register(app);
            UnityEngine_Vector3_Binding.Register(app);
            SolriTra_Framework_SoftID_Binding.Register(app);
            System_IO_Directory_Binding.Register(app);
            System_Collections_Generic_List_1_String_Binding.Register(app);
            System_IO_File_Binding.Register(app);
            System_Text_Encoding_Binding.Register(app);
            System_IO_StreamReader_Binding.Register(app);
            System_IO_TextReader_Binding.Register(app);
            CrashReporter_Binding.Register(app);
            System_Object_Binding.Register(app);
            System_IO_Stream_Binding.Register(app);
            Common_GameManager_IGameSceneManager_Binding.Register(app);
            Common_GameManager_IGameScene_Binding.Register(app);
            UnityEngine_Application_Binding.Register(app);
            UnityEngine_Object_Binding.Register(app);
#endif
            Common_Root_Binding.Register(app);
            // Generic types closed over ILTypeInstance are how script-defined classes show up
            // inside compiled collections. These entries let interpreted code use such collections
            // through direct bindings.
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_List_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_LinkedList_1_String_Binding.Register(app);
            UniLuax_LuaTasker_Binding_LuaThreadBank_Binding.Register(app);
            UniLuax_LuaStartup_Binding.Register(app);
            System_Collections_Generic_List_1_Common_XPL_Binding_FunctionInfo_Binding.Register(app);
            Common_XPL_Binding_FunctionInfo_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_String_List_1_Common_XPL_Binding_FunctionInfo_Binding.Register(app);
            UnityEngine_Debug_Binding.Register(app);
            Common_XPL_Binding.Register(app);
            UnityEngine_PlayerPrefs_Binding.Register(app);
            System_Array_Binding.Register(app);
            Common_StringUtils_Binding.Register(app);
            System_Collections_Generic_LinkedListNode_1_String_Binding.Register(app);
            System_Text_StringBuilder_Binding.Register(app);
#endif
            UniLuax_LuaTasker_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UniLuax_LuaTasker_Binding_LuaThread_Binding.Register(app);
#endif
            UniLuax_LuaTasker_Binding_LuaContext_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UniLuax_LuaTinker_Binding.Register(app);
            System_Threading_Interlocked_Binding.Register(app);
            Singleton_1_VFXManager_Binding.Register(app);
            PelroTo_VFXManager_Binding.Register(app);
            PelroTo_Entity_Binding.Register(app);
            PelnoTra_ModelPathMan_Binding.Register(app);
            System_Linq_Enumerable_Binding.Register(app);
            Common_FileListFile_Binding.Register(app);
            SolriTra_AssetLoader_Binding.Register(app);
            System_Collections_Generic_List_1_AudioSource_Binding.Register(app);
            UniSoundSystem_Binding.Register(app);
#endif
            UniSound_UniSoundSystemCore_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UnityEngine_AudioSource_Binding.Register(app);
            UnityEngine_MonoBehaviour_Binding.Register(app);
#endif
            OctTreeViewer_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            ABTreeViewer_Binding.Register(app);
            PelroTo_BaseScene_Binding.Register(app);
            PelroTo_Navigator_Binding.Register(app);
            UnityEngine_Vector2_Binding.Register(app);
            GalreRen_Glue_Binding.Register(app);
            UnityEngine_Component_Binding.Register(app);
            UnityEngine_Transform_Binding.Register(app);
            UnityEngine_GameObject_Binding.Register(app);
            UnityEngine_RectTransform_Binding.Register(app);
            UnityEngine_Rect_Binding.Register(app);
            System_DateTime_Binding.Register(app);
            UnityEngine_UI_Button_Binding.Register(app);
            UnityEngine_Events_UnityEvent_Binding.Register(app);
            Common_Utils_Binding.Register(app);
            Common_UnityUtils_Binding.Register(app);
#endif
            PelroTo_CameraController_Binding.Register(app);
            ScriptingDefineSymbols_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UnityEngine_Networking_UnityWebRequest_Binding.Register(app);
            UnityEngine_Networking_DownloadHandlerBuffer_Binding.Register(app);
            Ixbera_Plugins_WebRequest_WebRequestCertificate_Binding.Register(app);
            UnityEngine_Networking_DownloadHandler_Binding.Register(app);
            System_IDisposable_Binding.Register(app);
            System_NotSupportedException_Binding.Register(app);
            UnityEngine_CoroInstructions_Binding.Register(app);
            UnityEngine_Resources_Binding.Register(app);
            SolriTra_ABMApi_Binding.Register(app);
            System_TimeSpan_Binding.Register(app);
            UnityEngine_Behaviour_Binding.Register(app);
            NGUITools_Binding.Register(app);
#endif
            SFXPlayer_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UIRect_Binding.Register(app);
            DG_Tweening_DOTweenEx_Binding.Register(app);
            DG_Tweening_ShortcutExtensions_Binding.Register(app);
#endif
            Common_RootCoroutine_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            MEC_Timing_Binding.Register(app);
            System_Type_Binding.Register(app);
#endif
            // Types written as "Adapter_Binding_Adapter" are the adapter classes through which
            // script objects inherit compiled bases such as MonoBehaviour. Their collections are
            // bound like any other compiled type.
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_Int32_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding.Register(app);
            SolriTra_Internal_StringHack_Binding.Register(app);
            UnityEngine_Quaternion_Binding.Register(app);
            PelroTo_UILoader_Binding.Register(app);
            SolriTra_AssetObject_Binding.Register(app);
            System_IO_Path_Binding.Register(app);
            UIParam_Binding.Register(app);
            System_Collections_Generic_List_1_Transform_Binding.Register(app);
            System_Collections_Generic_List_1_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding.Register(app);
            System_Collections_Generic_List_1_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding.Register(app);
            System_Func_3_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Boolean_Binding.Register(app);
            System_Collections_Generic_Stack_1_ILTypeInstance_Binding.Register(app);
            UnityEngine_Animation_Binding.Register(app);
            ActiveAnimation_Binding.Register(app);
            EventDelegate_Binding.Register(app);
            System_Collections_Generic_List_1_EventDelegate_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_IAssetHandle_Binding.Register(app);
            System_Collections_Generic_List_1_UInt32_Binding.Register(app);
            UnityEngine_LayerMask_Binding.Register(app);
            UIRoot_Binding.Register(app);
            UnityEngine_Screen_Binding.Register(app);
            UnityEngine_BoxCollider_Binding.Register(app);
            SolriTra_GlobalStatus_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_IAssetHandle_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_String_IAssetHandle_Binding.Register(app);
            Singleton_1_AssetManager_Binding.Register(app);
            SolriTra_AssetManager_Binding.Register(app);
            SolriTra_IAssetHandle_Binding.Register(app);
            SolriTra_AssetLoader_Binding_VariantGuard_Binding.Register(app);
            UnityEngine_ObjectEx_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_GameObject_Binding.Register(app);
            CalraBex_CachedMonoBehaviour_Binding.Register(app);
            SolriTra_DeferredActionQueue_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Boolean_Binding.Register(app);
            Common_TArray_1_Int32_Binding.Register(app);
            System_Collections_Generic_List_1_UIRoot_Binding.Register(app);
            UIWidget_Binding.Register(app);
            NGUIMonoBehaviour_Binding.Register(app);
            UIButton_Binding.Register(app);
            System_Action_1_Material_Binding.Register(app);
            System_Func_1_Boolean_Binding.Register(app);
            System_Action_1_UInt32_Binding.Register(app);
            GeneralWidget_Binding.Register(app);
            System_Action_Binding.Register(app);
            NGUIExt_NGUIForLua_Binding.Register(app);
            WordFilterTool_Binding.Register(app);
            WordNode_Binding.Register(app);
            System_Reflection_FieldInfo_Binding.Register(app);
            SolriTra_ImageInfo_Binding.Register(app);
#endif
            VFXiTweenSplicer_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Activator_Binding.Register(app);
            System_Reflection_MethodInfo_Binding.Register(app);
            System_Reflection_MethodBase_Binding.Register(app);
            Common_CommonHelper_UIHelps_Binding.Register(app);
            UnityEngine_SystemInfo_Binding.Register(app);
#endif
            ShaderCollection_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UnityEngine_Shader_Binding.Register(app);
            UnityEngine_Material_Binding.Register(app);
#endif
            HableCurve_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UnityEngine_Camera_Binding.Register(app);
            UnityEngine_Texture_Binding.Register(app);
            UnityEngine_RenderTexture_Binding.Register(app);
            UnityEngine_Graphics_Binding.Register(app);
            HableCurve_Binding_Uniforms_Binding.Register(app);
            UnityEngine_Vector4_Binding.Register(app);
            UnityEngine_Color_Binding.Register(app);
            UnityEngine_Physics_Binding.Register(app);
            UnityEngine_RaycastHit_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_ILTypeInstance_Binding.Register(app);
#endif
            LocaleX_LanguageConfig_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_IO_FileStream_Binding.Register(app);
            Common_CsvFile_CsvRow_Binding.Register(app);
            Common_CsvFile_CsvFileReader_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_String_ILTypeInstance_Binding.Register(app);
            UILabel_Binding.Register(app);
#endif
            System_Collections_Generic_Dictionary_2_String_String_Array_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_ILTypeInstance_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_ILTypeInstance_Int32_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_ILTypeInstance_Int32_Binding.Register(app);
            PelroTo_PrefabLoader_Binding.Register(app);
#endif
            UniSound_UniSoundBuffer_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_Int32_Common_DataTable_Binding_Value_Binding.Register(app);
            Common_DataTable_Binding_Value_Binding.Register(app);
#endif
            System_Collections_Generic_KeyValuePair_2_Int32_ILTypeInstance_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_List_1_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_ILTypeInstance_Binding.Register(app);
            Common_DataTable_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            Common_TArray_1_TArray_1_Int32_Binding.Register(app);
            System_Enum_Binding.Register(app);
            System_Convert_Binding.Register(app);
            System_Action_1_ILTypeInstance_Binding.Register(app);
            Common_TArray_1_Single_Binding.Register(app);
#endif
            PelnoTra_RoleSkin_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            PelroTo_EntitySkin_Binding_EquipInfo_Binding.Register(app);
#endif
            PelroTo_LayerUtils_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_List_1_Single_Binding.Register(app);
            PelroTo_ActionCmdController_Binding.Register(app);
            Common_FSM_1_UInt32_Binding.Register(app);
            System_Collections_Generic_List_1_Vector2_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Single_Binding.Register(app);
            Common_TArray_1_TArray_1_Double_Binding.Register(app);
            Common_TArray_1_Double_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Single_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_Single_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Dictionary_2_Int32_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_List_1_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_List_1_List_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Dictionary_2_Int32_List_1_Boolean_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_Boolean_Binding.Register(app);
            System_Collections_Generic_List_1_Boolean_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Dictionary_2_Int32_List_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Boolean_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_Boolean_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Int32_Binding_Enumerator_Binding.Register(app);
#endif
            System_Collections_Generic_KeyValuePair_2_Int32_Int32_Binding.Register(app);
            SimpleJSON_JSON_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            SimpleJSON_JSONNode_Binding.Register(app);
            System_Int64_Binding.Register(app);
            System_Text_RegularExpressions_Regex_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Dictionary_2_Int32_Boolean_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Dictionary_2_Int32_Boolean_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_Dictionary_2_Int32_Boolean_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_List_1_ILTypeInstance_Binding.Register(app);
            System_Text_RegularExpressions_MatchCollection_Binding.Register(app);
            System_Text_RegularExpressions_Capture_Binding.Register(app);
            UnityEngine_Random_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Boolean_Binding_ValueCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Boolean_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            UICamera_Binding.Register(app);
            SceneElement_Trigger_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_Boolean_Binding.Register(app);
            System_Collections_Generic_List_1_UInt64_Binding.Register(app);
            System_Collections_Generic_List_1_TArray_1_Double_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_Int32_Binding.Register(app);
#endif
            PelroTo_EntityFSM_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_Int32_Vector2_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_TArray_1_TArray_1_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Rect_Binding.Register(app);
            System_Collections_Generic_List_1_Int32_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_ILTypeInstance_Binding_KeyCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_ILTypeInstance_Binding_KeyCollection_Binding_Enumerator_Binding.Register(app);
            Common_GlobalBuffer_1_ILRuntimeCrossScript_EntityAdapter_Binding_Adapter_Binding.Register(app);
            System_Collections_Generic_List_1_ILRuntimeCrossScript_EntityAdapter_Binding_Adapter_Binding.Register(app);
            Common_FSMState_1_UInt32_Binding.Register(app);
#endif
            IxriNix_Gfx_MotionBlur_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Action_2_ILTypeInstance_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Vector3_Binding.Register(app);
            PelroTo_Messenger_Binding.Register(app);
            Common_BitMsger_BitMsg_Binding.Register(app);
            Common_UICustomDataHolder_Binding.Register(app);
            ListExtra_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_String_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Dictionary_2_Int32_List_1_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Dictionary_2_Int32_List_1_Int32_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_Dictionary_2_Int32_List_1_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_Int32_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_List_1_Int32_Binding.Register(app);
            System_Single_Binding.Register(app);
            UnityEngine_Mathf_Binding.Register(app);
            System_Collections_Generic_List_1_SByte_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_String_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_Int32_Binding.Register(app);
            System_Action_1_Boolean_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Action_1_Common_DataTable_Binding_Value_Binding.Register(app);
            System_Action_1_Int32_Binding.Register(app);
            System_Action_1_Single_Binding.Register(app);
            System_Action_1_Common_DataTable_Binding_Value_Binding.Register(app);
#endif
            PelroTo_ShadowCaster_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Launcher_FingerGesturesInitializer_Binding.Register(app);
            Sketch_Binding.Register(app);
            RenderDepth_Binding.Register(app);
#endif
            VignettingSimple_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            FxGraphics_FxDepthOfField34_Binding.Register(app);
            PelroTo_EntitySkin_Binding.Register(app);
            UnityEngine_QualitySettings_Binding.Register(app);
            GlobalSettings_Binding.Register(app);
            System_Collections_Generic_List_1_Byte_Binding.Register(app);
            System_Int32_Array_Binding.Register(app);
#endif
            IxberaPlatformTool_Binding.Register(app);
            VideoPlayerScripts_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Selrifen_Update_UpdateSystem_Binding.Register(app);
            Common_GlobalBuffer_1_ILTypeInstance_Binding.Register(app);
            System_Int16_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_ILTypeInstance_Binding.Register(app);
            SpecialUtils_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_Int32_Array_Binding.Register(app);
            System_Collections_IEnumerator_Binding.Register(app);
            System_Double_Binding.Register(app);
#endif
            NGUIText_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Byte_Binding.Register(app);
            System_UInt64_Binding.Register(app);
            JSONObject_Binding.Register(app);
            Launcher_Start_Binding.Register(app);
#endif
            ChanelDifine_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Ixbera_Plugins_WebRequest_WebRequestKit_Binding.Register(app);
            PlatformInterface_Binding.Register(app);
#endif
            PCPlatformBase_Binding.Register(app);
            PelnoTra_EquipTool_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            SpawnPool_Binding.Register(app);
            PrefabPool_Binding.Register(app);
            System_Action_1_String_Binding.Register(app);
            NGUIColorLut_Binding.Register(app);
            System_Collections_Generic_List_1_Int64_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_String_Binding.Register(app);
            System_Collections_Generic_SortedDictionary_2_Int32_String_Binding.Register(app);
            Common_CommonHelper_Clocks_Binding.Register(app);
            UISprite_Binding.Register(app);
            NGUIMath_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_UInt64_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
#endif
            System_Collections_Generic_KeyValuePair_2_UInt64_ILTypeInstance_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_List_1_KeyValuePair_2_Int32_ILTypeInstance_Binding.Register(app);
#endif
            SimpleJSON_JSONClass_Binding.Register(app);
            SimpleJSON_JSONData_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_List_1_Double_Binding.Register(app);
            PelroTo_SlotTool_Binding.Register(app);
            PelroTo_VFX_VFXEntityPlayParams_Binding.Register(app);
            PelroTo_VFX_VFXHelper_Binding.Register(app);
            PelroTo_EntityContainer_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_ILTypeInstance_Binding_ValueCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_ILTypeInstance_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            System_TimeZone_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_Boolean_Binding_Enumerator_Binding.Register(app);
#endif
            System_Collections_Generic_KeyValuePair_2_Int32_List_1_Boolean_Binding.Register(app);
            FloorJump_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            SceneElement_MapInfoData_Binding.Register(app);
            SceneElement_MapInfoData_Binding_MapBody_Binding.Register(app);
            System_Collections_Generic_List_1_TriggerData_Binding.Register(app);
#endif
            SceneElement_TriggerData_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_Int32_List_1_MonsterStubData_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_MonsterStubData_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_List_1_MonsterStubData_Binding.Register(app);
#endif
            SceneElement_MonsterStubData_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_List_1_NpcStubData_Binding.Register(app);
#endif
            SceneElement_NpcStubData_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_Int32_List_1_CollectionData_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_CollectionData_Binding_Enumerator_Binding.Register(app);
#endif
            System_Collections_Generic_KeyValuePair_2_Int32_List_1_CollectionData_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            SceneElement_CollectionData_Binding.Register(app);
#endif
            System_Collections_Generic_Dictionary_2_Int32_List_1_UseableObjData_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_UseableObjData_Binding_Enumerator_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_KeyValuePair_2_Int32_List_1_UseableObjData_Binding.Register(app);
#endif
            SceneElement_UseableObjData_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Int32_Array2_Binding.Register(app);
            Common_DataCache_2_Int32_ILTypeInstance_Binding.Register(app);
            System_Random_Binding.Register(app);
            System_Collections_Generic_List_1_MonsterStubData_Binding.Register(app);
            System_Collections_Generic_List_1_CollectionData_Binding.Register(app);
            System_Action_1_List_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Queue_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_Int32_Binding_Enumerator_Binding.Register(app);
#endif
            System_Collections_Generic_KeyValuePair_2_UInt64_Int32_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            PelroTo_ResHolder_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Dictionary_2_Int32_Single_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_UInt64_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_UInt64_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_List_1_UInt64_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_IEnumerator_1_Single_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_IEnumerator_1_Single_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_IEnumerator_1_Single_Binding.Register(app);
            System_Exception_Binding.Register(app);
#endif
            PelroTo_ShadowRenderer_Binding.Register(app);
            PelroTo_AnimationPlayer_Binding.Register(app);
            CameraManager_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UnityEngine_AnimationState_Binding.Register(app);
            System_Net_WebRequest_Binding.Register(app);
            System_Net_WebResponse_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_DateTime_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_DateTime_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_String_DateTime_Binding.Register(app);
            UIBasicSprite_Binding.Register(app);
            System_Collections_Generic_List_1_UseableObjData_Binding.Register(app);
            PelroTo_Shaker_Binding.Register(app);
#endif
            Common_SimplePool_1_PelroTo_Shaker_Binding_ShakeTask_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            PelroTo_Shaker_Binding_ShakeTask_Binding.Register(app);
            PelroTo_Shaker_Binding_Task_Binding.Register(app);
            UnityEngine_Collider_Binding.Register(app);
#endif
            UIGrid_Binding.Register(app);
            UIFont_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_String_UIAtlas_Binding.Register(app);
            UIAtlas_Binding.Register(app);
            System_Collections_Generic_List_1_UISpriteData_Binding.Register(app);
            UISpriteData_Binding.Register(app);
            UnityEngine_Matrix4x4_Binding.Register(app);
            UIButtonColor_Binding.Register(app);
            UIProgressBar_Binding.Register(app);
            UnityEngine_ColorUtility_Binding.Register(app);
            UIPanel_Binding.Register(app);
            SpringPanel_Binding.Register(app);
            System_Collections_Generic_List_1_Vector3_Binding.Register(app);
#endif
            PelroTo_Message_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Queue_1_Transform_Binding.Register(app);
            System_Func_2_Int32_Transform_Binding.Register(app);
            System_Func_3_Int32_UInt32_Int32_Binding.Register(app);
            VFXBase_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_UInt32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_UInt32_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_UInt32_Binding.Register(app);
            UIEventListener_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_GameObject_Binding.Register(app);
            UIToggle_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_GameObject_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_GameObject_Binding.Register(app);
            DG_Tweening_TweenSettingsExtensions_Binding.Register(app);
            DG_Tweening_TweenExtensions_Binding.Register(app);
            System_SByte_Binding.Register(app);
            UIScrollView_Binding.Register(app);
            PelroTo_FPFSM_Binding.Register(app);
            UITweener_Binding.Register(app);
            UnityEngine_WaitForSeconds_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_GameObject_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_UILabel_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_GameObject_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_GameObject_Int32_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_GameObject_Int32_Binding.Register(app);
            UIDragScrollView_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_UILabel_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_UILabel_Binding.Register(app);
            DG_Tweening_DOTween_Binding.Register(app);
#endif
            VFXPlayer_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Func_2_Int32_Boolean_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_GameObject_Binding.Register(app);
            System_Collections_Generic_List_1_UIWidget_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_TArray_1_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Dictionary_2_Int32_Int32_Binding.Register(app);
            WingSkinUI_Binding.Register(app);
            PelnoTra_RoleSkinUI_Binding.Register(app);
#endif
            WeaponSkinUI_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            MonsterSkinUI_Binding.Register(app);
            System_Collections_Generic_List_1_UInt16_Binding.Register(app);
            System_Collections_Generic_List_1_List_1_Int32_Binding.Register(app);
            System_Collections_Generic_List_1_UISprite_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_Int32_Binding.Register(app);
            UITable_Binding.Register(app);
            UIPopupList_Binding.Register(app);
            Launcher_Glue_Binding.Register(app);
            TalismanSkinUI_Binding.Register(app);
            System_Collections_Generic_List_1_TalismanSkinUI_Binding.Register(app);
            UnityEngine_TrackedReference_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Dictionary_2_Int32_List_1_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_Dictionary_2_Int32_List_1_ILTypeInstance_Binding.Register(app);
            TweenScale_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Transform_Binding.Register(app);
            UILoopScrollViewBase_Binding.Register(app);
            TweenPosition_Binding.Register(app);
            System_Collections_Generic_List_1_UILabel_Binding.Register(app);
            UIToggledObjects_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_GameObject_List_1_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_GameObject_List_1_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_GameObject_List_1_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding.Register(app);
            ModelSkinUI_Binding.Register(app);
            System_Collections_Generic_HashSet_1_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_String_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_String_Binding.Register(app);
            System_Collections_Generic_HashSet_1_Int32_Binding_Enumerator_Binding.Register(app);
            UIInput_Binding.Register(app);
#endif
            IxriNix_Gfx_MatFX_IMaterialFSM_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Action_3_Boolean_Vector3_Int32_Binding.Register(app);
            System_Collections_Generic_List_1_MonoBehaviour_Binding.Register(app);
            UnityEngine_Bounds_Binding.Register(app);
            System_Collections_Generic_Queue_1_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding.Register(app);
            System_Collections_Generic_List_1_List_1_Transform_Binding.Register(app);
            DG_Tweening_Tween_Binding.Register(app);
            CalraBex_BetterEvent_Binding.Register(app);
            DG_Tweening_Tweener_Binding.Register(app);
            GVoiceCenter_Binding.Register(app);
            UnityEngine_Microphone_Binding.Register(app);
            System_Collections_Generic_List_1_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding_Enumerator_Binding.Register(app);
            System_UInt32_Binding.Register(app);
            UIEventListener_Binding_VoidDelegate_Binding.Register(app);
            MoPhoGames_USpeak_Core_USpeakAudioClipCompressor_Binding.Register(app);
            UnityEngine_AudioClip_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_UInt32_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt32_ILTypeInstance_Binding.Register(app);
            System_Threading_Thread_Binding.Register(app);
            System_Threading_Monitor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_Single_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_List_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt32_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_List_1_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_UInt64_List_1_ILTypeInstance_Binding.Register(app);
#endif
            Raldania_Start_GameStart_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_IO_BinaryReader_Binding.Register(app);
            System_IO_BinaryWriter_Binding.Register(app);
            UnityEngine_Rigidbody_Binding.Register(app);
            GCloudVoice_IGCloudVoice_Binding.Register(app);
#endif
            System_Collections_Generic_Dictionary_2_String_List_1_String_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_Char_Int32_Binding.Register(app);
            System_Collections_Generic_List_1_KeyValuePair_2_String_ILTypeInstance_Binding.Register(app);
            UISpriteAnimation_Binding.Register(app);
            UnityEngine_StackTraceUtility_Binding.Register(app);
            System_Collections_Generic_List_1_KeyValuePair_2_Int32_List_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_GameObject_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_GameObject_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_GameObject_ILTypeInstance_Binding.Register(app);
            System_Func_1_Int32_Binding.Register(app);
            System_Action_1_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding.Register(app);
            System_BitConverter_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Tweener_Binding.Register(app);
#endif
            NpcSkinUI_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_GameObject_Dictionary_2_Int32_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_GameObject_Dictionary_2_Int32_Int32_Binding_KeyCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_GameObject_Dictionary_2_Int32_Int32_Binding_KeyCollection_Binding_Enumerator_Binding.Register(app);
            Common_GlobalBuffer_1_String_Binding.Register(app);
            UIArrayTexture_Binding.Register(app);
            UITexture_Binding.Register(app);
#endif
            FogManager_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UnityEngine_RenderSettings_Binding.Register(app);
            UnityEngine_GUIUtility_Binding.Register(app);
            System_NotImplementedException_Binding.Register(app);
            UIAnchor_Binding.Register(app);
            UITypeWriter_Binding.Register(app);
            System_Action_4_Int32_Int32_Int32_Int32_Binding.Register(app);
            UnityEngine_Ray_Binding.Register(app);
            Common_Math2d_Binding_Circle_Binding.Register(app);
            System_Func_2_ILRuntimeCrossScript_EntityAdapter_Binding_Adapter_Boolean_Binding.Register(app);
            Common_Math2d_Binding.Register(app);
            CalraBex_ActionClosure_Binding.Register(app);
            System_Nullable_1_ActionClosure_Binding.Register(app);
            MountSkinUI_Binding.Register(app);
#endif
            PetSkinUI_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Action_2_Int32_ILTypeInstance_Binding.Register(app);
            TweenColor_Binding.Register(app);
#endif
            System_Collections_Generic_Dictionary_2_Int32_List_1_Vector3_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_Int32_Transform_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_Transform_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Vector2_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_Vector2_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_UInt64_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_UInt64_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_UInt64_UInt64_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_GameObject_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding.Register(app);
            System_Collections_Generic_List_1_GameObject_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Dictionary_2_Int32_Dictionary_2_Int32_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_List_1_TArray_1_Int32_Binding.Register(app);
            System_Collections_Generic_Queue_1_Int32_Binding.Register(app);
            System_Collections_Generic_Queue_1_String_Binding.Register(app);
            UnityEngine_Animator_Binding.Register(app);
            TweenRotation_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_String_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_String_String_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding.Register(app);
            System_Action_1_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding_Enumerator_Binding.Register(app);
#endif
            System_Collections_Generic_KeyValuePair_2_UInt64_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Common_GlobalBuffer_1_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_GameObject_Dictionary_2_Int32_Int32_Binding_ValueCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_GameObject_Dictionary_2_Int32_Int32_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Int32_Binding_KeyCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Int32_Binding_KeyCollection_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Transform_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding.Register(app);
#endif
            System_Collections_Generic_Dictionary_2_Int32_Material_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_Int32_List_1_GameObject_Binding.Register(app);
            UIAlphaPosTween_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_Transform_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_GameObject_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_List_1_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_UISprite_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_UIInput_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_UIInput_Binding_KeyCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_UIInput_Binding_KeyCollection_Binding_Enumerator_Binding.Register(app);
            System_UInt16_Binding.Register(app);
            System_Action_3_Int32_ILTypeInstance_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_List_1_Action_2_Int32_Boolean_Binding.Register(app);
            System_Action_2_Int32_Boolean_Binding.Register(app);
            System_Collections_Generic_Queue_1_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            TweenSpriteFillAmount_Binding.Register(app);
#endif
            BloodTweenEff_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            ConfigManager_Binding.Register(app);
            Common_ConfigFile_Binding.Register(app);
            System_Collections_Hashtable_Binding.Register(app);
            Common_Collections_Generic_Queue_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_SortedDictionary_2_Int32_String_Binding_Enumerator_Binding.Register(app);
#endif
            Screenshot_Binding.Register(app);
            MathLib_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Action_3_Transform_Vector3_Single_Binding.Register(app);
            System_Collections_Generic_Queue_1_UIAlphaPosTween_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_UInt64_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_UInt64_Binding.Register(app);
            System_Func_3_List_1_ILTypeInstance_Boolean_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Action_Binding.Register(app);
            Common_GlobalBuffer_1_UInt64_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_Transform_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_GameObject_Binding_Enumerator_Binding.Register(app);
#endif
            System_Collections_Generic_KeyValuePair_2_UInt64_GameObject_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UnityEngine_Color32_Binding.Register(app);
            PelnoTra_SkinUtils_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Single_Binding_KeyCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Single_Binding_KeyCollection_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Color_Transform_Binding.Register(app);
            System_Collections_Generic_List_1_Color_Binding.Register(app);
            System_Action_1_Color_Binding.Register(app);
#endif
            IxriNix_Gfx_ColorCorrectionCurves_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Common_UConfig_Binding.Register(app);
            UnityEngine_Keyframe_Binding.Register(app);
            UnityEngine_AnimationCurve_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_String_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_Transform_Binding.Register(app);
            System_Action_2_String_Int32_Binding.Register(app);
            UICamera_Binding_MouseOrTouch_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_Int32_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_String_Int32_Binding.Register(app);
            UserDefineDoTween_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_UIToggle_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_List_1_Int32_Binding.Register(app);
            UnityEngine_SphereCollider_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_GameObject_List_1_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_GameObject_List_1_GameObject_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_GameObject_List_1_GameObject_Binding.Register(app);
            PelroTo_EntitySkin_Binding_EquipInfoData_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Double_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Double_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_Double_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_UILabel_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_UILabel_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_UInt64_UILabel_Binding.Register(app);
            System_Collections_Generic_List_1_EntitySkin_Binding.Register(app);
            UnityEngine_WaitForEndOfFrame_Binding.Register(app);
#endif
            System_Collections_Generic_Dictionary_2_String_Material_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_String_UIButton_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_UIButton_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_String_UIButton_Binding.Register(app);
#endif
            PelroTo_CameraConfig_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Action_2_Int32_Int32_Binding.Register(app);
            System_Text_RegularExpressions_Group_Binding.Register(app);
            UnityThreadHelper_Binding.Register(app);
            UnityThreading_DispatcherBase_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Type_Binding.Register(app);
#endif
            PelroTo_ModelInfoCache_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_Int32_ILRuntimeCrossScript_EntityAdapter_Binding_Adapter_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_ILRuntimeCrossScript_EntityAdapter_Binding_Adapter_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_ILRuntimeCrossScript_EntityAdapter_Binding_Adapter_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_ILRuntimeCrossScript_EntityAdapter_Binding_Adapter_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_ILRuntimeCrossScript_EntityAdapter_Binding_Adapter_Binding_Enumerator_Binding.Register(app);
#endif
            System_Collections_Generic_KeyValuePair_2_UInt64_ILRuntimeCrossScript_EntityAdapter_Binding_Adapter_Binding.Register(app);
            PelroTo_EntityInitInfo_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_List_1_DayOfWeek_Binding.Register(app);
#endif
            PelnoTra_ModelPathMan_Binding_PlayerModelPathGroup_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            SkinnedGrassBatch_Binding.Register(app);
            System_Collections_Generic_List_1_SkinnedGrass_Binding.Register(app);
            System_Collections_Generic_List_1_SkinnedGrassBatch_Binding.Register(app);
            UnityEngine_Renderer_Binding.Register(app);
#endif
            CGrassMark_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            SkinnedGrassManager_Binding.Register(app);
#endif
            PathGridData_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Common_FileUtils_Binding_ExtractZipArgs_Binding.Register(app);
            UnityThreading_Task_Binding.Register(app);
            Common_FileUtils_Binding.Register(app);
            Common_GameManager_IGameState_Binding.Register(app);
            PelnoTra_VFXLimit_Binding.Register(app);
            System_Diagnostics_Stopwatch_Binding.Register(app);
            System_GC_Binding.Register(app);
            Common_GameManager_StateCue_Binding.Register(app);
            Common_LoadingTask_Binding.Register(app);
            BaseMonoBehaviourBinder_Binding.Register(app);
            System_Reflection_MemberInfo_Binding.Register(app);
            CalraBex_MonoSingleton_1_ShadowRenderer_Binding.Register(app);
#endif
            SceneGFXInfo_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            ISOTiledMapRenderer_Binding_ISOMapInfo_Binding.Register(app);
            UnityEngine_SceneManagement_SceneManager_Binding.Register(app);
            CalraBex_MonoSingleton_1_ISOTiledMapRenderer_Binding.Register(app);
            ISOTiledMapRenderer_Binding.Register(app);
            Common_LoadingTask_Binding_Task_Binding.Register(app);
            UnityEngine_AsyncOperation_Binding.Register(app);
            Selrifen_Update_Updatelanguage_Binding.Register(app);
            UnityEngine_SceneManagement_Scene_Binding.Register(app);
            AppSearch_Binding.Register(app);
            Game_Login_EnterWorldArgs_Binding.Register(app);
            DevelopmentInfoMarker_Binding.Register(app);
#endif
            Common_SimplePoolSetting_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            CalraBex_MonoSingleton_1_DefaultResources_Binding.Register(app);
            Launcher_DefaultResources_Binding.Register(app);
            GalreRen_AssetBundleManager_Binding.Register(app);
#endif
            SolriTra_SceneAssetGroups_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            CalraBex_MonoSingleton_1_ShaderCollection_Binding.Register(app);
            CalraBex_MonoSingleton_1_GlobalShaderUniformTicker_Binding.Register(app);
            CalraBex_MonoSingleton_1_GlobalAmbientModifier_Binding.Register(app);
            System_Collections_Generic_Queue_1_Single_Binding.Register(app);
            UniLuax_LuaDatabase_Binding.Register(app);
#endif
            UniSound_UniSoundSetup_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Code_Database_Dataset_Binding.Register(app);
            Common_FrameTimeSmoother_Binding.Register(app);
            System_Action_2_Int32_Transform_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_Action_2_Int32_Transform_Binding.Register(app);
            System_Collections_Generic_List_1_Action_2_Int32_Transform_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_ResHolder_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_Action_1_Boolean_Binding.Register(app);
            System_Collections_Generic_List_1_Action_1_Boolean_Binding.Register(app);
            System_Nullable_1_ResHolder_Binding.Register(app);
#endif
            UnityEngine_Playables_PlayableExtensions_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UnityEngine_Playables_PlayableBehaviour_Binding.Register(app);
            UnityEngine_Playables_PlayableGraph_Binding.Register(app);
            UnityEngine_Animations_AnimationPlayableOutput_Binding.Register(app);
            UnityEngine_Animations_AnimationMixerPlayable_Binding.Register(app);
            UnityEngine_Animations_AnimationClipPlayable_Binding.Register(app);
            UnityEngine_Playables_ScriptPlayable_1_ILRuntimeCrossScript_PlayableBehaviourAdapter_Binding_Adapter_Binding.Register(app);
            UnityEngine_Playables_PlayableOutputExtensions_Binding.Register(app);
#endif
            PelroTo_AnimationClipBank_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UnityEngine_AnimationClip_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_List_1_PlayableBinding_Binding.Register(app);
            UnityEngine_Playables_PlayableDirector_Binding.Register(app);
            UnityEngine_Playables_PlayableAsset_Binding.Register(app);
            System_Collections_Generic_IEnumerable_1_PlayableBinding_Binding.Register(app);
            System_Collections_Generic_IEnumerator_1_PlayableBinding_Binding.Register(app);
            UnityEngine_Playables_PlayableBinding_Binding.Register(app);
            System_Collections_Generic_List_1_PlayableBinding_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_List_1_ILTypeInstance_Binding.Register(app);
#endif
            System_Collections_Generic_Dictionary_2_String_List_1_PlayableBinding_Binding_Enumerator_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_KeyValuePair_2_String_List_1_PlayableBinding_Binding.Register(app);
            UnityEngine_Timeline_TrackAsset_Binding.Register(app);
            System_Collections_Generic_IEnumerable_1_TimelineClip_Binding.Register(app);
            System_Collections_Generic_IEnumerator_1_TimelineClip_Binding.Register(app);
            UnityEngine_Timeline_TimelineClip_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_List_1_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_String_List_1_ILTypeInstance_Binding.Register(app);
            UnityEngine_ParticleSystem_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_AnimationClip_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_AnimationClip_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_String_AnimationClip_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_GameObject_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_String_GameObject_Binding.Register(app);
            System_Action_2_Common_DataTable_Binding_Value_Int64_Binding.Register(app);
            System_Action_2_Common_DataTable_Binding_Value_Int32_Binding.Register(app);
            System_Action_2_Common_DataTable_Binding_Value_String_Binding.Register(app);
            System_Action_2_Common_DataTable_Binding_Value_Boolean_Binding.Register(app);
            System_Action_2_Common_DataTable_Binding_Value_Single_Binding.Register(app);
            System_Action_2_Common_DataTable_Binding_Value_UInt64_Binding.Register(app);
            System_Action_2_Common_DataTable_Binding_Value_Object_Binding.Register(app);
            System_Func_2_Common_DataTable_Binding_Value_Int64_Binding.Register(app);
            System_Func_2_Common_DataTable_Binding_Value_Int32_Binding.Register(app);
            System_Func_2_Common_DataTable_Binding_Value_Single_Binding.Register(app);
            System_Func_2_Common_DataTable_Binding_Value_UInt64_Binding.Register(app);
            System_Func_2_Common_DataTable_Binding_Value_String_Binding.Register(app);
            System_Func_2_Common_DataTable_Binding_Value_Boolean_Binding.Register(app);
            System_Func_2_Common_DataTable_Binding_Value_Object_Binding.Register(app);
#endif
            JaltaVan_USEventBase_Binding.Register(app);
            UniSound_UniSoundFX_Binding.Register(app);
            JaltaVan_USEventExtensions_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UniLuax_LuaTinker_Binding_Table_Binding.Register(app);
#endif
            Common_LuaSerializer_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            PelroTo_EntityPFSMState_Binding.Register(app);
            PelroTo_EntityPFSM_Binding.Register(app);
            DyingEffect_Binding.Register(app);
            PelroTo_CtrCmd_Binding.Register(app);
            PelroTo_DataPayload_Binding.Register(app);
            PelroTo_DataWriter_Binding.Register(app);
            PelroTo_PFSMState_Binding.Register(app);
            Common_GlobalBuffer_1_FSMState_1_UInt32_Binding.Register(app);
            System_Collections_Generic_List_1_FSMState_1_UInt32_Binding.Register(app);
#endif
            PelroTo_EntityFState_Binding.Register(app);
            Common_SimplePool_1_CtrCmd_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            PelroTo_Path2dPool_Binding.Register(app);
#endif
            PelroTo_ActionCmd_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Common_Math2d_Binding_LineSegment_Binding.Register(app);
            System_Collections_Generic_List_1_ActionCmd_Binding.Register(app);
            PelnoTra_ActionCmdEx_Binding.Register(app);
            PelroTo_DataReader_Binding.Register(app);
            PelroTo_ActionCmdManager_Binding.Register(app);
            PelroTo_ActionCmdInstance_Binding.Register(app);
            System_Boolean_Array_Binding.Register(app);
            System_Byte_Array_Binding.Register(app);
            System_Action_2_UInt64_List_1_Vector2_Binding.Register(app);
            PelroTo_ResourceCache_Binding.Register(app);
            System_Collections_Generic_List_1_SkillCDItem_Binding.Register(app);
            PelnoTra_SkillCDItem_Binding.Register(app);
            URandom_ShuffleBagCollection_1_Single_Binding.Register(app);
            UnityRandom_Binding.Register(app);
            Common_GlobalBuffer_1_Int32_Binding.Register(app);
            PelroTo_PlayAnimParams_Binding.Register(app);
            Common_GlobalBuffer_1_UInt32_Binding.Register(app);
#endif
            VFXMissile_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            PelroTo_VFX_VFXHelper_Binding_AsyncPlayInfo_Binding.Register(app);
            System_Nullable_1_Vector3_Binding.Register(app);
            PelroTo_TransitionState_Binding.Register(app);
#endif
            PelroTo_SceneGfxController_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Common_Global_Binding.Register(app);
#endif
            PelnoTra_MonsterSkin_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            PelroTo_VFX_VFXPlayParams_Binding.Register(app);
#endif
            SolriTra_ShaderCache_Binding.Register(app);
            PelnoTra_NpcSkin_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            SolriTra_GlobalDefine_Binding.Register(app);
            Common_GlobalBuffer_1_PatrolPointNode_Binding.Register(app);
            System_Collections_Generic_List_1_PatrolPointNode_Binding.Register(app);
            System_Collections_Generic_HashSet_1_Object_Binding.Register(app);
            SceneElement_PatrolPointNode_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_SValue_Binding.Register(app);
            Common_SValue_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_SValue_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_SValue_Binding.Register(app);
            System_Collections_Generic_List_1_JSONObject_Binding.Register(app);
            WingAnimationController_Binding.Register(app);
#endif
            PelnoTra_PetSkin_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_List_1_PFSMState_Binding.Register(app);
            System_Collections_Generic_List_1_Entity_Binding.Register(app);
#endif
            PelnoTra_RoleSkin_Binding_EquipExtraData_Binding.Register(app);
            PelnoTra_VisualEquip_Binding.Register(app);
            PelnoTra_RoleSkin_Binding_VehicalInfo_Binding.Register(app);
            PelnoTra_RoleSkin_Binding_Passenger_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            CalraBex_FuncClosure_Binding.Register(app);
            System_Collections_Generic_Queue_1_FuncClosure_Binding.Register(app);
            GlobalAmbientModifier_Binding.Register(app);
            System_Action_3_List_1_ILTypeInstance_Int32_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Type_List_1_ILTypeInstance_Binding.Register(app);
            System_Func_2_ILTypeInstance_ILTypeInstance_Binding.Register(app);
            PelnoTra_TailsmanSkin_Binding.Register(app);
            MixCurve_Binding.Register(app);
            EasyMath_Binding_ComplexCurve_Binding.Register(app);
            Common_Math2d_Binding_Sector_Binding.Register(app);
            Common_Math2d_Binding_Obb_Binding.Register(app);
            PelnoTra_TailsmanCodeGen_Binding.Register(app);
#endif
            PelnoTra_RoleSkin_Binding_MountVisualInfo_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Stack_1_ActionCmd_Binding.Register(app);
            Common_Collections_Generic_Queue_1_ActionCmd_Binding.Register(app);
#endif
            Common_SimplePool_1_ActionCmd_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Common_Collections_Generic_Queue_1_ActionCmd_Binding_Reversed_Iterator_Binding.Register(app);
            Common_Collections_Generic_Queue_1_ActionCmdInstance_Binding_Reversed_Iterator_Binding.Register(app);
            Common_Collections_Generic_Queue_1_ActionCmd_Binding_Iterator_Binding.Register(app);
            System_Collections_Generic_HashSet_1_String_Binding.Register(app);
#endif
            FingerGestures_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            PelnoTra_VFX_MoveTouch_Binding.Register(app);
            UnityEngine_Plane_Binding.Register(app);
            System_Collections_Generic_List_1_RaycastHit_Binding.Register(app);
            System_Collections_Generic_List_1_KeyValuePair_2_String_Int32_Binding.Register(app);
            System_Text_RegularExpressions_Match_Binding.Register(app);
            System_Text_RegularExpressions_GroupCollection_Binding.Register(app);
            Common_GlobalBuffer_1_Camera_Binding.Register(app);
            System_Collections_Generic_List_1_Camera_Binding.Register(app);
            UniLuax_LuaTable_Binding.Register(app);
            System_Collections_Generic_List_1_Action_Binding.Register(app);
#endif
            UniSound_UniSoundBufferEx_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_List_1_USTimelineEvent_Binding.Register(app);
            System_Collections_Generic_List_1_ILRuntimeCrossScript_USEventBaseAdapter_Binding_Adapter_Binding.Register(app);
#endif
            LansaZo_Setup_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Func_2_ILTypeInstance_PlayerActorModel_Binding.Register(app);
#endif
            PelnoTra_MonsterActorModel_Binding.Register(app);
            PelnoTra_NpcActorModel_Binding.Register(app);
            PelnoTra_PetActorModel_Binding.Register(app);
            PelnoTra_PlayerActorModel_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_List_1_KeyValuePair_2_ILTypeInstance_Action_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_ILTypeInstance_Action_Binding.Register(app);
            Common_TypeHelper_Binding.Register(app);
            Common_LuaBehaviour_Binding.Register(app);
            PelroTo_EntityPositionFixer_Binding.Register(app);
#endif
            IxriNix_Gfx_ColorCorrectionSimple_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Common_LuaSerializer_Binding_TransformInfo_Binding.Register(app);
#endif
            IxriNix_Gfx_RadialMotionBlur_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            JaltaVan_USSequencer_Deserializer_Binding.Register(app);
            JaltaVanEx_Core_Extension_Binding.Register(app);
            System_Collections_Generic_LinkedList_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_LinkedListNode_1_ILTypeInstance_Binding.Register(app);
            System_Action_2_ILRuntimeCrossScript_BaseSceneAdapter_Binding_Adapter_ILTypeInstance_Binding.Register(app);
            PelnoTra_TeleportTriggerCD_Binding.Register(app);
#endif
            SceneVFXRoot_Binding.Register(app);
            GlobalSettings_Binding_Camera_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_List_1_SceneGFXInfo_Binding_GFXInfo_Binding.Register(app);
#endif
            SceneGFXInfo_Binding_GFXInfo_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            PelnoTra_AssetsPreloadCache_Binding.Register(app);
            System_Collections_Generic_List_1_Texture2D_Binding.Register(app);
            System_Collections_Generic_List_1_LightmapData_Binding.Register(app);
            UnityEngine_LightmapData_Binding.Register(app);
            UnityEngine_LightmapSettings_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_List_1_UInt64_Binding.Register(app);
            PelroTo_SceneGameObject_Binding.Register(app);
            SceneElement_SceneObject_Binding.Register(app);
            System_Action_1_Transform_Binding.Register(app);
            PelroTo_PrefabLoader_Binding_PostLoadModelInit_Binding.Register(app);
            System_Func_1_ILRuntimeCrossScript_EntityAdapter_Binding_Adapter_Binding.Register(app);
            System_Action_1_ILRuntimeCrossScript_EntityAdapter_Binding_Adapter_Binding.Register(app);
#endif
            IxriNix_Gfx_RippleGen_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            SceneElement_DynamicBlocker_Binding.Register(app);
#endif
            UniSound_SoundFXInstance_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Common_GlobalBuffer_1_Decoration_Binding.Register(app);
            Common_GlobalBuffer_1_CullingBounds_Binding.Register(app);
            System_Collections_Generic_List_1_Decoration_Binding.Register(app);
            CullingBounds_Binding.Register(app);
            System_Collections_Generic_List_1_CullingBounds_Binding.Register(app);
            MathLib_Binding_GPlane_Binding.Register(app);
            Common_GlobalBuffer_1_NpcStub_Binding.Register(app);
            System_Collections_Generic_List_1_NpcStub_Binding.Register(app);
#endif
            SceneElement_NpcStub_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            PelroTo_Shaker_Binding_ZoomTask_Binding.Register(app);
#endif
            CameraLookAt_Binding.Register(app);
            PelnoTra_LODUpdateColddownInfo_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_List_1_LODUpdateColddownInfo_Binding.Register(app);
#endif
            SceneElement_WayPointNode_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UniLua_ILuaAPI_Binding.Register(app);
            PelnoTra_ScenePrefabCacheItem_Binding.Register(app);
            PelnoTra_VFXPrefabCacheItem_Binding.Register(app);
            PelnoTra_SoundPrefabCacheItem_Binding.Register(app);
            System_IO_FileInfo_Binding.Register(app);
            System_IO_FileSystemInfo_Binding.Register(app);
            PelroTo_VFX_BindVFXContainer_Binding.Register(app);
#endif
            PetFPrecondition_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            BehaviorTree_Node_Binding.Register(app);
            BehaviorTree_BTDebugger_Binding.Register(app);
#endif
            BehaviorTree_PrioritySelector_Binding.Register(app);
            BehaviorTree_Sequence_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Common_CommonHelper_ContainerUtils_Binding.Register(app);
            PlayerFPrecondition_Binding.Register(app);
            UIFixedArrayTexture_Binding.Register(app);
            CalraBex_Vector4i_Binding.Register(app);
            System_Collections_Generic_List_1_Type_Binding.Register(app);
            UIEventListenerEx_Binding.Register(app);
            Common_UICustomDataHolderEx_Binding.Register(app);
            TweenWidth_Binding.Register(app);
            TweenHeight_Binding.Register(app);
            System_Net_WebException_Binding.Register(app);
            System_Security_Cryptography_MD5_Binding.Register(app);
            System_Security_Cryptography_HashAlgorithm_Binding.Register(app);
            Common_Collections_Generic_List_1_Transform_Binding.Register(app);
#endif
            WarningField_WarningField_Binding.Register(app);
            WarningField_EntityWarningField_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_UInt64_WarningField_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_WarningField_Binding_ValueCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt64_WarningField_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            System_Func_2_Int32_Int32_Binding.Register(app);
            System_Func_2_ILTypeInstance_Boolean_Binding.Register(app);
            System_Func_3_ILTypeInstance_Int32_Boolean_Binding.Register(app);
            System_Func_3_ILTypeInstance_Object_Boolean_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Int64_Binding.Register(app);
            System_Action_2_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Int32_Binding.Register(app);
            System_Collections_Generic_List_1_Int32_Array_Binding.Register(app);
            System_Collections_Generic_List_1_Func_1_ILTypeInstance_Binding.Register(app);
            System_Func_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_List_1_Func_1_Int32_Binding.Register(app);
            System_Collections_Generic_List_1_Action_1_Single_Binding.Register(app);
            Common_BlockPool_1_Int32_Binding.Register(app);
            Common_BlockPool_1_Vector2_Binding.Register(app);
            Common_BlockPool_1_Vector3_Binding.Register(app);
            Common_BlockPool_1_Vector4_Binding.Register(app);
            Common_BlockPool_1_Color32_Binding.Register(app);
            UniLuax_LuaDatabase_Binding_Query_Binding.Register(app);
            Code_Database_DBCache_Binding.Register(app);
            Code_Database_DBCache_Binding_FieldMask_Binding.Register(app);
            Code_Database_DBLoadedItems_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_Boolean_Binding.Register(app);
            System_Nullable_1_Color_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_TArray_1_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_ILTypeInstance_Binding_ValueCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_ILTypeInstance_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_Int32_Binding_ValueCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_Int32_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            Common_Collections_Generic_Queue_1_ILTypeInstance_Binding_Iterator_Binding.Register(app);
#endif
            Common_BinSerializer_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UniLua_NameFuncPair_Binding.Register(app);
            UniLua_ILuaAuxLib_Binding.Register(app);
            System_IO_MemoryStream_Binding.Register(app);
            System_IO_TextWriter_Binding.Register(app);
            System_Diagnostics_Process_Binding.Register(app);
            System_Diagnostics_ProcessStartInfo_Binding.Register(app);
            System_IO_StreamWriter_Binding.Register(app);
            System_Reflection_PropertyInfo_Binding.Register(app);
            Network_SocketClient_Binding.Register(app);
            System_Collections_Generic_Queue_1_MessageData_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt16_ILTypeInstance_Binding.Register(app);
            Common_FastBinaryWriter_Binding.Register(app);
            Common_FastBinaryReader_Binding.Register(app);
            Network_NetPacker_Binding.Register(app);
            UniLuax_LuaFunctor_Binding.Register(app);
            System_Collections_Generic_HashSet_1_UInt16_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt16_Int32_Binding.Register(app);
            System_Collections_Generic_HashSet_1_UInt32_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Byte_Array_Int32_Binding.Register(app);
            Network_MessageData_Binding.Register(app);
#endif
            Common_RingBuffer_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Common_BlockPool_1_Byte_Binding.Register(app);
            System_Collections_Generic_Queue_1_Network_SocketClient_Binding_DataHeader_Binding.Register(app);
            Network_SocketClient_Binding_DataHeader_Binding.Register(app);
            System_Buffer_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Type_Int32_Binding.Register(app);
            UnityEngine_Texture2D_Binding.Register(app);
            UnityEngine_UI_Graphic_Binding.Register(app);
            UnityEngine_Sprite_Binding.Register(app);
            UnityEngine_UI_Image_Binding.Register(app);
            UnityEngine_UI_Text_Binding.Register(app);
            UnityEngine_Canvas_Binding.Register(app);
#endif
            Globle_GlobleRunState_Binding.Register(app);
            SolriTra_MonoCallTypeGuard_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            CalraBex_MonoSingleton_1_GameObjectPool_Binding.Register(app);
            Singleton_1_FrameTimeStat_Binding.Register(app);
            RayCheckModel_Binding.Register(app);
            SolriTra_FrameTimeStat_Binding.Register(app);
#endif
            Common_SimplePoolSweeper_Binding.Register(app);
            VFXffectData_Binding.Register(app);
            VFXffect_Binding.Register(app);
            ModelInfoData_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            Common_Graphics_RendererInfo_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_Type_Binding.Register(app);
            System_Func_3_GameObject_DataTableEx_MonoBehaviour_Binding.Register(app);
            Common_DataTableEx_Binding.Register(app);
            CalraBex_ProfilerAPI_Binding.Register(app);
#endif
            IxriNix_Gfx_GraphicsUtils_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            DynamicBoneData_Binding.Register(app);
            DynamicBoneColliderData_Binding.Register(app);
#endif
            SolriTra_NativeAPI_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            PreUpdateProxy_Binding.Register(app);
            UpdateProxy_Binding.Register(app);
            LateUpdateProxy_Binding.Register(app);
            GalreRen_Setup_Binding.Register(app);
#endif
            PelroTo_DynamicBone_Binding.Register(app);
            PelroTo_DynamicBoneCollider_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            PelroTo_HWSkinnedMeshRenderer_Binding.Register(app);
            CSharpExtensions_TypeExtensions_Binding.Register(app);
            BaseTFPrecondition_Binding.Register(app);
            RealTime_Binding.Register(app);
#endif
            NotchHelper_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            UniWebView_Binding.Register(app);
            UniWebViewHelper_Binding.Register(app);
#endif
            Sense_Sensor_Binding.Register(app);
#if ILRUNTIME_ALL_BINDINGS
            System_Collections_Generic_Dictionary_2_UInt64_Entity_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Type_List_1_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Type_List_1_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Type_List_1_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding.Register(app);
            Common_UDebug_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Type_String_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Type_String_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Type_String_Binding.Register(app);
            Common_Collections_Generic_Queue_1_SkillCDItem_Binding.Register(app);
            Common_Collections_Generic_Queue_1_SkillCDItem_Binding_Iterator_Binding.Register(app);
            System_Action_1_SkillCDItem_Binding.Register(app);
            System_Func_1_SkillCDItem_Binding.Register(app);
            System_Func_2_SkillCDItem_Int32_Binding.Register(app);
            System_Runtime_InteropServices_Marshal_Binding.Register(app);
            System_Func_2_ILTypeInstance_Int32_Binding.Register(app);
#endif

            // These lines run after every Register call, so they read the binders that are
            // attached to the domain at that point. The cast to CLRType throws if the domain
            // resolves the type to something else. The "as" cast leaves the field null if the
            // attached binder is missing or is not the exact generic type.
            s_UnityEngine_Vector3_Binding_Binder = ((CLRType)app.GetType(typeof(UnityEngine.Vector3))).ValueTypeBinder as ValueTypeBinder<UnityEngine.Vector3>;
            // The same caching as for Vector3. If Vector2 has no value-type binder in this domain,
            // this stays null.
            s_UnityEngine_Vector2_Binding_Binder = ((CLRType)app.GetType(typeof(UnityEngine.Vector2))).ValueTypeBinder as ValueTypeBinder<UnityEngine.Vector2>;
            // The same caching as for Vector3. If Quaternion has no value-type binder in this
            // domain, this stays null.
            s_UnityEngine_Quaternion_Binding_Binder = ((CLRType)app.GetType(typeof(UnityEngine.Quaternion))).ValueTypeBinder as ValueTypeBinder<UnityEngine.Quaternion>;
        }

        /// <summary>
        /// Release the CLR binding, please invoke this BEFORE ILRuntime Appdomain destroy
        /// </summary>
        public static void Shutdown(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Drops the cached binders so they do not keep the destroyed domain's type data
            // reachable. The summary asks for this call before the domain is destroyed. A later
            // Initialize on a new domain refills the fields. The app parameter is not used here.
            s_UnityEngine_Vector3_Binding_Binder = null;
            s_UnityEngine_Vector2_Binding_Binder = null;
            s_UnityEngine_Quaternion_Binding_Binder = null;
        }
    }
}
