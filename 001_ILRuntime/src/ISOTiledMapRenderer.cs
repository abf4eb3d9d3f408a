/*
 * Renders a pre-sliced isometric map background as a grid of textured quads on a plane in front of
 * a camera. Its settings come either from a per-map JSON info file or from an ISOMapInfo supplied
 * in memory. Load builds the tile root, an orthographic camera when in edit mode and a post-render
 * callback proxy, then orients the camera from the stored view matrix and calls CreateTiles to
 * make one inactive quad per grid cell. Each Update renders the camera's ISOMapTile-tagged objects
 * with a depth-merge replacement shader into a global texture plus a depth bias, and in play mode
 * it activates only the tiles under the camera's view. Unload reverses Load's keyword and callback
 * changes and destroys the generated objects.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Ares.Internal.JalvirenII;
using CalraBex;
using SolriTra;
using SolriTra.Internal;
using IxriNix.Gfx;
using JetBrains.Annotations;

[ExecuteInEditMode]
public class ISOTiledMapRenderer : MonoSingleton<ISOTiledMapRenderer>
{
	/// <summary>
	/// Holds one map's grid size, tile size, clip planes and camera placement as read from its
	/// info.json, so Load can use them without reading the asset again.
	/// </summary>
	public class ISOMapInfo
	{
		public string m_name;
		public int m_numX;
		public int m_numY;
		/// <summary>
		/// Side length of one square tile in world units; CreateTiles and Update both scale grid
		/// indices by it.
		/// </summary>
		public float m_viewSize;
		public float m_nearClipPlane;
		public float m_farClipPlane;
		public Vector3 m_original;
		public Vector2 m_viewBounds;
		public Matrix4x4 m_viewMatrix;
		public Matrix4x4 m_projMatrix;

		/// <summary>
		/// 取得当前地图对应的预设路径
		/// </summary>
		[NotNull, Pure]
		public static string GetCurrentISOMapPrefabPath(string name = null)
		{
			// A null or empty name falls back to the active scene's name, so every path helper
			// here resolves to the folder of the loaded scene by default.
			if (string.IsNullOrEmpty(name))
			{
				var scn = SceneManager.GetActiveScene();
				name = Path.GetFileNameWithoutExtension(scn.name);
			}
			return string.Format("ISOMap/{0}/SceneRoot.prefab", name);
		}

		/// <summary>
		/// 取得当前地图对应的信息文件路径
		/// </summary>
		[NotNull, Pure]
		public static string GetCurrentISOMapInfoPath(string name = null)
		{
			if (string.IsNullOrEmpty(name))
			{
				var scn = SceneManager.GetActiveScene();
				name = Path.GetFileNameWithoutExtension(scn.name);
			}
			return string.Format("ISOMap/{0}/info.json", name);
		}

		/// <summary>
		/// 当前地图是否有配置信息文件
		/// </summary>
		[NotNull, Pure]
		public static string Exists(string name = null)
		{
			// Returns the path when the info asset exists, otherwise an empty string, so callers
			// test the result for emptiness rather than null.
			var path = GetCurrentISOMapInfoPath(name);
			if (AssetLoader.Exists(path, typeof(TextAsset)))
				return path;
			return string.Empty;
		}

		/// <summary>
		/// 读取当前地图的配置信息
		/// </summary>
		[CanBeNull, Pure]
		public static ISOMapInfo Load(string name = null)
		{
			// Stays null when the asset loads as null, so callers must handle a null result even
			// after the existence check passes.
			ISOMapInfo mapInfo = null;
			var path = GetCurrentISOMapInfoPath(name);
			if (!AssetLoader.Exists(path, typeof(TextAsset)))
				return null;
			var jsonAsset = AssetLoader.Load<TextAsset>(path, default(AssetLoadFlag));
			if (jsonAsset != null)
			{
				mapInfo = new ISOMapInfo();
				// m_name keeps the argument as given, so it is null when the scene-name fallback
				// was used; CreateTiles then also falls back to the active scene for tile paths.
				mapInfo.m_name = name;
				var jsonObject = JSONObject.Create(jsonAsset.text);
				jsonObject.GetField(ref mapInfo.m_numX, "NumX");
				jsonObject.GetField(ref mapInfo.m_numY, "NumY");
				jsonObject.GetField(ref mapInfo.m_viewSize, "ViewSize");
				jsonObject.GetField(ref mapInfo.m_nearClipPlane, "NearClipPlane");
				// Only the far clip plane has a default of 100; the other scalars keep their zero
				// values when their JSON field is absent.
				jsonObject.GetField(ref mapInfo.m_farClipPlane, "FarClipPlane", 100);
				ISOTiledMapRenderer.FromJSON(jsonObject, "Original", out mapInfo.m_original);
				ISOTiledMapRenderer.FromJSON(jsonObject, "ViewBounds", out mapInfo.m_viewBounds);
				ISOTiledMapRenderer.FromJSON(jsonObject, "ViewMatrix", out mapInfo.m_viewMatrix);
				ISOTiledMapRenderer.FromJSON(jsonObject, "ProjMatrix", out mapInfo.m_projMatrix);
			}
			return mapInfo;
		}
	}

	/// <summary>
	/// Reports the clip planes that Load copied from the map info, not the live camera values.
	/// </summary>
	public Vector2 nearFarClipPlanes { get { return new Vector2(m_nearClipPlane, m_farClipPlane); } }

	/// <summary>
	/// Zero means not yet looked up; Load resolves the IDs lazily on its first call and shares them
	/// across instances.
	/// </summary>
	private static int ShaderPropId_ISOLayeredDepth = 0;
	private static int ShaderPropId_ISODepthBias = 0;

	private const string ShaderPath_DepthMerge = "Hidden/Ares/JalvirenII/Scene/tiledmap_depth_merge";
	private const string ShaderReplacement_Tag = "ISOMapTile";

	public float m_localPosX;
	public float m_localPosY;
	[NonSerialized] public Camera m_cameraRef;
	[NonSerialized, HideInInspector] public ISOMapInfo m_info;
	private float m_nearClipPlane = 0;
	private float m_farClipPlane = 0;
	/// <summary>
	/// Distance along the camera's forward axis from m_original at which the tile plane is built.
	/// </summary>
	public float m_depth = 60;
	private Vector3 m_original = Vector3.zero;
	private float m_viewSize = 32f;
	private Vector2 m_viewBounds = Vector2.zero;
	private Matrix4x4 m_viewMatrix = Matrix4x4.identity;
	private Matrix4x4 m_projMatrix = Matrix4x4.identity;
	private GameObject m_tileRoot = null;
	private List<GameObject> m_tiles = new List<GameObject>();
	/// <summary>
	/// Tile rectangle activated in the previous play-mode Update; Update hides tiles that fall
	/// outside the new rectangle, and Unload clears it.
	/// </summary>
	private iRect? m_lastActivedRect = null;
	private Shader m_depthMergeShader = null;
	private RenderTexture m_screenDepthTexture = null;
	private int m_numX = 0, m_numY = 0;

	protected override void OnUninitialize()
	{
		Unload();
	}

	private void OnEnable()
	{
		if (!Application.isPlaying)
			Load();
	}

	private static readonly int[] triangles = new int[] { 0, 3, 1, 0, 2, 3 };
	private static readonly Vector2[] texcoords = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };

	/// <summary>
	/// Any missing field, non-array value or wrong element count yields Vector3.zero rather than an
	/// error.
	/// </summary>
	private static void FromJSON(JSONObject jo, string field, out Vector3 value)
	{
		var fieldJO = jo.GetField(field);
		if (fieldJO != null && fieldJO.IsArray && fieldJO.Count == 3)
			value = new Vector3(fieldJO[0].n, fieldJO[1].n, fieldJO[2].n);
		else
			value = Vector3.zero;
	}

	private static void FromJSON(JSONObject jo, string field, out Vector2 value)
	{
		var fieldJO = jo.GetField(field);
		// Needs exactly two elements; anything else gives Vector2.zero.
		if (fieldJO != null && fieldJO.IsArray && fieldJO.Count == 2)
			value = new Vector3(fieldJO[0].n, fieldJO[1].n);
		else
			value = Vector2.zero;
	}

	private static void FromJSON(JSONObject jo, string field, out Matrix4x4 value)
	{
		var fieldJO = jo.GetField(field);
		// Starts as the zero matrix, so a missing or malformed matrix leaves all sixteen entries
		// zero rather than identity.
		value = Matrix4x4.zero;
		if (fieldJO != null && fieldJO.IsArray && fieldJO.Count == 16)
		{
			// Matrix4x4's integer indexer is column-major, so the JSON array is read column by
			// column: element 4 is row 0 of column 1.
			for (var i = 0; i < 16; i++)
				value[i] = fieldJO[i].n;
		}
	}

	/// <summary>
	/// 取得当前地图对应的信息文件路径
	/// </summary>
	[NotNull, Pure]
	public static string GetCurrentISOMapInfoPath()
	{
		var scn = SceneManager.GetActiveScene();
		var name = Path.GetFileNameWithoutExtension(scn.name);
		return string.Format("ISOMap/{0}/info.json", name);
	}

	/// <summary>
	/// 取得当前地图对应的切片路径
	/// </summary>
	[NotNull, Pure]
	public static string GetCurrentISOMapTilePath(int i, int j, string name = null)
	{
		if (string.IsNullOrEmpty(name))
		{
			var scn = SceneManager.GetActiveScene();
			name = Path.GetFileNameWithoutExtension(scn.name);
		}
		// The file name puts the row index j before the column index i, the same order CreateTiles
		// uses for tile object names.
		return string.Format("ISOMap/{0}/{1}_{2}.png", name, j, i);
	}

	public void Unload()
	{
		// Disables and unhooks only the proxies this class tagged, leaving other
		// CameraCallbackProxy components on the camera untouched.
		if (m_cameraRef != null)
		{
			using (var pooledList = Common.GlobalBuffer<CameraCallbackProxy>.Get())
			{
				m_cameraRef.GetComponents(pooledList);
				for (var i = 0; i < pooledList.Count; i++)
				{
					var proxy = pooledList[i];
					if (proxy != null && proxy.m_usageID == "ISOTiledMapRenderer")
					{
						proxy.enabled = false;
						proxy.onPostRender -= _OnPostRender;
					}
				}
			}
		}
		// Turns off the global keyword that Load turned on.
		Shader.DisableKeyword("_ISO2D_ON");
		if (m_screenDepthTexture != null)
		{
			DestroyImmediate(m_screenDepthTexture);
			m_screenDepthTexture = null;
		}
		// The tiles are children of the root, so destroying it removes every tile, and m_tiles is
		// then only cleared.
		if (m_tileRoot)
		{
			DestroyImmediate(m_tileRoot);
			m_tileRoot = null;
		}
		m_lastActivedRect = null;
		m_tiles.Clear();
	}

	public void Load()
	{
		Shader.EnableKeyword("_ISO2D_ON");
		// Property IDs are needed by MergeDepth and _OnPostRender, both of which can run any time
		// after Load.
		if (ShaderPropId_ISOLayeredDepth == 0)
			ShaderPropId_ISOLayeredDepth = Shader.PropertyToID("_ISOLayeredDepth");
		if (ShaderPropId_ISODepthBias == 0)
			ShaderPropId_ISODepthBias = Shader.PropertyToID("_ISODepthBias");
		// The tile root is made only once, and on that same pass this object is moved under the
		// shared root.
		if (m_tileRoot == null)
		{
			m_tileRoot = new GameObject("[Tiles]");
			m_tileRoot.transform.parent = transform;
			Common.UnityUtils.ResetTransform(m_tileRoot);
			transform.parent = Common.Root.root;
		}
		if (m_cameraRef == null && !Application.isPlaying) // 编辑器模式，构建相机
		{
			// In edit mode every child except the tile root just made above is destroyed before the
			// camera is built, so CreateTiles still finds its root on this pass.
			for (int i = transform.childCount - 1; i >= 0; i--)
				if (transform.GetChild(i).gameObject != m_tileRoot)
					DestroyImmediate(transform.GetChild(i).gameObject);
			// Renames this object to the type name in brackets, so it reads
			// "[ISOTiledMapRenderer]".
			name = string.Format("[{0}]", typeof(ISOTiledMapRenderer).Name);
			var cameraGo = new GameObject("[Camera]");
			// Tagged MainCamera, so lookups of the main camera find this one in edit mode.
			cameraGo.tag = "MainCamera";
			m_cameraRef = cameraGo.AddComponent<Camera>();
			m_cameraRef.orthographic = true;
			m_cameraRef.farClipPlane = GlobalSettings.camera.orthoFarClipPlane;
			m_cameraRef.nearClipPlane = GlobalSettings.camera.orthoNearClipPlane;
			cameraGo.transform.parent = transform;
			Common.UnityUtils.ResetTransform(cameraGo);
		}
		// Reuses an existing tagged proxy if there is one and only adds a new proxy otherwise, so
		// repeated Loads never stack proxies.
		if (m_cameraRef != null)
		{
			CameraCallbackProxy proxy = null;
			using (var callbackList = Common.GlobalBuffer<CameraCallbackProxy>.Get())
			{
				m_cameraRef.GetComponents(callbackList);
				for (var i = 0; i < callbackList.Count; i++)
				{
					var p = callbackList[i];
					if (p != null && p.m_usageID == "ISOTiledMapRenderer")
					{
						// The proxy is reused, not destroyed; removing it causes component
						// compatibility problems.
						p.enabled = true;  // 不能销毁，会有组件兼容问题
						p.onPostRender -= _OnPostRender;
						p.onPostRender += _OnPostRender;
						proxy = p;
						break;
					}
				}
			}
			// A reused proxy is unsubscribed before being subscribed again, so reloading never
			// subscribes _OnPostRender twice to the same proxy.
			if (proxy == null)
			{
				proxy = m_cameraRef.gameObject.AddComponent<CameraCallbackProxy>();
				proxy.m_usageID = "ISOTiledMapRenderer";
				proxy.onPostRender += _OnPostRender;
			}
		}
		if (m_cameraRef == null) return;
		// In-memory info takes priority; the asset path below is read only when m_info is null.
		if (m_info != null) // 直接读取内存数据
		{
			m_numX = m_info.m_numX;
			m_viewSize = m_info.m_viewSize;
			m_numY = m_info.m_numY;
			m_original = m_info.m_original;
			m_viewBounds = m_info.m_viewBounds;
			m_viewMatrix = m_info.m_viewMatrix;
			m_nearClipPlane = m_info.m_nearClipPlane;
			m_farClipPlane = m_info.m_farClipPlane;
			m_projMatrix = m_info.m_projMatrix;

			// The camera clip planes are set only on this path; the asset path fills the fields
			// but leaves the camera's planes as they were.
			m_cameraRef.nearClipPlane = m_info.m_nearClipPlane;
			m_cameraRef.farClipPlane = m_info.m_farClipPlane;

			var cameraTrans = m_cameraRef.transform;
			cameraTrans.position = m_original;
			// Unity view matrices look down negative Z, so rows 0 and 1 give the camera's right
			// and up axes and the negated row 2 gives forward.
			cameraTrans.right = (Vector3)m_viewMatrix.GetRow(0);
			cameraTrans.up = (Vector3)m_viewMatrix.GetRow(1);
			cameraTrans.forward = -(Vector3)m_viewMatrix.GetRow(2);

			CreateTiles();
			Common.UnityUtils.Reset(m_cameraRef.transform);
		}
		else // 读取资源文件
		{
			// Uses the active scene's info path, ignoring any map name.
			var infoPath = GetCurrentISOMapInfoPath();
			if (AssetLoader.Exists(infoPath, typeof(TextAsset)))
			{
				var textAsset = AssetLoader.Load<TextAsset>(infoPath, default(AssetLoadFlag));
				if (textAsset != null)
				{
					var jo = JSONObject.Create(textAsset.text);
					jo.GetField(ref m_numX, "NumX");
					jo.GetField(ref m_numY, "NumY");
					jo.GetField(ref m_viewSize, "ViewSize");
					jo.GetField(ref m_nearClipPlane, "NearClipPlane");
					jo.GetField(ref m_farClipPlane, "FarClipPlane", 100);
					FromJSON(jo, "Original", out m_original);
					FromJSON(jo, "ViewBounds", out m_viewBounds);
					FromJSON(jo, "ViewMatrix", out m_viewMatrix);
					FromJSON(jo, "ProjMatrix", out m_projMatrix);

					var cameraTrans = m_cameraRef.transform;
					cameraTrans.position = m_original;
					cameraTrans.right = (Vector3)m_viewMatrix.GetRow(0);
					cameraTrans.up = (Vector3)m_viewMatrix.GetRow(1);
					cameraTrans.forward = -(Vector3)m_viewMatrix.GetRow(2);

					CreateTiles();
				}
			}
		}
	}

	private static Vector3 WorldSpaceViewLeftBottom(Transform camera, Vector3 original, Vector2 viewBounds, float depth)
	{
		// Moves from the view centre by half the bounds to the left and down, then m_depth along
		// forward. For example, bounds (64, 32) and depth 60 give original − 32·right − 16·up +
		// 60·forward.
		Vector3 result = original;
		Vector3 S1 = camera.right;
		Vector3 S2 = camera.up;
		Vector3 S3 = camera.forward;
		MathLib.ScaleSelf(ref S1, -0.5f * viewBounds.x);
		MathLib.ScaleSelf(ref S2, -0.5f * viewBounds.y);
		MathLib.ScaleSelf(ref S3, depth);
		result += S1 + S2 + S3;
		return result;
	}

	private static Vector3 CameraToWorldOffset(Transform camera, float x, float y, float z = 0)
	{
		// Converts an offset in camera axes (x right, y up, z forward) into a world-space offset.
		Vector3 original = Vector3.zero;
		Vector3 S1 = camera.right;
		Vector3 S2 = camera.up;
		Vector3 S3 = camera.forward;
		MathLib.ScaleSelf(ref S1, x);
		MathLib.ScaleSelf(ref S2, y);
		MathLib.ScaleSelf(ref S3, z);
		original += S1 + S2 + S3;
		return original;
	}

	private static Vector3 WorldToViewSpace(Vector3 worldPos, Transform camera, Vector3 original)
	{
		// Projects the offset from original onto the camera axes, the inverse of
		// CameraToWorldOffset for orthonormal axes.
		var difPos = worldPos - original;
		return new Vector3(Vector3.Dot(camera.right, difPos), Vector3.Dot(camera.up, difPos), Vector3.Dot(camera.forward, difPos));
	}

	private void ClearMeshes()
	{
		if (m_tiles != null)
		{
			for (var i = 0; i < m_tiles.Count; i++)
				DestroyImmediate(m_tiles[i]);
			m_tiles.Clear();
		}
	}

	private void CreateTiles()
	{
		if (m_tileRoot == null)
			return;
		// Rebuilding always drops the previous tiles first, so a second Load does not duplicate
		// the grid.
		ClearMeshes();
		int numX = m_numX, numY = m_numY;
		var triangles = new int[] { 0, 3, 1, 0, 2, 3 };
		var texcoords = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		var cameraTrans = m_cameraRef.transform;
		var tileShader = ShaderCache.Find("Hidden/Ares/JalvirenII/Scene/tiledmap");
		var retVerts = new Vector3[4];
		#region 逻辑
		var worldSpaceLeftBottom = WorldSpaceViewLeftBottom(cameraTrans, m_original, m_viewBounds, m_depth);
		// Vertices are built in world space with each tile at the origin, so this resets the root
		// so the two do not add up.
		Common.UnityUtils.ResetTransform(m_tileRoot);
		try
		{
			// Rows j go up and columns i go right, and tiles are appended row by row, so tile (i,
			// j) lands at index j·numX + i as Update expects.
			for (int j = 0; j < numY; j++)
			{
				var posY = j;
				for (int i = 0; i < numX; i++)
				{
					var go = new GameObject();
					var sb = Common.StringUtils.newStringBuilder;
					sb.Append(j).Append('_').Append(i);
					StringHack.SetObjectName(go, sb);
					// Tiles start hidden; only Update in play mode switches on the ones in view.
					go.SetActive(false);
					go.transform.parent = m_tileRoot.transform;
					go.transform.position = Vector3.zero;
					go.transform.rotation = Quaternion.identity;
					go.transform.localScale = Vector3.one;
					var mesh = new Mesh();
					var posX = i;
					// Vertices are left-bottom, right-bottom, left-top and right-top. With
					// viewSize 32, tile (1, 0) spans 32 to 64 along right and 0 to 32 along up
					// from the left-bottom corner.
					retVerts[0] = worldSpaceLeftBottom + CameraToWorldOffset(cameraTrans, posX * m_viewSize, posY * m_viewSize, 0);
					retVerts[1] = worldSpaceLeftBottom + CameraToWorldOffset(cameraTrans, (posX + 1) * m_viewSize, posY * m_viewSize, 0);
					retVerts[2] = worldSpaceLeftBottom + CameraToWorldOffset(cameraTrans, posX * m_viewSize, (posY + 1) * m_viewSize, 0);
					retVerts[3] = worldSpaceLeftBottom + CameraToWorldOffset(cameraTrans, (posX + 1) * m_viewSize, (posY + 1) * m_viewSize, 0);
					mesh.vertices = retVerts;
					mesh.uv = texcoords;
					// Triangles (0, 3, 1) and (0, 2, 3) split the quad along its left-bottom to
					// right-top diagonal.
					mesh.triangles = triangles;
					mesh.RecalculateBounds();
					go.AddComponent<MeshFilter>().sharedMesh = mesh;
					var mr = go.AddComponent<MeshRenderer>();
					var mat = new Material(tileShader);
					mr.sharedMaterial = mat;
					if (m_tiles == null)
						m_tiles = new List<GameObject>();
					m_tiles.Add(go);
					var tile = go.AddComponent<ISOMapTile>();
					// The ISOMapTile component gets the path of this cell's image, named
					// row_column under the map folder.
					tile.m_path = ISOTiledMapRenderer.GetCurrentISOMapTilePath(i, j, m_info != null ? m_info.m_name : null);
				}
			}
		}
		catch (Exception e)
		{
			// A failure stops the loop but keeps the tiles already added to m_tiles and
			// m_tileRoot.
			Debug.LogException(e);
		}
		#endregion
	}

	private void MergeDepth()
	{
		// The shader and the texture are made once and reused on later frames.
		if (m_depthMergeShader == null)
			m_depthMergeShader = ShaderCache.Find(ShaderPath_DepthMerge);
		if (m_screenDepthTexture == null)
		{
			// Sized to the screen when first created, with no depth buffer, as ARGB32.
			m_screenDepthTexture = new RenderTexture(Screen.width, Screen.height, /*depthBuffer*/0, RenderTextureFormat.ARGB32);
			m_screenDepthTexture.Create();
		}
		// The camera's target, clear flags and background are saved and restored in finally, so
		// its normal rendering is unchanged even if the replacement render throws.
		var preCamRT = m_cameraRef.targetTexture;
		var preClearFlags = m_cameraRef.clearFlags;
		var preBgColor = m_cameraRef.backgroundColor;
		try
		{
			m_cameraRef.backgroundColor = Color.white;
			m_cameraRef.clearFlags = CameraClearFlags.SolidColor;
			m_cameraRef.targetTexture = m_screenDepthTexture;
			// Only objects whose shader carries the ISOMapTile tag are drawn, with the depth-merge
			// shader, over a white background.
			m_cameraRef.RenderWithShader(m_depthMergeShader, ShaderReplacement_Tag);
		}
		finally
		{
			m_cameraRef.backgroundColor = preBgColor;
			m_cameraRef.targetTexture = preCamRT;
			m_cameraRef.clearFlags = preClearFlags;
		}
		// Published globally so other shaders can sample the merged tile depth until _OnPostRender
		// replaces it.
		Shader.SetGlobalTexture(ShaderPropId_ISOLayeredDepth, m_screenDepthTexture);

		// dis is how far the camera has moved along its forward axis from the map's original
		// point.
		var tpos = m_cameraRef.transform.position - m_original;
		var dis = Vector3.Dot(tpos, m_cameraRef.transform.forward);

		var g1 = new Vector3(0, 0, -dis);
		// The point (0, 0, −dis) lies dis units ahead in view space; projecting it with the map's
		// GPU projection gives the clip-space depth used as the bias. A camera 10 units ahead
		// projects (0, 0, −10).
		var pm = GL.GetGPUProjectionMatrix(m_projMatrix, false);
		var npos = pm.MultiplyPoint(g1);
		Shader.SetGlobalFloat(ShaderPropId_ISODepthBias, npos.z);
	}

	private void Update()
	{
		if (!m_cameraRef || m_tiles == null || m_tiles.Count == 0)
			return;
		// The depth merge runs every frame, in edit mode too, before any culling.
		MergeDepth();
		var cameraTrans = m_cameraRef.transform;
		#region 更新一次相机位置，用于剪切测试
		// In edit mode the camera is placed from the inspector offsets m_localPosX and
		// m_localPosY, measured along the camera axes from m_original.
		if (!Application.isPlaying)
		{
			var localOffset = CameraToWorldOffset(cameraTrans, m_localPosX, m_localPosY, 0);
			cameraTrans.position = m_original + localOffset;
		}

		#endregion
		// corigin is the map's left-bottom corner in the camera plane, so view-space coordinates
		// from it are grid positions.
		var centerOffset = CameraToWorldOffset(cameraTrans, m_viewBounds.x * 0.5f, m_viewBounds.y * 0.5f, 0);
		var corigin = m_original - centerOffset;
		var obLB = WorldToViewSpace(cameraTrans.position, cameraTrans, m_original);
		Vector2 half;
		// Half extents of the orthographic view in world units: orthographic size vertically,
		// times aspect horizontally.
		half.x = m_cameraRef.aspect * m_cameraRef.orthographicSize;
		half.y = m_cameraRef.orthographicSize;
		var wsHalfOffset = CameraToWorldOffset(cameraTrans, half.x, half.y, 0);
		Vector3 startWP = cameraTrans.position - wsHalfOffset, stopWP = cameraTrans.position + wsHalfOffset;
		var lb = WorldToViewSpace(startWP, cameraTrans, corigin);
		var rt = WorldToViewSpace(stopWP, cameraTrans, corigin);
		var r_viewSize = 1f / m_viewSize;
		// Flooring maps the view corners to tile indices. With viewSize 32, bounds (256, 128), the
		// camera at original, size 16 and aspect 2, lb is (96, 48) and rt is (160, 80), giving
		// tiles 3 to 5 across and 1 to 2 up.
		int fromX = (int)Mathf.FloorToInt(lb.x * r_viewSize);
		int fromY = (int)Mathf.FloorToInt(lb.y * r_viewSize);
		int toX = (int)Mathf.FloorToInt((rt.x) * r_viewSize);
		int toY = (int)Mathf.FloorToInt((rt.y) * r_viewSize);

		// In edit mode the visible tile set is never changed.
		if (!Application.isPlaying)
			return;
		// Clamping keeps the indices inside the grid when the view reaches past the map edges.
		fromX = Mathf.Clamp(fromX, 0, m_numX - 1);
		toX = Mathf.Clamp(toX, 0, m_numX - 1);
		fromY = Mathf.Clamp(fromY, 0, m_numY - 1);
		toY = Mathf.Clamp(toY, 0, m_numY - 1);
		var rect = new iRect() { left = fromX, right = toX, bottom = fromY, top = toY };
		// Tiles that were active last frame but lie outside the new rectangle are hidden.
		if(m_lastActivedRect != null && m_lastActivedRect.HasValue)
		{
			var lastRect = m_lastActivedRect.Value;
			for (int j = lastRect.bottom; j <= lastRect.top; j++)
			{
				for (int i = lastRect.left; i <= lastRect.right; i++)
				{
					if (!rect.Contains(i, j))
					{
						var index = j * m_numX + i;
						var go = m_tiles[index];
						if (go.activeSelf)
							go.SetActive(false);
					}
				}
			}
		}

		var localPos = cameraTrans.position - m_original;
		// Each visible tile is moved by the camera's forward displacement from original, so the
		// plane stays m_depth in front of the camera as it moves.
		var newPos = cameraTrans.forward * Vector3.Dot(localPos, cameraTrans.forward);
		for (int j = fromY; j <= toY; j++)
		{
			for (int i = fromX; i <= toX; i++)
			{
				var index = j * m_numX + i;
				var go = m_tiles[index];
				go.transform.position = newPos;
				if (!go.activeSelf)
					go.SetActive(true);
			}
		}
		// Remembered so the next frame can hide tiles that leave the view.
		m_lastActivedRect = rect;
	}

	/// <summary>
	/// Inclusive tile-index rectangle with bottom at or below top, as Update fills it.
	/// </summary>
	private struct iRect
	{
		public int left, top, right, bottom;
		public bool IsValid() { return right > left && bottom > top; }
		public bool Contains(int x, int y)
		{
			return x >= left && x <= right && y >= bottom && y <= top;
		}
	}

	private void _OnPostRender()
	{
		// After this camera finishes rendering, the layered-depth global is reset to the white
		// texture, so later rendering samples white instead of the merged depth.
		Shader.SetGlobalTexture(ShaderPropId_ISOLayeredDepth, Texture2D.whiteTexture);
	}

}
