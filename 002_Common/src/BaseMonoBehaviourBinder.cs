/*
 * A MonoBehaviour base with virtual members that return null, false or zero, holding one
 * replaceable MonoBehaviour instance that is destroyed whenever a new one is assigned.
 */
using UnityEngine;
using System.IO;
using System;
using Common;

public class BaseMonoBehaviourBinder : MonoBehaviour
{		
	public string					m_classOverride						= String.Empty;
	public string					m_assetPath							= String.Empty;

	public UnityEngine.Object				m_userData							= null;

	static public int				DisableAwakeHook					= 0;	
	
	[System.NonSerialized]
	[HideInInspector]
	public MonoBehaviour			m_instance							= null;	
	public MonoBehaviour			instance
	{
		get
		{
			return m_instance;
		}
		set
		{			
			// Any held instance is destroyed through UnityUtils.DestroyObject before the new value
			// is stored, so assigning null just clears it.
			if(m_instance != null)
			{
				UnityUtils.DestroyObject(m_instance);
				m_instance = null;
			}
			
			if(m_instance == null)
			{
				m_instance = value;
			}
		}
	}

	virtual protected Func< BaseMonoBehaviourBinder, MonoBehaviour > GetInitHook()
	{
		return null;
	}

	static public Func< object, MonoBehaviour > GetInstanceFunc()
	{
		// The delegate returns null for null or any object that is not a BaseMonoBehaviourBinder.
		return delegate( object o ) {
			var res = o as BaseMonoBehaviourBinder;
			if( null != res )
			{
				return res.instance;
			}
			return null;
		};
	}

	virtual public object GetSimpleInternalData()  
	{
		return null;
	}
	virtual public void SetSimpleInternalData( object obj )
	{ 
	}

	virtual public void SerializeToTable( ref DataTableEx table )
	{
	}

	virtual public int SerializeToBin( ref BinaryWriter w )
	{
		return 0;
	}    

	virtual public bool IsPrefabRootScript()
	{
		return false;
	}
}
