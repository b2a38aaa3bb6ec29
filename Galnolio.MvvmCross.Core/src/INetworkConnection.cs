namespace Galnolio.MvvmCross.Core
{
  /// <summary>
  /// Network connection type.
  /// </summary>
  public enum NetworkConnectionType
  {
    Non,
    Wifi,
    Mobile
  }


  /// <summary>
  /// Reports the current link type; Non means no connection.
  /// </summary>
  public interface INetworkConnection
  {
    NetworkConnectionType CheckNetworkConnection();
  }
}
