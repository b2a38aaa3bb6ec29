/*
 * Contacts tab that adds nothing of its own and behaves exactly as ContactsViewModel.
 */
namespace QuaneTo.Core {
    public class ContactsTabViewModel : ContactsViewModel {

    }
}
