/*
 * Models one checkable row in the audit creation lists. Each row wraps either a category or a
 * supplier, depending on the constructor, and has a display text. Setting IsChecked through the
 * property raises change notification and publishes a selection message on the shared messenger.
 * The constructors and Clear write the backing field directly, so they publish nothing. The
 * selection command toggles the check through the property, so taps do publish.
 */
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class AuditCreationItemModel : BaseMvxNotifyPropertyChanged
    {
        public AuditCategoryResponse CategoryItem { get; set; }

        public AuditSupplierResponse SupplierItem { get; set; }

        public string Value { get; set; }

        public bool IsHidden { get; set; }

        public AuditCreationItemTypeEnum AuditCreationItemType { get; set; }

        private bool isChecked;
        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                SetProperty(ref this.isChecked, value);
                // The message is published on every set, even when the value was already the same.
                this.Messenger.Publish(new AuditCreationItemModelSelectedMessage(this));
            }
        }

        public AuditCreationItemModel(AuditCategoryResponse item, AuditCreationItemTypeEnum auditCreationItemType, bool isChecked = false)
        {
            this.CategoryItem = item;
            this.AuditCreationItemType = auditCreationItemType;
            // The field is written directly, so building a row neither notifies nor publishes and
            // never resolves the messenger.
            this.isChecked = isChecked;
            // For example, code "A1" with description "Safety" gives "A1 Safety".
            this.Value = item.Code + " " + item.CategoryDescription;
        }

        public AuditCreationItemModel(AuditSupplierResponse item, bool isChecked)
        {
            this.SupplierItem = item;
            this.AuditCreationItemType = AuditCreationItemTypeEnum.Suppliers;
            this.isChecked = isChecked;
            // For example, external id "42" with name "North Depot" gives "42. North Depot".
            this.Value = item.SupplierExternalId + ". " + item.SupplierName;
        }
        
        /// <summary>
        /// Unchecks the row and notifies bound views, but publishes no selection message, so
        /// message listeners are not told of the change.
        /// </summary>
        public void Clear()
        {
            isChecked = false;
            this.RaisePropertyChanged(() => IsChecked);
        }

        /// <summary>
        /// Resolved from the container the first time a message is published and then cached for
        /// this row.
        /// </summary>
        private IMvxMessenger messenger;
        public IMvxMessenger Messenger
        {
            get
            {
                if (messenger == null)
                {
                    messenger = Mvx.Resolve<IMvxMessenger>();
                }
                return messenger;
            }
        }

        private MvxCommand selectionCommand;
        public MvxCommand SelectionCommand
        {
            get
            {
                if (selectionCommand == null)
                {
                    // Going through the IsChecked property means each toggle both notifies and
                    // publishes.
                    selectionCommand = new MvxCommand(() =>
                    {
                        IsChecked = !IsChecked;
                    });
                }

                return selectionCommand;
            }
        }
    }
}
