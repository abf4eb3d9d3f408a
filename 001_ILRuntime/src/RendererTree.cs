/*
 * Builds an octree over the renderers under a transform. Build first collects each renderer whose
 * longest bounds axis lies in the size range, grows a world box around them and makes that box a
 * cube. It then splits nodes depth-first from a stack. Each renderer moves into the first child
 * octant that fully contains it; renderers that fit no octant, or whose node may not split
 * further, stay in that node's list. Working dictionaries are pooled and reused during the build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Profiling = UnityEngine.Profiling.Profiler;

public class RendererTree
{

	/// <summary>
	/// Limits for Build; rendererSizeRange.x and .y are the smallest and largest accepted length of
	/// a renderer's longest bounds axis, both inclusive.
	/// </summary>
	[Serializable]
	public struct BuildArgs
	{
		[Range(1, 8)]
		public int maxDepth; //数结构最大深度
		[Range(1, 10)]
		public float minNodeSize; //节点集合包围盒的最小尺寸
		[Range(1, 100)]
		public float minNodeRendererNum; //节点中Renderer的最小个数
		public Vector2 rendererSizeRange;//剔除掉体积过大和过小的Renderer

		public static readonly BuildArgs Default = new BuildArgs() {
																	maxDepth = 8,
																	minNodeSize = 10.0f,
																	minNodeRendererNum = 5,
																	rendererSizeRange = new Vector2(0.0f, 10.0f)
																};
	}


	/// <summary>
	/// children holds only octants that received a renderer and stays null when none did; renderers
	/// holds those no child could fully contain.
	/// </summary>
	public class Node
	{
		public int depth;
		public Bounds aabb;
		public Vector3[] aabb_vertices = new Vector3[8];
		public float aabb_radius;
		public List<RendererInfo> renderers;
		public List<Node> children;
	}

	public class RendererInfo
	{
		public Renderer renderer;
		public Bounds bounds;
		public float bounds_radius;
		public Vector3[] bounds_vertices;
		//上一次Touch的时间，用于Trim
		internal float lastTouchTime;

		/// <summary>
		/// Caches the renderer's world bounds, their eight corners and the half-diagonal radius at
		/// creation: extents (1,2,2) give a radius of 3.
		/// </summary>
		internal RendererInfo(Renderer _renderer)
		{
			renderer = _renderer;
			lastTouchTime = 0.0f;
			bounds = renderer.bounds;
			bounds_vertices = new Vector3[8];
			Bounds_GetVertices(ref bounds, ref bounds_vertices);

			var extents = bounds.extents;
			bounds_radius = extents.magnitude;
		}
	}

	static void Bounds_GetVertices(ref Bounds bounds, ref Vector3[] vertices)
	{
		//获取AABB包围盒顶点世界坐标
		//    Position(P)      xRange    yRange    zRange
		//  P0(xmin,ymin,zmin) -1  -1  -1
		//  P1(xmax,ymin,zmin)  1  -1  -1
		//  P2(xmin,ymax,zmin) -1   1  -1
		//  P3(xmax,ymax,zmin)  1   1  -1
		//  P4(xmin,ymin,zmax) -1  -1   1
		//  P5(xmax,ymin,zmax)  1  -1   1
		//  P6(xmin,ymax,zmax) -1   1   1
		//  P7(xmax,ymax,zmax)  1   1   1

		Vector3 p0 = bounds.min;
		Vector3 p7 = bounds.max;

		vertices[0] = p0;
		vertices[1] = new Vector3(p7.x, p0.y, p0.z);
		vertices[2] = new Vector3(p0.x, p7.y, p0.z);
		vertices[3] = new Vector3(p7.x, p7.y, p0.z);
		vertices[4] = new Vector3(p0.x, p0.y, p7.z);
		vertices[5] = new Vector3(p7.x, p0.y, p7.z);
		vertices[6] = new Vector3(p0.x, p7.y, p7.z);
		vertices[7] = p7;
	}


	static bool ContainBounds(ref Bounds bounds, ref Bounds target)
	{
		// Two opposite corners inside an axis-aligned box put the whole target box inside it.
		return bounds.Contains(target.min) && bounds.Contains(target.max);
	}

	static bool RendererFilter(Renderer renderer, ref BuildArgs args)
	{
		var xyz = renderer.bounds.size;
		var maxsz = Mathf.Max(Mathf.Max(xyz.x, xyz.y), xyz.z);
		// With the default range (0,10), a renderer sized (2,12,3) has a longest axis of 12 and is
		// dropped.
		if (maxsz < args.rendererSizeRange.x) return false;
		if (maxsz > args.rendererSizeRange.y) return false;
		return true;
	}

	public static Node Build(Transform input, BuildArgs args)
	{
		Dictionary<Renderer, RendererInfo> allRendererSet = null;
		Vector3 _worldMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 _worldMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);


		//扫一遍所有Renderer信息，用于构建场景AABB包围盒
		Common.UnityUtils.WalkHierarchy(input, t =>
		{
			var br = t.GetComponent<Renderer>();
			if (br != null) {
				if (!RendererFilter(br, ref args)) //过滤掉那些太小的物件
					return true;

				var b = br.bounds;
				var min = b.min;
				var max = b.max;
				if (min.x < _worldMin.x) _worldMin.x = min.x;
				if (min.y < _worldMin.y) _worldMin.y = min.y;
				if (min.z < _worldMin.z) _worldMin.z = min.z;
				if (max.x > _worldMax.x) _worldMax.x = max.x;
				if (max.y > _worldMax.y) _worldMax.y = max.y;
				if (max.z > _worldMax.z) _worldMax.z = max.z;

				if (allRendererSet == null)
					allRendererSet = new Dictionary<Renderer, RendererInfo>();

				allRendererSet.Add(br, new RendererInfo(br));
			}
			return true;
		});

		// Null when no renderer passes the filter.
		if (allRendererSet == null || allRendererSet.Count == 0)
			return null;


		var _dictPool = new List<Dictionary<Renderer, RendererInfo>>();

		//重用字典
		Func<Dictionary<Renderer, RendererInfo>> createDict = () =>
		{
			var last = _dictPool.Count - 1;
			if (last >= 0) {
				var set = _dictPool[last];
				_dictPool.RemoveAt(last);
				return set;
			}
			return new Dictionary<Renderer, RendererInfo>();
		};
		//回收字典
		Action<Dictionary<Renderer, RendererInfo>> recycleDict = s =>
		{
			s.Clear();
			_dictPool.Add(s);
		};


		Bounds bounds = new Bounds();
		Vector3 newAABB_center = Vector3.zero;

		var childContainer = new List<Node>(8);

		//构建根节点
		var rootNode = new Node();
		{
			rootNode.depth = 0;
			rootNode.aabb = new Bounds();
			rootNode.aabb.SetMinMax(_worldMin, _worldMax);

			//保证绝对均衡的八叉树，将场景包围盒归一化为正方体
			var extents = rootNode.aabb.size;
			// A world box sized (40,10,20) becomes a 40-unit cube on the same center.
			float maxExtents = Mathf.Max(extents.x, extents.y);
			maxExtents = Mathf.Max(maxExtents, extents.z);

			rootNode.aabb = new Bounds(rootNode.aabb.center, Vector3.one * maxExtents);
			// Half the cube's diagonal: a 40-unit cube gives about 34.6.
			rootNode.aabb_radius = rootNode.aabb.extents.magnitude;

			Bounds_GetVertices(ref rootNode.aabb, ref rootNode.aabb_vertices);
		}

		// Each entry pairs a node with the renderers still to place beneath it; popping the most
		// recently pushed child makes the walk depth-first.
		var qset = new Stack<KeyValuePair<Node, Dictionary<Renderer, RendererInfo>>>();
		var removeSet = new List<Renderer>();
		qset.Push(new KeyValuePair<Node, Dictionary<Renderer, RendererInfo>>(rootNode, allRendererSet));

		do {
			var pair = qset.Pop();
			var iterNode = pair.Key;
			var iterRendererSet = pair.Value;

			if (iterRendererSet != null) {
				childContainer.Clear();

				//8个子节点
				if (iterNode.depth < args.maxDepth &&
					!(iterRendererSet.Count <= args.minNodeRendererNum) &&
					!(iterNode.aabb_radius < args.minNodeSize)) {

					// Reached only while depth is under maxDepth, more than minNodeRendererNum
					// renderers remain, and the node's radius (not its side) reaches minNodeSize.
					// With the defaults, five renderers stay in one node.
					Vector3 centerPos = iterNode.aabb.center;
					// Octants have half the parent's extents, so each child center sits a quarter
					// side from the parent center along each axis.
					Vector3 extPos = iterNode.aabb.extents * 0.5f;

					//顺序需要按照划分空间的顺序来，则按照-x,+x,-y,+y,-z,+z的顺序
					//depth0: 前左下

					//切分成子节点
					for (int i = -1; i <= 1 && iterRendererSet != null; i += 2) {
						for (int j = -1; j <= 1 && iterRendererSet != null; j += 2) {
							for (int k = -1; k <= 1 && iterRendererSet != null; k += 2) {
								newAABB_center = centerPos + new Vector3(extPos.x * k, extPos.y * j, extPos.z * i);
								bounds.center = newAABB_center;
								bounds.extents = extPos;

								Node childNode = null;
								Dictionary<Renderer, RendererInfo> childRendererSet = null;
								//分离子节点 只需要处理能包含在bounds内的，不相交的和完全包住的先不处理；
								foreach (var rendererPair in iterRendererSet) {
									var rendererBounds = rendererPair.Key.bounds;
									// The first octant that fully contains a renderer claims it
									// and later octants never see it, so a renderer straddling a
									// split plane stays with this node.
									if (ContainBounds(ref bounds, ref rendererBounds)) {

										// Nodes are made lazily, so an octant that contains
										// nothing gets no node.
										if (childNode == null) {
											childNode = new Node();
											childNode.depth = iterNode.depth + 1;
											childNode.aabb = bounds;
											childNode.aabb_radius = bounds.extents.magnitude;
											Bounds_GetVertices(ref bounds, ref childNode.aabb_vertices);

											childRendererSet = createDict();
											childContainer.Add(childNode);
										}

										childRendererSet.Add(rendererPair.Key, rendererPair.Value);
										// Removal waits until the loop ends, since a dictionary
										// cannot change while it is being enumerated.
										removeSet.Add(rendererPair.Key);
									}
								}

								var count = removeSet.Count;
								if (count > 0) {
									if (count == iterRendererSet.Count) {
										iterRendererSet.Clear();
									} else {
										for (int n = 0; n < count; n++) {
											iterRendererSet.Remove(removeSet[n]);
										}
									}

									// An emptied set is pooled and nulled, which also ends the
									// octant loops above.
									if (iterRendererSet.Count == 0) {
										//回收，防止归零的量
										recycleDict(iterRendererSet);
										iterRendererSet = null;
									}

									removeSet.Clear();
								}

								if (childNode != null) {
									qset.Push(new KeyValuePair<Node, Dictionary<Renderer, RendererInfo>>(childNode, childRendererSet));
								}
							}
						}
					}
				}

				//有子节点，则数据传递下去
				if (childContainer.Count > 0) {
					// Copied because childContainer is cleared and refilled for the next node.
					iterNode.children = childContainer.ToList();
				}

				//剩下的Renderer记录在当前节点
				if (iterRendererSet != null && iterRendererSet.Count > 0) {
					// The renderers are copied out before the dictionary is cleared and pooled.
					iterNode.renderers = iterRendererSet.Values.ToList();

					iterRendererSet.Clear();
					recycleDict(iterRendererSet);
					iterRendererSet = null;
				}
			} //if( iterRendererSet != null )

		} while (qset.Count > 0);

		return rootNode;
	}

}
