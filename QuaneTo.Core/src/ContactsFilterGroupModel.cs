/*
 * Models one expandable group of contact filters of a single ContactFilterType. The constructor
 * turns each filter string into a ContactsFilterModel and pre-checks those found among the earlier
 * checked filters of the same type. SelectionCommand toggles Expanded. Title comes from
 * translating the enum member's name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class ContactsFilterGroupModel : BaseMvxNotifyPropertyChanged
    {
        /// <summary>
        /// Shared by all groups and resolved from the Mvx container on the first read of Translate.
        /// </summary>
        private static ITranslatePlugin translate;
        private bool expanded;
        private string filtersCount;
        private MvxCommand selectionCommand;

        public string IconName { get; set; }
        public ContactFilterEnum ContactFilterType { get; set; }
        public string Title => Translate.GetText(ContactFilterType.ToString());
        public ITranslatePlugin Translate
        {
            get
            {
                if (null == translate)
                    translate = Mvx.Resolve<ITranslatePlugin>();
                return translate;
            }
        }
        public ObservableCollection<ContactsFilterModel> ContactsFilterModels { get; set; }
        public bool Expanded
        {
            get => expanded; 
            set => SetProperty(ref expanded, value);
        }
        public string FiltersCount
        {
            get => filtersCount; 
            set
            {
                SetProperty(ref filtersCount, value);
                // IsFiltersCountVisible is computed from filtersCount, so its change is raised
                // here by hand; a null or empty count hides it.
                RaisePropertyChanged(() => IsFiltersCountVisible);
            }
        }
        public bool IsFiltersCountVisible => !string.IsNullOrEmpty(filtersCount);
        public MvxCommand SelectionCommand
        {
            get
            {
                selectionCommand ??= new MvxCommand(() =>
                    {
                        Expanded = !Expanded;
                    });
                return selectionCommand;
            }
        }

        public ContactsFilterGroupModel(string iconName, ContactFilterEnum contactFilterType, List<string> contactsFilterList, List<ContactsFilter> checkedContactsFilters = null)
        {
            IconName = iconName;
            ContactFilterType = contactFilterType;
            // This is null when no checked filters were passed; otherwise it holds the values of
            // the checked filters whose type matches this group.
            List<string> checkedContactsFiltersForType = checkedContactsFilters?.Where(x => x.ContactFilterType == contactFilterType).Select(x => x.Value).ToList();
            // For example, list [A, B, C] with checked (this type, B) and (another type, A) gives
            // A unchecked, B checked and C unchecked. With no matching checked filters every model
            // starts unchecked. contactsFilterList must not be null, or Select throws.
            if ((null != checkedContactsFiltersForType) && checkedContactsFiltersForType.Any())
                ContactsFilterModels = new ObservableCollection<ContactsFilterModel>(contactsFilterList.Select(x => new ContactsFilterModel(x, contactFilterType, checkedContactsFiltersForType.Contains(x))));
            else
                ContactsFilterModels = new ObservableCollection<ContactsFilterModel>(contactsFilterList.Select(x => new ContactsFilterModel(x, contactFilterType, false)));
        }
    }
}
