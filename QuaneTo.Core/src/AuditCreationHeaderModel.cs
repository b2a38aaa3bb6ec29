/*
 * Models a collapsible section header in the audit creation lists. It holds an item type, whose
 * enum name doubles as the translation key for its title, and an observable collection of
 * checkable item rows. The selection command flips Expanded, which notifies bound views of the
 * change. The category and supplier constructors build new unchecked rows, while the third
 * constructor adopts a collection the caller already has.
 */
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace QuaneTo.Core
{
    public class AuditCreationHeaderModel : BaseMvxNotifyPropertyChanged
    {
        // ---------------------- Static -------------------------
        // -------------------------------------------------------

        private static ITranslatePlugin translate;

        // ---------------------- Fields -------------------------
        // -------------------------------------------------------

        private bool expanded;

        // ---------------------- Properties -------------------------
        // -----------------------------------------------------------

        public AuditCreationItemTypeEnum AuditCreationItemType { get; set; }

        /// <summary>
        /// Computed on every read from the enum name, so Suppliers looks up the key "Suppliers". No
        /// change notification is raised when AuditCreationItemType changes.
        /// </summary>
        public string Title
        {
            get
            {
                return Translate.GetText(AuditCreationItemType.ToString());
            }
        }

        /// <summary>
        /// Resolved from the container on first use and cached in the static field that all headers
        /// share.
        /// </summary>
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


        public ObservableCollection<AuditCreationItemModel> AuditCreationItemModels { get; set; }

        public bool Expanded
        {
            get
            {
                return expanded;
            }
            set
            {
                // SetProperty updates the field and raises PropertyChanged only when the value
                // actually differs.
                SetProperty(ref expanded, value);
            }
        }

        private MvxCommand selectionCommand;
        public MvxCommand SelectionCommand
        {
            get
            {
                // Created once per header and then reused, so bindings always see the same command
                // instance.
                if (selectionCommand == null)
                {
                    selectionCommand = new MvxCommand(() => 
                    {
                        Expanded = !Expanded;
                    }); ;
                }

                return selectionCommand;
            }
        }

        // ------------------- Initialization ---------------------
        // --------------------------------------------------------

        public AuditCreationHeaderModel(AuditCreationItemTypeEnum auditCreationItemType, List<AuditCategoryResponse> auditCategories)
        {
            this.AuditCreationItemType = auditCreationItemType;
            // Each category becomes an unchecked row that carries this header's type. The
            // categories list must not be null, or Select throws.
            this.AuditCreationItemModels = new ObservableCollection<AuditCreationItemModel>(auditCategories.Select(x => new AuditCreationItemModel(x, auditCreationItemType, false)));
        }

        public AuditCreationHeaderModel(List<AuditSupplierResponse> auditSuppliers)
        {
            this.AuditCreationItemType = AuditCreationItemTypeEnum.Suppliers;
            // The type is fixed to Suppliers, and each supplier becomes an unchecked row.
            this.AuditCreationItemModels = new ObservableCollection<AuditCreationItemModel>(auditSuppliers.Select(x => new AuditCreationItemModel(x, false)));
        }

        public AuditCreationHeaderModel(AuditCreationItemTypeEnum auditCreationItemType, ObservableCollection<AuditCreationItemModel> auditCategories)
        {
            this.AuditCreationItemType = auditCreationItemType;
            // The collection is kept by reference, so the caller and this header share it, and
            // additions or removals on either side show up in both.
            this.AuditCreationItemModels = auditCategories;
        }
    }
}
