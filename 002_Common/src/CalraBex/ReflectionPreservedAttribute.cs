/*
 * A marker attribute with no members, allowed on any target.
 */
using System;

namespace CalraBex
{
    [AttributeUsage(AttributeTargets.All)]
    public class ReflectionPreservedAttribute : Attribute
    {
    }
}
