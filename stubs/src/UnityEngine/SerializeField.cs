// Stand-in for UnityEngine.SerializeField: marks a private field as kept with the scene.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
