namespace QuaneTo.Core
{
    /// <summary>
    /// Navigation parameter of the main screen: MvvmCross fills MainViewModel.Init(RequestType)
    /// from this property by name.
    /// </summary>
    public class ViewModelParameter<T>
    {
        public T RequestType { get; private set; }

        public ViewModelParameter(T requestType)
        {
            RequestType = requestType;
        }
    }
}
