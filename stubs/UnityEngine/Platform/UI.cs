// Stand-in for UnityEngine.Canvas and UnityEngine.UI (the engine's uGUI package): the graphics and controls keep the state
// that is set and draw nothing. Setting a control's value raises its onValueChanged event, as the
// engine does; nothing here reads pointer input.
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
