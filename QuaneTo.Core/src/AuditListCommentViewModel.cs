/*
 * Shows the comments of the audit in State.SelectedAudit and reacts to edit and delete requests
 * that the comment items raise through the MvvmCross messenger. OnCreate reads the organization
 * and user IDs and subscribes to both messages, and OnBack unsubscribes them. Each OnResume
 * rebuilds the bound collection from the shared list, so changes made on the add/edit screen
 * appear on return. Adding and editing both open AuditAddCommentViewModel, which tells the two
 * modes apart by the value it receives.
 */
using System;
using System.Collections.ObjectModel;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class AuditListCommentViewModel : ProjectBaseViewModel
    {
        private long organizationId;
        private long userId;
        /// <summary>
        /// These tokens are static, so every instance shares them; a newer screen's
        /// RegisterMessager drops the subscription left by an older one before it makes its own.
        /// </summary>
        private static MvxSubscriptionToken auditCommentEditMessageToken;
        private static MvxSubscriptionToken auditCommentDeleteMessageToken;
        private readonly IAuditRepository auditRepository;
        private ObservableCollection<AuditCommentModel> comments;
        
        public ObservableCollection<AuditCommentModel> Comments
        {
            get => comments;
            set => SetProperty(ref comments, value);
        }

        private bool isEditModeActive;

        public bool IsEditModeActive
        {
            get => isEditModeActive;
            set => SetProperty(ref isEditModeActive, value);
        }
        
        private MvxCommand addNewCommentCommand;
        public MvxCommand AddNewCommentCommand
        {
            get
            {
                addNewCommentCommand = addNewCommentCommand ??
                                              new MvxCommand(OnAddNewComment);

                return addNewCommentCommand;
            }
        }

        /// <summary>
        /// Receives the edit-mode flag as a navigation parameter; OnResume pushes it to each
        /// comment.
        /// </summary>
        public void Init(bool isEditModeActive)
        {
            IsEditModeActive = isEditModeActive;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            
            var orgIdSettings = settingsRepository.GetSettingsValue(QuaneTo.DataAccess.SettingsKeys.OrganizationId.ToString());
            if (!String.IsNullOrEmpty(orgIdSettings))
            {
                long.TryParse(orgIdSettings , out organizationId);
            }
            
            var userIdString = settingsRepository.GetSettingsValue(QuaneTo.DataAccess.SettingsKeys.UserId.ToString());
            if (!String.IsNullOrEmpty(userIdString))
            {
                long.TryParse(userIdString , out userId);
            }
            
            RegisterMessager();
        }
        
        public override void OnResume()
        {
            base.OnResume();
            
            // Creates the shared list when it is absent, so the copy below and later inserts on
            // the add screen have a list to work on.
            if (State.SelectedAudit.Comments == null)
            {
                State.SelectedAudit.Comments = new System.Collections.Generic.List<AuditCommentModel>();
            }
            
            // The bound collection is a copy, so a removal must change both it and
            // State.SelectedAudit.Comments, as the delete handler does.
            Comments = new ObservableCollection<AuditCommentModel>(State.SelectedAudit.Comments);

            foreach (var comment in comments)
            {
                comment.IsEditModeActive = isEditModeActive;
            }
        }
        
        /// <summary>
        /// Unsubscribes after base.OnBack; HasSubscriptionsFor skips the call when no subscription
        /// for that message type remains.
        /// </summary>
        protected override void OnBack()
        {
            base.OnBack();
            
            
            if (auditCommentEditMessageToken != null && Messenger.HasSubscriptionsFor<AuditCommentEditMessage>())
            {
                Messenger.Unsubscribe<AuditCommentEditMessage>(auditCommentEditMessageToken);
            }
            
            if (auditCommentDeleteMessageToken != null && Messenger.HasSubscriptionsFor<AuditCommentDeleteMessage>())
            {
                Messenger.Unsubscribe<AuditCommentDeleteMessage>(auditCommentDeleteMessageToken);
            }
        }

        public AuditListCommentViewModel(IAuditRepository auditRepository) : base(false)
        {
            this.auditRepository = auditRepository;
        }
        
        private void RegisterMessager()
        {
            if (auditCommentEditMessageToken != null && Messenger.HasSubscriptionsFor<AuditCommentEditMessage>())
            {
                Messenger.Unsubscribe<AuditCommentEditMessage>(auditCommentEditMessageToken);
            }
            auditCommentEditMessageToken = Messenger.Subscribe<AuditCommentEditMessage>(message =>
            {
                // Sender is cast to the tapped AuditCommentModel. Its Item.ID goes out as
                // commentIndex, which the add screen's Init matches to enter edit mode.
                var commentModel = (message.Sender as AuditCommentModel);
                var commentIndex = commentModel.Item.ID;
                GalnolioShowViewModel<AuditAddCommentViewModel>(new { commentIndex });
            });
            
            if (auditCommentDeleteMessageToken != null && Messenger.HasSubscriptionsFor<AuditCommentDeleteMessage>())
            {
                Messenger.Unsubscribe<AuditCommentDeleteMessage>(auditCommentDeleteMessageToken);
            }
            // Removes the comment from the bound collection and the shared list at once, then
            // deletes it through the repository in the background so the UI does not wait.
            auditCommentDeleteMessageToken = Messenger.Subscribe<AuditCommentDeleteMessage>(message => {
                Comments.Remove((message.Sender as AuditCommentModel));
                State.SelectedAudit.Comments.Remove((message.Sender as AuditCommentModel));
                RunInAsync(()=>
                {
                    auditRepository.DeleteComment(organizationId, State.SelectedAudit.Item.LIRID,
                        (message.Sender as AuditCommentModel).Item.LIRCID, (message.Sender as AuditCommentModel).Item.ID);
                });
            });
        }
        
        /// <summary>
        /// Passing -1 as commentIndex opens the add screen in add mode. The anonymous property name
        /// has to match the Init parameter name for the value to arrive.
        /// </summary>
        private void OnAddNewComment()
        {
            int commentIndex = -1;
            GalnolioShowViewModel<AuditAddCommentViewModel>(new { commentIndex });
        }
    }
}
