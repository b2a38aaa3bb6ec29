using System;

namespace Galnolio.MvvmCross.Core.Attributes
{
  /// <summary>
  /// Marker put on view model properties (LoginViewModel); it carries no data and nothing reads it
  /// at run time.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property)]
  public class MvxPropertyInstanceAttribute : Attribute
  {
  }
}
