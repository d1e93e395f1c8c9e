// Stand-in for UnityEngine's SerializeField attribute (the engine is not on this machine): Instantiate
// copies the fields that carry it.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
