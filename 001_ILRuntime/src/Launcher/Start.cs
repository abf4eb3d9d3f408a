/*
 * Unity entry component for the launcher. Awake copies the inspector switches into static and
 * singleton settings, sets up logging, frame rate, random seeds and update registers, then starts
 * the _Loading coroutine. That coroutine shows the health notice and logo, waits until resources
 * and language config are ready, and creates the [UpdateRoot] object with an UpdateCenter. When
 * the update system reports completion, LaunchGame loads the decoded hot-update assembly through
 * DLLLoader and invokes Game.Main.Create in the ILRuntime domain. Update, pause, quit and destroy
 * events are forwarded to m_main when it is set.
 */
using UnityEngine;
using System;
using System.Threading;
using Common;
using CalraBex;
using Selrifen.Update;
using SolriTra;
using LoginModule;
using System.Collections;
using UnityEngine.Video;
using Raldania.Start;

namespace Launcher
{
	public class Start : MonoBehaviour
	{
		/// <summary>
		/// Inspector switches; Awake copies them into static fields and other systems, so changing
		/// them after Awake does not update those copies.
		/// </summary>
		public bool m_editorUseBundle;
		public bool m_editorUseUpdate;
		public bool m_editorDebug;
		public bool m_disableVoiceSDK;
		public bool m_enableISOTiledMap;
		public bool m_forceUsePCLogin = true;


		public static bool EditorUseBundle = false;
		public static bool ForceUsePCLogin = false;

		
		[SerializeField]
		private bool m_useInternalNet = true;
		public static bool UseInternalNet = true;

		private static bool EnableISOTiledMap = false;


		private bool m_permittingIsDone = false;

		void Awake()
		{
			SetOrientation();

			Utils.SaveMainThreadId();
			
			Application.runInBackground = true;

			UseInternalNet = m_useInternalNet;
			LogFile.Instance.enable = UnityEngine.Debug.isDebugBuild;
			
			DefaultResources.useBundle = m_editorUseBundle;
			DefaultResources.useUpdate = m_editorUseUpdate;
			Start.EditorUseBundle = m_editorUseBundle;
            Start.ForceUsePCLogin = m_forceUsePCLogin;
			EnableISOTiledMap = m_enableISOTiledMap;
			//开关热更资源功能，打包时需要关闭该开关
			UpdateSystem.Instance.UseUpdateFlow = m_editorUseUpdate;
			
			GameStart.Instance.DisableVoiceSDK = m_disableVoiceSDK;
			
			transform.parent = Root.root;
			name = "[Main]";// prevent name match with HDConsole root object.

			// Keeps the device screen from dimming while the game runs.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			
			this.Initialize();
			StartCoroutine(this._Loading());
		}
		
		private void Initialize()
		{
			UnityUtils.RegisterLogCallback();
			
			// hack 2016年9月7日12:57:08
			Utils.SRand(DateTime.Now.Second);
			
			// set to the only frame rate value). maybe add a better way to improve perfermance.
			Application.targetFrameRate = 30;
			
			Application.runInBackground = true;

			SetRandomSeed();

			HideFlags flags;
			// Ensures Root.root has a UIPanel, then hides it from the inspector and disables it,
			// keeping any hide flags it already had.
			var panel = UnityUtils.RequireComponent<UIPanel>(Root.root.gameObject);
			flags = panel.hideFlags;
			panel.hideFlags = flags | HideFlags.HideInInspector;
			panel.enabled = false;

            FingerGesturesInitializer.Create();
			UnityThreadHelper.EnsureHelper(false);

			// Installs the register lists of the three proxies as UnityUtils' global pre-update,
			// update and late-update registers.
			UnityUtils.SetGlobalPreUpdateRegister(PreUpdateProxy.GetRegs());
			UnityUtils.SetGlobalUpdateRegister(UpdateProxy.GetRegs());
			UnityUtils.SetGlobalLateUpdateRegister(LateUpdateProxy.GetRegs());
		}

		void Uninitialize()
		{
			FingerGesturesInitializer.Destroy();
			UnityThreadHelper.Destroy();
		}

		void SetRandomSeed()
		{
			// only for test, it's name is devicetoken ...
			string seed = "";
			int s = 0;
			if (!string.IsNullOrEmpty(seed)) {
				s = seed.GetHashCode();
			}
			// The seed is the whole seconds elapsed since a fixed reference time, truncated to
			// int, plus the seed string's hash when it is nonempty; a launch one second later gets
			// a different seed.
			UnityEngine.Random.InitState((int)(DateTime.Now - new DateTime(2017, 1, 1)).TotalSeconds + s);
		}

