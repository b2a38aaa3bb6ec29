/*
 * Edits one comment of the audit held in State.SelectedAudit, or adds a new one, and then returns
 * to the previous screen. Init decides the mode: a comment whose Item.ID matches the navigation
 * value is loaded for editing, and any other value leaves the screen in add mode. OnCreate reads
 * the organization and user IDs from settings before the commands use them. Add and save write
 * through IAuditRepository and then change State.SelectedAudit.Comments in place, which the
 * comment list copies again when it resumes.
 */
using System;
using System.Linq;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
    public class AuditAddCommentViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Text at the time the screen opened, which OnBack compares against to detect unsaved
        /// edits; it stays null in add mode.
        /// </summary>
        private string oldComment;
        /// <summary>
        /// The comment being edited; null means add mode, in which OnSave leaves without writing
        /// anything.
        /// </summary>
        private AuditCommentModel commentItem;
        private readonly IAuditRepository auditRepository;
        
        private long organizationId;
        private long userId;
        public bool IsEditModeEnable { get; set; }

        private string comment;
        public string Comment
        {
            get => comment;
            set => SetProperty(ref comment, value);
        }
        
        private MvxCommand addCommentCommand;

        public MvxCommand AddCommentCommand
        {
            get
            {
                addCommentCommand = addCommentCommand ??
                                       new MvxCommand(OnAdd);

                return addCommentCommand;
            }
        }
        
        private MvxCommand saveCommentCommand;
        public MvxCommand SaveCommentCommand
        {
            get
            {
                saveCommentCommand = saveCommentCommand ??
                                     new MvxCommand(OnSave);

                return saveCommentCommand;
            }
        }
        
        private MvxCommand cancelCommentCommand;
        public MvxCommand CancelCommentCommand
        {
            get
            {
                cancelCommentCommand = cancelCommentCommand ??
                                     new MvxCommand(OnCancel);

                return cancelCommentCommand;
            }
        }

        /// <summary>
        /// The list screen passes a comment's Item.ID to edit it and -1 for a new comment; -1
        /// leaves commentItem null unless some comment has that ID, so the screen stays in add
        /// mode.
        /// </summary>
        public void Init(int commentIndex)
        {
            commentItem = State.SelectedAudit.Comments?.FirstOrDefault(x => x.Item.ID.Equals(commentIndex));
            
            if (commentItem != null)
            {
                oldComment = commentItem?.Comment;
                Comment = commentItem?.Comment;
                IsEditModeEnable = true;
            }
        }

        /// <summary>
        /// If a setting is missing, its ID keeps its default of 0; a value that fails to parse also
        /// gives 0, because TryParse writes 0 on failure.
        /// </summary>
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
        }
        
        /// <summary>
        /// Leaving with text that differs from oldComment shows an alert and hands base.OnBack to
        /// it instead of leaving at once. In add mode both values start null, so an untouched
        /// screen leaves directly.
        /// </summary>
        protected override void OnBack()
        {
            if (comment != oldComment)
            {
                Notificator.ShowAlert(Translate.GetText("UnsavedChanges"), 
                    Translate.GetText("Cancel"),
                    Translate.GetText("Yes"), null, base.OnBack);
            }
            else
            {
                base.OnBack();
            }
            
        }
        
        public AuditAddCommentViewModel(IAuditRepository auditRepository) : base(false)
        {
            this.auditRepository = auditRepository;
        }
        
        private void OnAdd()
        {
            try
            {
                // An empty comment is never sent; the alert keeps the screen open.
                if (string.IsNullOrEmpty(comment))
                {
                    Notificator.ShowAlert(Translate.GetText("EmptyComment"), Translate.GetText("Ok"), null);
                    return;
                }
                
                // The shared list may still be null when the audit has no comments yet, and
                // creating it lets the Insert below work.
                if (State.SelectedAudit.Comments == null)
                {
                    State.SelectedAudit.Comments = new System.Collections.Generic.List<AuditCommentModel>();
                }
                
                var newComment = auditRepository.AddComment(organizationId, userId,
                    State.SelectedAudit.Item.LIRID, comment);

                // A null result from the repository adds nothing locally, but the screen still
                // closes. Index 0 keeps the newest comment at the top.
                if (newComment != null)
                {
                    State.SelectedAudit.Comments.Insert(0, 
                        new AuditCommentModel(Translate, newComment, 
                            IsEditModeEnable));
                }
                
                // Calls base.OnBack rather than the override, so no unsaved-changes alert follows
                // a successful add.
                base.OnBack();
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }
        
        private void OnSave()
        {
            if (commentItem != null)
            {
                // Saving an emptied comment deletes it, both from the shared list and through the
                // repository, instead of storing empty text.
                if (string.IsNullOrEmpty(comment))
                {
                    State.SelectedAudit.Comments.Remove(commentItem);
                    auditRepository.DeleteComment(organizationId,  commentItem.Item.LIRID,
                        commentItem.Item.LIRCID, commentItem.Item.ID);
                }
                else
                {
                    var editedComment = auditRepository.EditComment(organizationId, commentItem.Item.LIRID,
                        commentItem.LIRCID, comment, commentItem.Item.ID);

                    if (editedComment != null)
                    {
                        // Finds the shared list entry by the ID the repository returned and copies
                        // the new item, date and text onto it; the list screen shows them once it
                        // rebuilds its collection.
                        var index = State.SelectedAudit.Comments.FindIndex(x => x.Item.ID.Equals(editedComment.ID));
                        State.SelectedAudit.Comments[index].Item = editedComment;
                        
                        State.SelectedAudit.Comments[index].ModifyDate = editedComment.UpdatedDate.Value;
                        State.SelectedAudit.Comments[index].Comment = editedComment.Comment;
                    }
                }
            }
            base.OnBack();
        }

        /// <summary>
        /// Cancel leaves through base.OnBack, which skips the unsaved-changes check in the
        /// override.
        /// </summary>
        private void OnCancel()
        {
            base.OnBack();
        }
    }
}
