/*
 * Plain public-field holder: a short index, a name, a neighbors int list left null by default, and
 * a position.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace SceneElement
{
    public class PatrolPointNode
    {
        public short index;
        public System.String name = string.Empty;
        public System.Collections.Generic.List<System.Int32> neighbors = null;
        public Vector3 pos = Vector3.zero;
    }
}
