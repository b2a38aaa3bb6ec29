/*
 * Builds the contact filter screen and saves the user's choices. On construction it subscribes to
 * filter-selection messages and loads, in the background, the organisation, its saved filters and
 * all contacts. The distinct non-blank names, groups and sites of those contacts become up to
 * three filter groups, each with a badge counting its checked entries; the badge is recomputed
 * whenever a selection message arrives. Leaving the screen writes the checked entries back only
 * when they differ from the stored ones in count, values or types. Clearing, after a confirmation
 * alert, empties the stored filters and every entry. Both saving and clearing publish a refresh
 * message and use the organisation set by LoadData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class ContactsFilterViewModel : ProjectBaseViewModel
    {
        IContactsFilterRepository contactsFilterRepository;
        /// <summary>
        /// Set by LoadData; Save and OnClearAllFilters read its OrganisationId, so both depend on
        /// the load having finished.
        /// </summary>
        Organisation organization;

        /// <summary>
        /// Static so that a new instance can remove the subscription left by an earlier instance
        /// before subscribing again, keeping one live handler.
        /// </summary>
        static MvxSubscriptionToken contactsFilterModelSelectedMessageSubscriptionToken;

        ObservableCollection<ContactsFilterGroupModel> content;
        public ObservableCollection<ContactsFilterGroupModel> Content
        {
            get { return content; }
            set
            {
                SetProperty(ref content, value);
            }
        }

        string filtersCount;
        public string FiltersCount
        { 
            get { return filtersCount; } 
            set 
            { 
                // IsFiltersCountVisible is derived from filtersCount, so its change is raised here
                // as well; a null or empty value hides the badge.
                SetProperty(ref filtersCount, value);
                RaisePropertyChanged(() => IsFiltersCountVisible);
            } 
        }
        public bool IsFiltersCountVisible
        { 
            get { return !string.IsNullOrEmpty(filtersCount); } 
        }

        MvxCommand clearAllFiltersCommand;
        public MvxCommand ClearAllFiltersCommand
        {
            get
            {
                if (clearAllFiltersCommand == null)
                    clearAllFiltersCommand = new MvxCommand(() =>
                    {
                        // The alert gets OnClearAllFilters as its last callback and null for the
                        // other, so the command itself clears nothing.
                        Notificator.ShowAlert("Are you sure you want to clear all filters?", "NO", "YES", null, OnClearAllFilters);
                    });
                return clearAllFiltersCommand;
            }
        }

        public ContactsFilterViewModel(IContactsRepository contactsRepository, IContactsFilterRepository contactsFilterRepository) : base(false)
        {
            this.contactsRepository = contactsRepository;
            this.contactsFilterRepository = contactsFilterRepository;

            // Drops the handler that a previous filter screen registered through the shared static
            // token.
            if (contactsFilterModelSelectedMessageSubscriptionToken != null && Messenger.HasSubscriptionsFor<ContactsFilterModelSelectedMessage>())
            {
                Messenger.Unsubscribe<ContactsFilterModelSelectedMessage>(contactsFilterModelSelectedMessageSubscriptionToken);
                contactsFilterModelSelectedMessageSubscriptionToken.Dispose();
                contactsFilterModelSelectedMessageSubscriptionToken = null;
            }
            contactsFilterModelSelectedMessageSubscriptionToken = Messenger.Subscribe<ContactsFilterModelSelectedMessage>(message =>
            {
                CalculateFiltersCount();
            });

            // Loading runs in the background, so Content stays null until the contacts arrive.
            RunInAsync(LoadData);
        }

        /// <summary>
        /// Reads the organisation first because both the filter lookup and later saving need its
        /// id.
        /// </summary>
        async Task LoadData()
        {
            try
            {
                organization = await organizationRepository.GetOrganization();
                var filters = await contactsFilterRepository.GetContactsFilters(organization.OrganisationId);
                // Passes null for both the filters and the search text, unlike the contacts list,
                // which passes its stored filters and search text.
                var contacts = await contactsRepository.GetContacts(null, null);
                if (contacts != null && contacts.Any())
                {
                    List<ContactsFilterGroupModel> groups = new List<ContactsFilterGroupModel>();

                    // Example: names "Ann", " ", "Bob", "Ann" give the list "Ann", "Bob"; blanks
                    // are dropped and the rest sorted.
                    var names = contacts.Select(x => x.Name).Distinct().Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x).OrderBy(x => x).ToList();
                    if (names != null && names.Any())
                    {
                        // The saved filters go to every group together with its values.
                        groups.Add(new ContactsFilterGroupModel("name_ico", ContactFilterEnum.NAME, names, filters));
                    }

                    var groupsL = contacts.Select(x => x.Group).Distinct().Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x).OrderBy(x => x).ToList();
                    if (groupsL != null && groupsL.Any())
                    {
                        groups.Add(new ContactsFilterGroupModel("group_ico", ContactFilterEnum.GROUP, groupsL, filters));
                    }

                    var sites = contacts.Select(x => x.Site).Distinct().Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x).OrderBy(x => x).ToList();
                    if (sites != null && sites.Any())
                    {
                        groups.Add(new ContactsFilterGroupModel("site_ico", ContactFilterEnum.SITE, sites, filters));
                    }

                    // With no non-blank name, group or site, Content is left as it was.
                    if (groups.Any())
                    {
                        Content = new ObservableCollection<ContactsFilterGroupModel>(groups);
                        CalculateFiltersCount();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Example: 3 checked gives "3", 12 checked gives "9+", and 0 gives null, which hides that
        /// group's badge.
        /// </summary>
        void CalculateFiltersCount()
        {
            if (Content != null && Content.Any())
            {
                foreach (var item in Content)
                {
                    var count = item.ContactsFilterModels.Count(y => y.IsChecked);
                    if (count > 0 && count < 10)
                        item.FiltersCount = count.ToString();
                    else if (count > 9)
                        item.FiltersCount = "9+";
                    else
                        item.FiltersCount = null;
                }
            }
        }

        protected override void OnBack()
        {
            // Save is async void, so the back navigation continues without waiting for it to
            // finish.
            Save();

            base.OnBack();
        }

        async void Save()
        {
            try
            {
                if (Content != null && Content.Any())
                {
                    // Flattens the checked entries of all groups into one list of filters for the
                    // current organisation.
                    var items = Content.SelectMany(x => x.ContactsFilterModels).Where(x => x.IsChecked).ToList();
                    var contactsFilters = items.Select(x => new ContactsFilter
                    {
                        ContactFilterType = x.ContactFilterType,
                        OrganisationId = organization.OrganisationId,
                        Value = x.Value
                    }).ToList();

                    var filters = await contactsFilterRepository.GetContactsFilters(organization.OrganisationId);
                    // Equal counts lead to a comparison of the values and the types, each sorted
                    // by value and joined with newlines; if both match, nothing is written.
                    if (filters != null && contactsFilters != null && filters.Count == contactsFilters.Count)
                    {
                        var filtersOrdered = filters.OrderBy(x => x.Value);
                        var contactsFiltersOrdered = contactsFilters.OrderBy(x => x.Value);
                        if (filtersOrdered.Select(x => x.Value).ToList().ListToString("\n") == contactsFiltersOrdered.Select(x => x.Value).ToList().ListToString("\n") &&
                            filtersOrdered.Select(x => x.ContactFilterType.ToString()).ToList().ListToString("\n") == contactsFiltersOrdered.Select(x => x.ContactFilterType.ToString()).ToList().ListToString("\n"))
                        {
                            return;
                        }
                    }
                    else if (filters == null || !filters.Any())
                    {
                        // Reached when the stored set is null, or when the counts differ; if
                        // nothing is stored and nothing is checked, there is nothing to save.
                        if (contactsFilters == null || !contactsFilters.Any())
                        {
                            return;
                        }
                    }

                    // After the write, the refresh message makes the contacts list reload with the
                    // new filters.
                    this.contactsFilterRepository.SaveContactsFilters(contactsFilters, this.organization.OrganisationId);
                    Messenger.Publish(new RefreshDataMessage(this));
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Runs only from the confirmation alert. It clears the stored filters first, then unchecks
        /// every entry on screen.
        /// </summary>
        void OnClearAllFilters()
        {
            try
            {
                contactsFilterRepository.ClearAllContactsFilters(organization.OrganisationId);

                if (Content != null && Content.Any())
                {
                    foreach (var item in Content)
                    {
                        foreach (var x in item.ContactsFilterModels)
                        {
                            x.Clear();
                        }
                    }
                    // Recounting here sets every group badge to null, since no entry is checked
                    // any more.
                    CalculateFiltersCount();

                    // Published only when the screen has groups; with no Content the repository is
                    // still cleared.
                    Messenger.Publish(new RefreshDataMessage(this));
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }
    }
}
