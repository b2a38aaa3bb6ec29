namespace Galnolio.MvvmCross.Core
{
  /// <summary>
  /// Flag que indica si la vista debe cerrarse debe cerrarse con una animación modal
  /// </summary>
  public enum NavigationFlag
  {
    /// <summary>
    /// Numeric values are used as presentation bundle keys, so renumbering breaks the match with
    /// readers.
    /// </summary>
    LikeModal = 1,
    CanRestore = 2,
    TabId = 3
  }
}
