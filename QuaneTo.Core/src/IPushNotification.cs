/*
 * Push notification contract: initialise, subscribe to or unsubscribe from a raw topic, or from a
 * topic keyed by organisation id, user id or group name, and log out.
 */
namespace QuaneTo.Core
{
    public interface IPushNotification
    {
        void Initialize();
        void SubscribeToTopic(string topic);
        void SubscribeToOrganisationTopic(string organisationId);
        void SubscribeToUserTopic(string userId);
        void SubscribeToGroupTopic(string groupName);
        void UnsubscribeFromTopic(string topic);
        void UnsubscribeFromOrganisationTopic(string organisationId);
        void UnsubscribeFromUserTopic(string userId);
        void UnsubscribeFromGroupTopic(string groupName);
        void Logout();
    }
}
