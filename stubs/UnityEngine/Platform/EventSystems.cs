// Stand-in for UnityEngine.EventSystems (the engine's UI event system). There is no pointer input
// and no UI raycasting here: EventSystem.current is the enabled EventSystem in the scene (if any),
// the pointer is never over a UI object, and RaycastAll finds nothing. Event data keeps what is set.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }


    public interface IEventSystemHandler { }
}
