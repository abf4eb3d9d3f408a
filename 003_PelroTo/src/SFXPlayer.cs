/*
 * Wraps a BindSFXContainer bound to this object's transform and forwards sound calls to it. Play
 * calls create the container lazily, OnEnable creates it eagerly, and Update advances it by
 * Time.deltaTime each frame. Stop and finish queries never create a container, and Swap trades
 * containers between two players.
 */
using UnityEngine;
using UniSound;
using CalraBex;

[ExecuteInEditMode]
public class SFXPlayer : CachedMonoBehaviour
{
    static SFXPlayer()
	{
		RegisterCachedMonoBehaviourType(typeof(SFXPlayer));
	}

    private BindSFXContainer m_bindSFXContainer;
    /// <summary>
    /// Accessor for the play and sequence calls: it creates and binds the container on first use,
    /// so these calls work even before OnEnable has run.
    /// </summary>
    private BindSFXContainer bindSFXContainer
    {
        get
        {
            if( m_bindSFXContainer == null )
            {
                m_bindSFXContainer = new BindSFXContainer();
                m_bindSFXContainer.Bind(transform);
            }

            return m_bindSFXContainer;
        }
    }

    
    /// <summary>
    /// Trades containers and rebinds each one to its new owner's transform. A null container moves
    /// across unbound, and the lazy accessor creates a fresh one on the next play call.
    /// </summary>
    public void Swap(SFXPlayer other)
    {
        BindSFXContainer temp = other.m_bindSFXContainer;
        other.m_bindSFXContainer = m_bindSFXContainer;
        if( other.m_bindSFXContainer != null )
        {
            other.m_bindSFXContainer.Bind(other.transform);
        }
        m_bindSFXContainer = temp;
        if( m_bindSFXContainer != null )
        {
            m_bindSFXContainer.Bind(transform);
        }
    }

    public void OnEnable()
    {
        if( m_bindSFXContainer == null )
        {
            m_bindSFXContainer = new BindSFXContainer();
        }

        // Rebinds on every enable, including an existing container, so it follows this object's
        // current transform.
        m_bindSFXContainer.Bind(transform);
    }

    public void Update()
    {
        if( m_bindSFXContainer != null )
        {
            m_bindSFXContainer.Update(Time.deltaTime);
        }
    }
    

    public void StopAll()
    {
        if( m_bindSFXContainer != null )
        {
            m_bindSFXContainer.StopAll();
        }
    }

    public bool PlayById(int id, bool is3d = true)
    {
        return bindSFXContainer.PlayById(id, is3d);
    }

    public bool Play(string name, bool is3d = true)
    {
        return bindSFXContainer.Play(name, is3d);
    }

    public void SetSequenceMode(bool flag)
    {
        bindSFXContainer.SetSequence(flag);
    }

    public bool IsFinished(string name)
    {
        // With no container nothing has played, so every name counts as finished.
        return (m_bindSFXContainer == null || m_bindSFXContainer.IsFinished(name));
    }
}
