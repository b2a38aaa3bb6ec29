/*
 * Declares an empty sealed attribute named EmbeddedAttribute inside this assembly.
 */
using System;

namespace Microsoft.CodeAnalysis {
	sealed class EmbeddedAttribute : global::System.Attribute {
	}
}
