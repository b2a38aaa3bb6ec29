// Stand-in for MvvmCross 5's PhoneCall plugin contract (MvvmCross.Plugins.PhoneCall); the platform registers it.
namespace MvvmCross.Plugins.PhoneCall
{
    public interface IMvxPhoneCallTask
    {
        void MakePhoneCall(string name, string number);
    }
}
