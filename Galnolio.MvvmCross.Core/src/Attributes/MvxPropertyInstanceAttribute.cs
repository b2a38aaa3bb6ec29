using System;

namespace Galnolio.MvvmCross.Core.Attributes
{
  /// <summary>
  /// Marks a view-model property that holds its own instance (a popup model or similar) for the
  /// views to bind to.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property)]
  public class MvxPropertyInstanceAttribute : Attribute
  {
  }
}
