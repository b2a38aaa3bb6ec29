// Stand-in for the Auth0 OIDC client's Android activity mediator (Auth0.OidcClient.ActivityMediator):
// the activity that receives the login redirect (the browsable intent filter) sends its address here,
// and whoever waits for the redirect (a browser login) gets it.
namespace Auth0.OidcClient
{
    public class ActivityMediator
    {
        public delegate void MessageReceivedEventHandler(string message);

        public static ActivityMediator Instance { get; } = new ActivityMediator();

        ActivityMediator()
        {
        }

        public event MessageReceivedEventHandler ActivityMessageReceived;

        public void Send(string response)
        {
            ActivityMessageReceived?.Invoke(response);
        }
    }
}
