/*
 * Shows contacts grouped by their group name, narrowed by the saved filters and the search text.
 * OnCreate starts a load and subscribes to refresh messages, which the filter screen publishes
 * after saving or clearing, and to procedure-selection messages; OnDestroy drops only the refresh
 * subscription. Each load fetches the organisation once, reads its filters to set the badge,
 * fetches the matching contacts and builds one header cell per group with a contact cell for each
 * member inside it. A semaphore lets only one LoadContacts run at a time. Choosing a contact opens
 * its details screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class ContactsViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Holds the same list that is assigned to Content after each load.
        /// </summary>
        List<CellContent> allControls;

        /// <summary>
        /// Static so that each new instance can replace the subscriptions of the one before.
        /// </summary>
        static MvxSubscriptionToken selectedProcedureMessageToken;
        static MvxSubscriptionToken refreshDataMessageToken;

        IContactsFilterRepository contactsFilterRepository;
        Organisation organisation;

        /// <summary>
        /// Set to true in OnCreate and to false in OnDestroy; nothing here reads it.
        /// </summary>
        public bool IsLoaded { get; set; }
        public string Title { get { return Translate.GetText("Contacts"); } }

        List<CellContent> content;
        public List<CellContent> Content
        {
            get { return content; }
            set
            {
                SetProperty(ref content, value);
            }
        }

        string searchText = string.Empty;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                SetProperty(ref searchText, value);

                // Every change starts a new load, so each typed character triggers a reload.
                RunInAsync(LoadData);
            }
        }

        /// <summary>
        /// A count of one lets only a single LoadContacts build the list at a time; other calls
        /// wait until it releases.
        /// </summary>
        private readonly Semaphore loadingSemaphore = new Semaphore(1, 1);

        string filtersCount;
        public string FiltersCount
        { 
            get { return filtersCount; } 
            set 
            { 
                SetProperty(ref filtersCount, value);
                RaisePropertyChanged(() => IsFiltersCountVisible);
            } 
        }
        public bool IsFiltersCountVisible
        { 
            // IsFilters is always true, so the badge is visible exactly when filtersCount is
            // non-empty.
            get { return !string.IsNullOrEmpty(filtersCount) && IsFilters; } 
        }

        public bool IsFilters
        {
            get { return true; }
        }

        MvxCommand<CellContent> selectionCommand;
        public MvxCommand<CellContent> SelectionCommand
        {
            get
            {
                if (selectionCommand == null)
                    selectionCommand = new MvxCommand<CellContent>(OnSelection);
                return selectionCommand;
            }
        }

        MvxCommand filterCommand;
        public MvxCommand FilterCommand
        {
            get
            {
                if (filterCommand == null)
                    filterCommand = new MvxCommand(() =>
                    {
                        ShowViewModel<ContactsFilterViewModel>();
                    });
                return filterCommand;
            }
        }

        public ContactsViewModel() : base(false) 
        {
            // The repositories come from the MvvmCross container instead of from constructor
            // parameters.
            this.contactsRepository = Mvx.Resolve<IContactsRepository>();
            this.contactsFilterRepository = Mvx.Resolve<IContactsFilterRepository>();
        }

        public override void OnCreate()
        {
            base.OnCreate();

            IsLoaded = true;
            RunInAsync(LoadData);

            // The earlier token is removed before a new strong subscription is made, so a refresh
            // triggers one load and not one per created screen.
            if (refreshDataMessageToken != null && Messenger.HasSubscriptionsFor<RefreshDataMessage>())
            {
                Messenger.Unsubscribe<RefreshDataMessage>(refreshDataMessageToken);
            }
            // A strong reference keeps the handler registered even when nothing else holds it,
            // until it is unsubscribed.
            refreshDataMessageToken = Messenger.Subscribe<RefreshDataMessage>(message =>
            {
                RunInAsync(LoadData);
            }, MvxReference.Strong);

            if (Messenger.HasSubscriptionsFor<SelectedCellProcedureMessage>())
            {
                Messenger.Unsubscribe<SelectedCellProcedureMessage>(selectedProcedureMessageToken);
            }
            selectedProcedureMessageToken = Messenger.Subscribe<SelectedCellProcedureMessage>(message =>
            {
                OnSelection(message.Sender as CellContent);
            }, MvxReference.Strong);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            IsLoaded = false;
            // The selection subscription is left in place and is replaced on the next OnCreate.
            if (refreshDataMessageToken != null && Messenger.HasSubscriptionsFor<RefreshDataMessage>())
            {
                Messenger.Unsubscribe<RefreshDataMessage>(refreshDataMessageToken);
            }
        }


        async void LoadData()
        {
            try
            {
                // The organisation is fetched on the first load only and reused after that.
                if (organisation == null)
                    organisation = await organizationRepository.GetOrganization();

                await LoadContacts();
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        async Task LoadContacts()
        {
            loadingSemaphore.WaitOne();

            try
            {
                var filters = await contactsFilterRepository.GetContactsFilters(organisation.OrganisationId);
                // Example: 12 stored filters show "9+", 4 show "4", and none gives null, which
                // hides the badge.
                if (filters != null && filters.Any())
                {
                    if (filters.Count > 9)
                        FiltersCount = "9+";
                    else
                        FiltersCount = filters.Count.ToString();
                }
                else
                    FiltersCount = null;

                var contactsList = await contactsRepository.GetContacts(filters, SearchText);

                // Example: contacts in groups A, B, A give two header cells, A and B, in the order
                // the groups first appear.
                List<CellContent> contents = contactsList.GroupBy(x => x.Group).Select(x =>
                       new CellContent
                       {
                           Name = x.First().Group,
                           InnerObjects = new List<CellContent>(),
                           IsMainProcess = true,
                           BarColor = Branding.ListFirstAccentColor
                       }).ToList();

                foreach (Contact procedure in contactsList)
                {
                    // Every contact finds its header, because the headers were built from the
                    // groups of this same list.
                    contents.FirstOrDefault(x => x.Name == procedure.Group).InnerObjects.Add(new CellContact(procedure, Translate));
                }

                allControls = contents;
                Content = allControls;
            }
            finally
            {
                // Released in finally, so a failed load does not block the next one.
                loadingSemaphore.Release();
            }
        }

        /// <summary>
        /// Header cells are ignored; only a CellContact opens the details screen.
        /// </summary>
        void OnSelection(CellContent item)
        {
            if (item is CellContact)
            {
                CellContact contact = item is CellContact ? item as CellContact : null;
                if (contact != null)
                {
                    // Passes the contact's name, group, site and phone number as navigation
                    // parameters.
                    ShowViewModel<ContactDetailsViewModel>(new 
                    {
                        contactName = contact.Name
                        ,contactGroup = contact.Group
                        ,contactLocation = contact.Site
                        ,contactPhoneNumber = contact.PhoneNumber
                    });
                }
            }
        }
    }
}
