// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with 0-4 arguments (runtime
// listeners; no inspector-set calls).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
