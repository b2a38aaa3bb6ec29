/*
 * Defines a nullability attribute that stores flag bytes for one annotated item, built from either
 * a single byte or a byte array.
 */
using System;

#nullable enable

namespace System.Runtime.CompilerServices {
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
	sealed partial class NullableAttribute : System.Attribute {
		public readonly byte [] NullableFlags;

		public NullableAttribute (byte b)
		{
			NullableFlags = new byte [] { b };
		}

		public NullableAttribute (byte [] b)
		{
			// The array reference is stored as given, with no copy, so later changes to the
			// caller's array show through NullableFlags.
			NullableFlags = b;
		}
	}
}
