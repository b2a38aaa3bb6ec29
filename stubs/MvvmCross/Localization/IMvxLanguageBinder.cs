// Stand-in for MvvmCross 5's localization contract (MvvmCross.Localization).
namespace MvvmCross.Localization
{
    public interface IMvxLanguageBinder
    {
        string GetText(string entryKey);

        string GetText(string entryKey, params object[] args);
    }
}
