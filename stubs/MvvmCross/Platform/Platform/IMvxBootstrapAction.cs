// Stand-in for MvvmCross 5's bootstrap contract (MvvmCross.Platform.Platform): a class of the app that
// the platform setup finds and runs while it starts.
namespace MvvmCross.Platform.Platform
{
    public interface IMvxBootstrapAction
    {
        void Run();
    }
}
