/*
 * Bindable wrapper around an AuditComment that copies its text, date and LIRCID into properties.
 * It exposes edit and delete commands, and each one publishes a message carrying this model. The
 * messenger they publish through is static, so every instance shares it.
 */
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;

namespace QuaneTo.Core
{
	public class AuditCommentModel : BaseMvxNotifyPropertyChanged
	{
		public AuditComment Item { get; set; }

		[Newtonsoft.Json.JsonIgnore]
		public ITranslatePlugin Translate { get; private set; }

		public long LIRCID { get; set; }

		public string Comment
		{
			get { return comment; }
			set { SetProperty(ref comment, value); }
		}

		public DateTime ModifyDate
		{
			get { return modifyDate; }
			set { SetProperty(ref modifyDate, value); }
		}

		public bool IsEditModeActive
		{
			get { return isEditModeActive; }
			set { SetProperty(ref isEditModeActive, value); }
		}

		[Newtonsoft.Json.JsonIgnore]
		private static IMvxMessenger messenger;

		private string comment;
		private DateTime modifyDate;
		private bool isEditModeActive;

		[Newtonsoft.Json.JsonIgnore]
		private MvxCommand editCommand;

		[Newtonsoft.Json.JsonIgnore]
		public MvxCommand EditCommand
		{
			get
			{
				return editCommand ?? (editCommand = new MvxCommand(() =>
				{
					// Hands the whole model to the listener rather than acting on the comment
					// itself.
					messenger.Publish(new AuditCommentEditMessage(this));
				}));
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		private MvxCommand deleteCommand;

		[Newtonsoft.Json.JsonIgnore]
		public MvxCommand DeleteCommand
		{
			get
			{
				return deleteCommand ?? (deleteCommand = new MvxCommand(() =>
				{
					// Publishes the delete request only; the model itself is not removed or
					// changed here.
					messenger.Publish(new AuditCommentDeleteMessage(this));
				}));
			}
		}

		public AuditCommentModel()
		{
		}

		public AuditCommentModel(ITranslatePlugin translate, AuditComment auditComment, bool isEditModeActive = false)
		{
			Item = auditComment;
			Translate = translate;
			Comment = auditComment.Comment;
			// Uses the last update time when present, otherwise the creation time, which must then
			// be non-null.
			ModifyDate = auditComment.UpdatedDate ?? auditComment.CreatedDate.Value;
			IsEditModeActive = isEditModeActive;
            LIRCID = auditComment.LIRCID;
            // The messenger field is static, so each construction through this overload reassigns
            // the single messenger that every instance's commands publish through.
            messenger = Mvx.Resolve<IMvxMessenger>();
		}
	}
}