		void SetOrientation()
		{
			// Only on Android: logs the reported orientation and turns off all four autorotate
			// directions, so the screen stays in its current orientation.
			if (Application.platform == RuntimePlatform.Android)
			{
				// used to fix unity bug that Screen.orientaion is not correct at game launching.
				ScreenOrientation orientation = Screen.orientation;
				UnityEngine.Debug.LogFormat("Screen.orientation:{0}", orientation);
				LogFile.Instance.Log("Screen.orientation:{0}", orientation);
				Screen.autorotateToLandscapeLeft = false;
				Screen.autorotateToLandscapeRight = false;
				Screen.autorotateToPortrait = false;
				Screen.autorotateToPortraitUpsideDown = false;
			}
		}

		void InitHDGRemoteDebug()
		{
		}

	    IEnumerator _Loading()
        {
            // Local XML is parsed before anything else; language loading then runs as a separate
            // coroutine while the notice and logo play.
            yield return GameStart.Instance.LoadAndParseLocalXML();
            StartCoroutine(Updatelanguage.LoadUpdateLanguage());
            var res = MonoSingleton<DefaultResources>.sharedInstance;
            
            //显示健康公告
            yield return LoadHealthyNotice();

            //默认显示中文
            GlobalStatus.curAssetVariant = string.Format("Localize/{0}/{1}", LocaleX.DistributionRegion.China.ToString(), LocaleX.Language.zh.ToString());
		
            GameStart.Instance.AgreePrivacy=true;
            yield return StartCoroutine(LoadGameLogo(GameStart.Instance.AgreePrivacy));
            GameStart.Instance.LoadGameLaunchBg();
            //等待资源初始化资源系统完成，同时加载语言配置文件
            do
            {
                yield return new WaitForEndOfFrame();
            }
            while (res.status != DefaultResources.Status.Ready || !Updatelanguage.LoadLanguageCofigFinished||GameStart.Instance.AgreePrivacy==false);
            
            yield return new WaitForEndOfFrame();
			
            // The callback is registered before UpdateCenter is created, so completion of the
            // update flow reaches LaunchGame; the [UpdateRoot] object survives scene loads.
            UpdateSystem.Instance.RegisterEnterGame(OnEndAppUpdateCallback);
            var appUpdateObjch = new GameObject { name = "[UpdateRoot]" };
            appUpdateObjch.AddComponent<UpdateCenter>();
            DontDestroyOnLoad(appUpdateObjch);
		}

		
		/// <summary>
		/// Plays Resources/Default/Video/start on a new camera's far plane when the clip exists,
		/// polling every 0.01 s and stopping once the player reports paused.
		/// </summary>
		IEnumerator LoadLaunchVideo()
		{
			VideoClip videoClip = null;
            videoClip = Resources.Load<VideoClip>("Default/Video/start");
				if(videoClip != null)
				{
					GameObject cameraObject = new GameObject("VideoCamera");
					GameObject videoPlayerObject = new GameObject("VideoPlayer");
					Camera camera = cameraObject.AddComponent<Camera>();
					VideoPlayer videoPlayer = videoPlayerObject.AddComponent<VideoPlayer>();
					
					camera.backgroundColor = new Color(0, 0, 0, 1);
					videoPlayer.source = VideoSource.VideoClip;
					videoPlayer.clip = videoClip;
					videoPlayer.playOnAwake = true;
					videoPlayer.waitForFirstFrame = true;
					videoPlayer.isLooping = false;
					videoPlayer.playbackSpeed = 1.0f;
					videoPlayer.renderMode = VideoRenderMode.CameraFarPlane;
                    videoPlayer.aspectRatio = VideoAspectRatio.FitOutside; //以适应视频长宽比的方式地将视频放在屏幕上 
					videoPlayer.targetCamera = camera;
					videoPlayer.Play();
					
					while (true) {
						if (videoPlayer.isPaused) {
							videoPlayer.Stop();
							break;
						}
						
						yield return new WaitForSeconds(0.01f);
					}
				}
			
			yield break;
		}

		
		IEnumerator LoadGameLogo(bool agreePrivacy)
		{
			var logo = GameStart.Instance.LoadGameLogo();
			yield return 0;
			
			#region [UIRoot] Fit screen
			// The logo's parent UIRoot, if any, is handed to GameStart and moved to the position
			// of the update UIRoot, which is loaded from Resources and fitted for screen notches.
			var root = logo != null ? logo.transform.parent.GetComponent<UIRoot>() : null;
			if (root != null)
				GameStart.Instance.SetUIRoot(root);
			var uiRoot = UpdateCenter.LoadPrefabFromResources("Launcher/AppUpdater/UIRoot/UIRoot", "[UIRootForUpdate]").GetComponent<UIRoot>();
			if (root != null)
				root.transform.position = uiRoot.transform.position;
			NotchHelper.FitNotchUIRoot(uiRoot);
			#endregion
			#region 显示LOGO
			if (logo != null)
			{
				// The tint rises from black to white by 0.02 per 0.01 s step, about 50 steps,
				// holds 2 s once it reaches 1, then falls back to black the same way; alpha stays
				// 1 throughout.
				Color logoAlpha = new Color(0, 0, 0, 1);
				while (logoAlpha.r < 1)
				{
					logoAlpha.r += 0.02f;
					logoAlpha.g += 0.02f;
					logoAlpha.b += 0.02f;
					logo.color = logoAlpha;
					if (logoAlpha.r >= 1)
					{
						yield return new WaitForSeconds(2f);
					}
					else
					{
						yield return new WaitForSeconds(0.01f);
					}
				}
				
				while (logoAlpha.r > 0)
				{
					logoAlpha.r -= 0.02f;
					logoAlpha.g -= 0.02f;
					logoAlpha.b -= 0.02f;
					logo.color = logoAlpha;
					yield return new WaitForSeconds(0.01f);
					
				}
			}
			#endregion
			yield break;
		}
		
		
		/// <summary>
		/// 显示健康公告.
		/// 健康公告就是带提示语的白纸
		/// </summary>
		/// <returns>The healthy notice.</returns>
		IEnumerator LoadHealthyNotice()
		{
			GameStart.Instance.LoadHealthy();
			yield return new WaitForSeconds(3.5f);
		}

