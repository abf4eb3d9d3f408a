/*
 * Base class for per-entity resource caches: Initialize and Uninitialize forward to overridable
 * hooks, and SetOwner stores the Entity exposed through owner.
 */
using UnityEngine;
using IxriNix.Base;
using SolriTra;

namespace PelroTo
{
  public class ResourceCache
  {
    Entity m_owner;
    public Entity owner { get { return m_owner; } }

    public void Initialize ()
    {
      OnInitialize();
    }
    
    public void Uninitialize ()
    {
      OnUninitialize();
    }

    protected virtual void OnInitialize ()
    {
    }
    
    protected virtual void OnUninitialize ()
    {
    }

    public virtual void SetOwner( Entity owner )
    {
      m_owner = owner;
    }
  }

}
