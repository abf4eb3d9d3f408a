// Stand-in for UnityEngine.Events: the UnityAction delegate.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
