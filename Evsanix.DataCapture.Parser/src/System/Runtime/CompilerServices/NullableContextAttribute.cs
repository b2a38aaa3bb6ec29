/*
 * Defines an attribute that records one nullability flag byte for a class, delegate, interface,
 * method or struct, and stores the constructor argument unchanged.
 */
using System;

#nullable enable

namespace System.Runtime.CompilerServices {
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
	sealed partial class NullableContextAttribute : Attribute {
		public readonly byte Flag;

		public NullableContextAttribute (byte b)
		{
			Flag = b;
		}
	}
}
