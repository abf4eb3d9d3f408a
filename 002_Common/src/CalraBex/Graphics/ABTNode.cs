using System;
using UnityEngine;

namespace CalraBex.Graphics
{
    /// <summary>
    /// One node of an axis-aligned bounding-box tree, stored by value in an array: front and back
    /// are the indices of the child nodes (-1 for none), target the object a leaf stands for,
    /// triangles the count under the node.
    /// </summary>
    [Serializable]
    public struct ABTNode
    {
        public Bounds aabb;
        public int front;
        public int back;
        public Transform target;
        public int triangles;
    }
}
