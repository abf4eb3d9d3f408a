/*
 * Owns a BindVFXContainer that Awake creates and binds to this transform, and forwards play and
 * stop calls to it. Once the container is gone, every call returns false or 0. Play enables the
 * component, and Update disables it when the container's Update returns 0, so ticking runs only
 * while that count is nonzero. OnDestroy stops the bound effects and drops the container.
 */
using UnityEngine;
using PelroTo;
using PelroTo.VFX;
using CalraBex;

public class VFXPlayer : MonoBehaviour
{
    private BindVFXContainer m_player;
    public BindVFXContainer player { get { return m_player; } }

    protected void OnDisable()
    {
    }

    protected void Awake()
    {
        m_player = new BindVFXContainer();
        m_player.Bind(transform);
    }

    protected void OnDestroy()
    {
        if (m_player != null)
        {
            m_player.StopAllBinded();
            m_player = null;
        }
    }

    public void Rebind()
    {
        // Replaces the container with a fresh bound one; the previous container is dropped without
        // a stop call.
        if( transform != null )
        {
            m_player = new BindVFXContainer();
            m_player.Bind(transform);
        }
    }

    public bool SeparateBindedVFXId(uint id)
    {
        if( m_player != null )
        {
            return m_player.SeparateBindedVFXId(id);
        }
        return false;
    }

    public bool Stop(uint id)
    {
        if( m_player != null )
        {
            return m_player.Stop(id);
        }

        return false;
    }

    public int StopAll()
    {
        if (m_player != null)
        {
            return m_player.StopAll();
        }

        return 0;
    }

    public int StopAllBinded()
    {
        if( m_player != null )
        {
            return m_player.StopAllBinded();
        }
        return 0;
    }

    
    public void Update()
    {
        if( m_player != null )
        {
            // A zero return disables this component, so Unity stops calling Update until Play
            // re-enables it.
            if( m_player.Update() == 0 )
            {
                enabled = false;
            }
        }
    }

    public uint Play(ref VFXPlayParams param)
    {
        if( m_player != null )
        {
            // Enabled before playing so that Update ticks the new effect on the following frames.
            enabled = true;
            return m_player.Play(ref param);
        }

        return 0;
    }
}
