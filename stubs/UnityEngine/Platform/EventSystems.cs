// Stand-in for UnityEngine.EventSystems (the engine's UI event system). There is no pointer input
// and no UI raycasting here.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }


    public interface IEventSystemHandler { }
}