		void OnEndAppUpdateCallback()
		{			
			Debug.Log("Update Finished. cur therad num = " + Thread.CurrentThread.ManagedThreadId);
			LaunchGame();
		}
		
		/// <summary>
		/// Scans the assembly's types in order and returns a new instance of the first type named
		/// Main that implements IMonoBehaviour, or null if none matches; Activator.CreateInstance
		/// needs a public parameterless constructor.
		/// </summary>
		private static IMonoBehaviour _CallMain(System.Reflection.Assembly assembly)
		{
			IMonoBehaviour _ret = null;
			foreach (Type type in assembly.GetTypes())
			{
				if (type.Name == "Main" && type.GetInterface("IMonoBehaviour") != null)
				{
					IMonoBehaviour obj = Activator.CreateInstance(type) as IMonoBehaviour;
					if (obj != null) {
						_ret = obj; break;
					}
				}
			}
			return _ret;
		}

		/// <summary>
		/// Game logic object that receives forwarded Unity events; every forwarder checks it for
		/// null first.
		/// </summary>
		private IMonoBehaviour m_main = null;

		public void OnDestroy()
		{
			if (null != m_main)
			{
				m_main.OnDestroy();
			}
		}

		public void Update()
		{
			if (null != m_main)
			{
				m_main.Update();
			}

			// Pumps UnityThreadHelper every frame, whether or not m_main is set.
			UnityThreadHelper.Instance.Update();
		}

		void OnApplicationQuit()
		{
			// Shutdown work happens only when ChanelDifine.isQuitGame is true; otherwise quitting
			// skips it entirely.
			if(false == ChanelDifine.isQuitGame)
				return;

			// Garbage collection with finalizers is forced before the logic quits, after it, and
			// after Uninitialize tears down the gesture and thread helpers.
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();

			if (null != m_main)
			{
				m_main.OnApplicationQuit();
			}

			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();

			Uninitialize();

			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
		}

		void OnApplicationPause(bool status)
		{
			if (null != m_main)
			{
				m_main.OnApplicationPause(status);
			}
		}

		private void LaunchGame()
		{
			UnityEngine.Debug.Log("LaunchGame 00000");

			// Setup must precede Load so the assembly path uses the streaming-assets folder.
			DLLLoader.Setup();
			DLLLoader.Load();

            // Enters hot-update code by calling the static Create method of Game.Main inside the
            // ILRuntime AppDomain, with no instance or arguments.
            ILRunTimeAgent.AppDomain.Invoke("Game.Main", "Create", null, null);
		}
	}
}
