/*
 * Turns a data-access Audit into a list-ready model. The constructor derives a display name with
 * the item count, a list type, a lock status relative to the given user, abnormality and checked
 * counts, and mapped item models. Update later re-syncs the stored item count and name from
 * AuditItems and tells bindings to refresh every property. The translation plugin is resolved once
 * and shared across all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class AuditModel : BaseMvxNotifyPropertyChanged
    {
        private bool hasAbnormalities, hasComments, hasNextPage;
        private int abnormalities, checkedCount;
        private List<AuditItemModel> auditItems;

        public Audit Item { get; set; }

        public DateTime CreateTime { get; set; }

        public string Name { get; set; }

        public string BlockedByUserName { get; set; }

        public AuditStatus Status { get; set; }

        public AuditListType Type { get; set; }

        public bool HasAbnormalities
        {
            get { return hasAbnormalities; }
            set { SetProperty(ref hasAbnormalities, value); }
        }

        public int Abnormalities
        {
            get { return abnormalities; }
            set { SetProperty(ref abnormalities, value); }
        }

        public string AbnormalitiesText
        {
            // Built on each read from Abnormalities and the translation plugin; for example, 3
            // abnormalities gives "3 " followed by the translated word.
            get { return $"{Abnormalities} {Translate.GetText("Abnormalities")}"; }
        }

        public int Checked
        {
            get { return checkedCount; }
            set { SetProperty(ref checkedCount, value); }
        }

        public int Count { get; set; }

        public List<AuditItemModel> AuditItems
        {
            get { return auditItems; }
            set { SetProperty(ref auditItems, value); }
        }

        public bool HasComments
        {
            get { return hasComments; }
            set { SetProperty(ref hasComments, value); }
        }

        public List<AuditCommentModel> Comments { get; set; }

        public bool HasNextPage
        {
            get { return hasNextPage; }
            set { SetProperty(ref hasNextPage, value); }
        }

		[Newtonsoft.Json.JsonIgnore]
		private static ITranslatePlugin translate;

		[Newtonsoft.Json.JsonIgnore]
		public ITranslatePlugin Translate
		{
			get
			{
				if (translate == null)
				{
					translate = Mvx.Resolve<ITranslatePlugin>();
				}
				return translate;
			}
		}

		public AuditModel()
        {
        }

        public AuditModel(Audit audit, long userId)
        {
            Item = audit;

            // Backfills a zero NumberOfItems from the loaded Items list by writing back into the
            // Audit itself. For example, 0 with 4 items becomes 4, and Name then reads "Name (4)".
            if (audit.NumberOfItems == 0 && audit.Items != null && audit.Items.Any())
            {
                audit.NumberOfItems = audit.Items.Count;
            }

            Name = $"{audit.Name} ({audit.NumberOfItems})";

            // Closed audits get no Status assignment, so Status keeps its default value.
            if (audit.IsClosed)
            {
                Type = AuditListType.Finished;
            }
            else
            {
                Type = AuditListType.Open;

                // Lock state is judged relative to userId. No lock gives Open, a lock by this user
                // gives InProgress, and a lock by anyone else gives Blocked.
                if (!audit.BlockedForUser.HasValue)
                {
                    Status = AuditStatus.Open;
                }
                else
                {
                    if (audit.BlockedForUser == userId)
                    {
                        Status = AuditStatus.InProgress;
                    }
                    else
                    {
                        Status = AuditStatus.Blocked;

                        // BlockedByUserName stays null when the audit carries no username.
                        if (!string.IsNullOrEmpty(audit.Username))
                        {
                            BlockedByUserName = audit.Username;
                        }
                    }
                }
            }

            // When the audit's Abnormalities is null, the property keeps 0, so HasAbnormalities
            // below becomes false.
            if (audit.Abnormalities.HasValue)
            {
                Abnormalities = audit.Abnormalities.Value;
            }

            if (Abnormalities > 0)
            {
                HasAbnormalities = true;
            }
            else
            {
                HasAbnormalities = false;
            }

            if (audit.CheckedItems.HasValue)
            {
                Checked = audit.CheckedItems.Value;
            }

            // Maps the item entities into AuditItemModel instances for the list.
            AuditItems = AuditItemModel.MapList(audit.Items);
        }

        public void Update()
        {
            if (AuditItems != null)
            {
                // When AuditItems is null, the stored NumberOfItems is left as it is, and only the
                // name is rebuilt from it.
                Item.NumberOfItems = AuditItems.Count;
            }

            Name = $"{Item.Name} ({Item.NumberOfItems})";

            // Raises change for every property, which also covers AbnormalitiesText and the plain
            // auto-properties whose setters do not notify.
            RaiseAllPropertiesChanged();
        }
    }
}
