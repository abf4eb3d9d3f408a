// Stand-in for UnityEngine.UI (the engine's uGUI package): Selectable keeps no state
// and draws nothing; nothing here reads pointer input.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
}

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
    }
}
