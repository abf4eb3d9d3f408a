/*
 * Main-thread sampling profiler. BeginSample and EndSample bracket a region and measure the
 * elapsed DateTime ticks, managed heap growth and Unity profiler allocated memory between them.
 * Open samples sit on a stack of pooled ProfileInfo objects. A parallel tree of pooled ProfileNode
 * objects tracks nesting, so each sample's self cost can exclude its children. Finished samples
 * are folded into per-mark totals in s_record, which Save writes out with the unclosed samples and
 * the mismatch log. Init must run first on the main thread, because it captures the thread id and
 * points the current node at the root.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using System.Diagnostics;

namespace SolriTra.Internal
{
	public static class UProfiler
	{
		/// <summary>
		/// Used both for one open sample, where ticks and memory first hold start readings and
		/// later hold deltas, and as a per-mark record, where every field is a sum over calls.
		/// </summary>
		private class ProfileInfo
		{
			public string mark;
			public int called;
			public long ticks;
			public long gc_mem;
			public long prof_mem;

			public long self_ticks;
			public long self_gc_mem;
			public long self_prof_mem;
		}

		/// <summary>
		/// One entry in the nesting tree. The cost fields keep the finished sample's total deltas
		/// so the parent can subtract them when it finishes.
		/// </summary>
		private class ProfileNode
		{
			public List<ProfileNode> children = new List<ProfileNode>(8);
			public ProfileInfo info;
			public long cost_ticks = 0;
			public long cost_gc_mem = 0;
			public long cost_prof_mem = 0;
			public ProfileNode parent;

			public void Reset()
			{
				cost_ticks = 0;
				cost_gc_mem = 0;
				cost_prof_mem = 0;
				info = null;
				parent = null;
				children.Clear();
			}

			/// <summary>
			/// Takes a pooled node, links it as the last child of this node and returns it. The
			/// caller makes it the new current node.
			/// </summary>
			public ProfileNode Push(ProfileInfo info)
			{
				ProfileNode node = Get();
				node.parent = this;
				node.info = info;

				children.Add(node);

				return node;
			}

			/// <summary>
			/// Stores the finished sample's total deltas, then sets each self value to the total
			/// minus every child's total. For example, 500 ticks with children of 120 and 80 gives
			/// self_ticks 300. A mismatched info is only logged and the subtraction still runs. The
			/// children return to the pool, and the parent becomes the current node.
			/// </summary>
			public ProfileNode Pop(ProfileInfo info)
			{
				if(this.info != info)
				{
					UnityEngine.Debug.LogError("Pop error!!!!!"+info.mark);
				}

				cost_ticks = info.ticks;
				cost_gc_mem = info.gc_mem;
				cost_prof_mem = info.prof_mem;

				info.self_ticks = info.ticks;
				info.self_gc_mem = info.gc_mem;
				info.self_prof_mem = info.prof_mem;
				for(int i = 0; i < children.Count; ++i)
				{
					ProfileNode node = children[i];
					info.self_ticks -= node.cost_ticks;
					info.self_gc_mem -= node.cost_gc_mem;
					info.self_prof_mem -= node.cost_prof_mem;
					Recycle(node);
				}

				children.Clear();
				return parent;
			}

			/// <summary>
			/// Node pool. Get creates a node, and counts it in newnodecounter, only when the pool
			/// is empty.
			/// </summary>
			private static Queue<ProfileNode> s_cache = new Queue<ProfileNode>(1024);
			public static ProfileNode Get()
			{
				if (s_cache.Count > 0) { return s_cache.Dequeue(); }
				else
				{
					++newnodecounter;
					return new ProfileNode();
				}
			}

			/// <summary>
			/// Returns the node and its whole subtree to the pool, clearing the links so pooled
			/// nodes hold no references.
			/// </summary>
			public static void Recycle(ProfileNode node)
			{
				if(node != null)
				{
					for (int i = 0; i < node.children.Count; ++i)
					{
						Recycle(node.children[i]);
					}
					node.Reset();
					s_cache.Enqueue(node);
				}
			}
		}
		
			
		/// <summary>
		/// Open samples, innermost on top; EndSample pops from here whatever name it is given.
		/// </summary>
		private static Stack<ProfileInfo> s_stack = new Stack<ProfileInfo>();
		private static Queue<ProfileInfo> s_cache = new Queue<ProfileInfo>();
		/// <summary>
		/// Per-mark accumulated totals, keyed by the exact sample string.
		/// </summary>
		private static Dictionary<string, ProfileInfo> s_record = new Dictionary<string, ProfileInfo>();
		private static object _lock_sample = new object();
		private static int m_counter = 0;
		
		private static int mainThreadID = 0;
		private static Process currentProcess = null;
		
		/// <summary>
		/// Prefills 1000 infos and 1024 nodes so that early samples draw from the pools instead of
		/// allocating.
		/// </summary>
		public static void Init()
		{
			mainThreadID = Thread.CurrentThread.ManagedThreadId;
			currentProcess = Process.GetCurrentProcess();
			for (int q = 0; q < 1000; ++q)
			{
				s_cache.Enqueue(new ProfileInfo());	
			}
			
			for(int q = 0; q < 1024; ++q)
			{
				++newnodecounter;
				ProfileNode.Recycle(new ProfileNode());
			}
			s_curNode = s_root;
		}

		/// <summary>
		/// Writes three files under persistentDataPath, deleting any existing copy first.
		/// profile.csv holds one row per mark, stack.txt lists the samples still open, and ops.txt
		/// holds the node allocation count and any logged pop mismatches. Afterwards the stack, the
		/// info pool and the records are cleared, so totals restart and later samples allocate new
		/// infos.
		/// </summary>
		public static void Save()
		{
			string persistPath = Application.persistentDataPath;
			string profilePath = Path.Combine(persistPath, "profile.csv");
			if(File.Exists(profilePath))
			{
				File.Delete(profilePath);
			}
			FileStream fs = File.Open(profilePath, FileMode.CreateNew, FileAccess.Write);
			StreamWriter sw = new StreamWriter(fs);
			sw.WriteLine("Running time (s),"+Time.unscaledTime+",Frames,"+Time.frameCount+",");
			sw.WriteLine("Called,AvgTime(ms),Self Avg Time(ms),Total GC Memory,Self Total GC Memory,Avg GC Memory, Self Avg GC Memory,Avg Profiler Memory,Self Avg Profiler Memory,Method");
			
			foreach (var record in s_record)
			{
				ProfileInfo info = record.Value;
				// Ticks are 100 ns units, so dividing by 10000 gives milliseconds: 50000 ticks
				// over 5 calls is 1.0000 ms. The method name is the mark after its first space,
				// with commas turned into semicolons to keep the CSV columns. A mark without a
				// space is used whole, since IndexOf returns -1.
				string infoStr = string.Format("{0},{1:0.0000},{2:0.0000},{3},{4},{5:0.0000},{6:0.0000},{7:0.0000},{8:0.0000},{9}",
					             	info.called, (float)(info.ticks / 10000.0 / info.called), (float)(info.self_ticks / 10000.0 / info.called), info.gc_mem, 
					             	info.self_gc_mem, (double)info.gc_mem / (double)info.called, (double)info.self_gc_mem / (double)info.called, 
					             	(double)info.prof_mem / (double)info.called, (double)info.self_prof_mem / (double)info.called,
				             		info.mark.Substring(info.mark.IndexOf(' ')+1).Replace(',',';'));
				sw.WriteLine(infoStr);
			}
			
			
			sw.Flush();
			sw.Close();
			sw = null;
			
			string stackPath = Path.Combine(persistPath, "stack.txt");
			if(File.Exists(stackPath))
			{
				File.Delete(stackPath);
			}
			fs = File.Open(stackPath, FileMode.CreateNew, FileAccess.Write);
			sw = new StreamWriter(fs);
			LogFile.Instance.Log ("s_stack.size = {0} s_cache.size = {1} s_record.size = {2}", s_stack.Count, s_cache.Count, s_record.Count);
			sw.WriteLine(string.Format ("s_stack.size = {0} s_cache.size = {1} s_record.size = {2}", s_stack.Count, s_cache.Count, s_record.Count));
			if(s_stack.Count > 0)
			{
				// Popping empties the stack while printing it, innermost sample first.
				while(s_stack.Count > 0)
				{
					ProfileInfo info = s_stack.Pop();
					sw.WriteLine(info.mark);
				}	
			}
			
			sw.Flush();
			sw.Close();
			sw = null;
			
			string opsPath = Path.Combine(persistPath, "ops.txt");
			if(File.Exists(opsPath))
			{
				File.Delete(opsPath);
			}
			fs = File.Open(opsPath, FileMode.CreateNew, FileAccess.Write);
			sw = new StreamWriter(fs);
			sw.WriteLine("new node count : " + newnodecounter);
			for(int q = 0; q < s_ops.Count; ++q)
			{
				sw.WriteLine(s_ops[q]);
			}
			sw.Flush();
			sw.Close();
			sw = null;
			fs.Close();
			
			s_stack.Clear();
			s_cache.Clear();
			s_record.Clear();
		}

		private static ProfileInfo Get()
		{
			ProfileInfo pi = null;
			if (s_cache.Count > 0) { pi = s_cache.Dequeue(); }
			else { pi = new ProfileInfo(); }
			return pi;
		}
		
		private static void Recycle(ProfileInfo info)
		{
			s_cache.Enqueue(info);
		}
		
		private static ProfileInfo Push()
		{
			ProfileInfo pi = null;
			pi = Get();
			if (pi != null)
			{
				s_stack.Push(pi);
			}
			else { LogFile.Instance.LogError("Push Error!!!"); }
			return pi;
		}
		
		private static ProfileInfo Pop()
		{
			ProfileInfo pi = null;
			if (s_stack.Count > 0) { pi = s_stack.Pop(); }
			else { LogFile.Instance.LogError("Pop Error!!!"); }
			return pi;
		}

		private static bool IsMainThread()
		{
			return Thread.CurrentThread.ManagedThreadId == mainThreadID;
		}
		
		/// <summary>
		/// Samples with a negative memory delta, as after a garbage collection during the sample,
		/// are dropped, ticks included. Otherwise the first sample of a mark is copied into a new
		/// pooled record, and later samples add to it.
		/// </summary>
		private static void Record(ProfileInfo info)
		{
			if (info.gc_mem < 0 || info.prof_mem < 0)
			{
				return;
			}

			ProfileInfo recordInfo = null;
			if (!s_record.TryGetValue(info.mark, out recordInfo))
			{
				recordInfo = Get();
				if (recordInfo != null)
				{
					recordInfo.mark = info.mark;
					recordInfo.called = 1;
					recordInfo.ticks = info.ticks;
					recordInfo.gc_mem = info.gc_mem;
					recordInfo.prof_mem = info.prof_mem;
					recordInfo.self_ticks = info.self_ticks;
					recordInfo.self_gc_mem = info.self_gc_mem;
					recordInfo.self_prof_mem = info.self_prof_mem;
					s_record.Add(info.mark, recordInfo);
				}
			}
			else
			{
				recordInfo.called += 1;
				recordInfo.ticks += info.ticks;
				recordInfo.gc_mem += info.gc_mem;
				recordInfo.prof_mem += info.prof_mem;
				recordInfo.self_ticks += info.self_ticks;
				recordInfo.self_gc_mem += info.self_gc_mem;
				recordInfo.self_prof_mem += info.self_prof_mem;
			}
		}
		
		private static int counter = 0;
		private static ProfileNode s_root = new ProfileNode();
		private static ProfileNode s_curNode = null;
		private static List<string> s_ops = new List<string>();
		private static int newnodecounter = 0;
		/// <summary>
		/// Does nothing off the main thread. Start readings go into the info, which is already on
		/// the stack, and the info then becomes a new child of the current node. If the pool yields
		/// no info, only the current stack is logged.
		/// </summary>
		public static void BeginSample(string sample)
		{
			if (IsMainThread() && counter == 0)
			{
				ProfileInfo info = Push();
				if (info != null)
				{
					info.ticks = System.DateTime.Now.Ticks;
					info.gc_mem = System.GC.GetTotalMemory(false);
					info.prof_mem = UnityEngine.Profiling.Profiler.GetTotalAllocatedMemoryLong();
					info.mark = sample;
					s_curNode = s_curNode.Push(info);
				}
				else
				{
					LogFile.Instance.Log("+++++++++++++++++++++++++++++");
					LogFile.Instance.Log("BeginSample error with info == null: + {0}", sample);
					ProfileInfo[] infos = s_stack.ToArray();
					for (int q = 0; q < infos.Length; ++q)
					{
						LogFile.Instance.Log("{0}({1}):{2}", m_counter, infos[q].ticks, infos[q].mark);
					}
					LogFile.Instance.Log("-------------------------------");
				}
			}
		}
		/// <summary>
		/// Pops the most recent info whatever name is passed, turns its start readings into deltas
		/// and closes the current node. The info is recorded and then pooled. A non-empty name that
		/// differs from the popped mark is logged into s_ops, with the remaining stack, for Save to
		/// write.
		/// </summary>
		public static void EndSample(string sample)
		{
			if (IsMainThread() && counter == 0)
			{
				ProfileInfo info = Pop();
				if (info != null)
				{
					info.ticks = System.DateTime.Now.Ticks - info.ticks;
					info.gc_mem = System.GC.GetTotalMemory(false) - info.gc_mem;
					info.prof_mem = UnityEngine.Profiling.Profiler.GetTotalAllocatedMemoryLong() - info.prof_mem;

					s_curNode = s_curNode.Pop(info);
					// Being back at the root means no sample is open. The tree is recycled here so
					// it does not grow across frames.
					if(s_curNode == s_root)
					{
						for(int i = 0; i < s_curNode.children.Count; ++i)
						{
							ProfileNode.Recycle(s_curNode.children[i]);
						}
						s_curNode.Reset();
					}

					Record(info);
					Recycle(info);
					
					if(!string.IsNullOrEmpty(sample) && info.mark != sample)
					{
						s_ops.Add(string.Format("Pop error: {0} => {1}", sample, info.mark));
						ProfileInfo[] infos = s_stack.ToArray();
						for (int q = 0; q < infos.Length; ++q)
						{
							s_ops.Add(string.Format("{0}({1}):{2}", m_counter, infos[q].ticks, infos[q].mark));
						}
					}
				}
				else
				{
					LogFile.Instance.Log("+++++++++++++++++++++++++++++");
					LogFile.Instance.Log("EndSample error with info == null");
					ProfileInfo[] infos = s_stack.ToArray();
					for (int q = 0; q < infos.Length; ++q)
					{
						LogFile.Instance.Log("{0}({1}):{2}", m_counter, infos[q].ticks, infos[q].mark);
					}
					LogFile.Instance.Log("-------------------------------");
				}
			}
		}
	}
}
