using System;
using UnityEngine;
using AssetUsageScope = UserAssetUsageScope;

namespace SolriTra
{
	/// <summary>
	/// 资源掩码转换工具
	/// </summary>
    public class AssetUsageScopeUtils
    {
		/// <summary>
		/// 将资源作用域转换为掩码
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
	    public static int ScopeToMask(AssetUsageScope scope)
	    {
	        // Scope value n becomes bit n, e.g. 3 gives 8. The shift count is taken mod 32, so
	        // values of 32 and up wrap.
	        return ((int) 1) << ((int) scope);
	    }
    }
    
    /// <summary>
    /// 资源对象的包装
    /// </summary>
	public class AssetObject
	{
		private UnityEngine.Object m_obj;
		private String m_name;
		private String m_path;

		/// <summary>
		/// Set in the constructor and cleared in UnloadAsset, where the bundle ref taken there is released.
		/// </summary>
		private AssetBundleRef? m_ref;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="o"></param>
        /// <param name="path"></param>
        /// <param name="abRef"></param>
		public AssetObject(UnityEngine.Object o, string path, AssetBundleRef? abRef = null)
		{
			this.m_obj = o;
			// A null path is stored as empty, so path and name are never null.
			this.m_path = path != null ? path : String.Empty;
			this.m_name = this.m_path;

		    this.m_ref = abRef;

            if (this.m_ref != null)
            {
                // A backend failure is logged and the object is still built.
                try
                {
                    SolriTra.ABMApi.RefBundle(this.m_ref.Value.id, this.m_ref.Value.depIds);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// 获取对象
        /// </summary>
		public UnityEngine.Object obj
		{
			get { return this.m_obj; }
		}

        /// <summary>
        /// 标识当前资产是否为游戏对象
        /// </summary>
		public bool isGameObject
		{
            get { return this.m_obj != null && this.m_obj.GetType() == typeof(GameObject); }
		}

        /// <summary>
        /// 获取资源名称，名称可以不是文件名，它是一个可显式被修改的字符串
        /// </summary>
		public string name
		{
			get
			{
			    return this.m_name;
			}
			set
			{
				this.m_name = String.IsNullOrEmpty(value) ? this.m_path : value;
			}
		}

        /// <summary>
        /// 资源的全局路径
        /// </summary>
		public string path
		{
			get { return this.m_path; }
		}

        /// <summary>
        /// 卸载资源
        /// </summary>
		public void UnloadAsset()
        {
            // Resources.UnloadAsset does not accept GameObjects, so those keep their object here.
            if (this.m_obj != null && this.m_obj.GetType() != typeof(GameObject))
            {
                Resources.UnloadAsset(this.m_obj);
                this.m_obj = null;
            }

            // m_ref is cleared after release, so the bundle is unrefed only once, matching the
            // single ref.
            if (this.m_ref != null)
            {
                try
                {
                    SolriTra.ABMApi.UnrefBundle(this.m_ref.Value.id, this.m_ref.Value.depIds);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                this.m_ref = null;
            }
        }
	}
}
