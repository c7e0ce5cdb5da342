// Part of the stand-in for the Unity engine (UnityEngine): the serializer's attributes scripts carry
// ([SerializeField] and [HideInInspector] matter to Instantiate and to the materialization of
// inspector fields).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
