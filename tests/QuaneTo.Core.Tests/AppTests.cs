/*
 * Tests of the core App once Initialize has filled the static MvvmCross container: every concrete
 * view model can be built from it, app start picks its first screen by whether a token is stored,
 * navigation parameters reach Init by name, and activity logs map to messages. The platform field
 * is created before each constructor body calls Initialize, and Dispose tears it down, so each
 * test starts on a fresh platform. The "Mvx" collection runs these tests one at a time because the
 * container is static.
 */
using System;
using System.Linq;
using System.Reflection;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.Core.Tests
{
    [Collection("Mvx")]
    public class AppTests : IDisposable
    {
        readonly TestPlatform platform = new TestPlatform();

        public AppTests()
        {
            new App().Initialize();
        }

        public void Dispose()
        {
            platform.Dispose();
        }

        [Fact]
        public void EveryViewModelIsBuiltByTheIocOnceTheAppIsInitialized()
        {
            // What a sign-in stores, and the label the premium scanner hands its edit screen.
            var settings = Mvx.Resolve<ISettingsRepository>();
            settings.SaveSettings(SettingsKeys.UserId.ToString(), "7");
            settings.SaveSettings(SettingsKeys.UserName.ToString(), "Alice");
            settings.SaveSettings(SettingsKeys.OrganizationId.ToString(), "30");
            settings.SaveSettings(SettingsKeys.OrganizationName.ToString(), "Demo");
            Mvx.Resolve<ViewState>().ScannerInfoToEdit = new ScannerInfo(null, null,
                new System.Collections.Generic.List<ScannerInfoDetail> { new ScannerInfoDetail("00", "SSCC", "1234", true) }, false, false);

            // Each non-abstract MvxViewModel subclass in App's assembly is collected, including
            // those that no test opens.
            var viewModels = typeof(App).Assembly.GetTypes()
                .Where(x => !x.IsAbstract && typeof(MvxViewModel).IsAssignableFrom(x))
                .ToList();

            // Every type is tried, not just up to the first failure, so one run reports all the
            // view models the container cannot build.
            var failures = viewModels
                .Select(type =>
                {
                    try
                    {
                        Mvx.IocConstruct(type);
                        return null;
                    }
                    catch (Exception e)
                    {
                        // A failure becomes "TypeName: message", and these are joined line by line
                        // in the assertion message.
                        return type.Name + ": " + e.Message;
                    }
                })
                .Where(x => x != null)
                .ToList();

            // Guards against the reflection finding nothing, which would let the next assertion
            // pass with no view models checked.
            Assert.True(viewModels.Count > 40);
            Assert.True(!failures.Any(), string.Join("\n", failures));
        }

        [Fact]
        public void AppStartShowsTheLoginAndWithAStoredLoginTheMainScreenThatRefreshesItsData()
        {
            Mvx.Resolve<IMvxAppStart>().Start();
            // With no token stored, starting requests exactly one screen, the login.
            Assert.Equal(typeof(LoginViewModel), platform.Dispatcher.Requests.Single().ViewModelType);

            Mvx.Resolve<IUserRepository>().SetTokenId("token");
            // The login request from the first start is dropped, and Load makes the dispatcher
            // build the view model it is asked for, so ViewModels holds the main screen.
            platform.Dispatcher.Requests.Clear();
            platform.Dispatcher.Load = true;
            Mvx.Resolve<IMvxAppStart>().Start();

            var main = Assert.IsType<MainViewModel>(platform.Dispatcher.ViewModels.Single());
            // The private flag is read by reflection, because the main screen exposes nothing
            // public that shows it will fetch its data.
            Assert.True((bool)Field(main, "needsFetchData"));
        }

        [Fact]
        public void ContactSelectionFillsTheDetailsInitByParameterName()
        {
            platform.Dispatcher.Load = true;
            var contacts = Mvx.IocConstruct<ContactsViewModel>();
            // Shown screens have their branding; the contact cells take their colour from it.
            Assert.NotNull(contacts.Branding);
            var contact = new Contact { Name = "Ann Lee", Group = "Quality", Site = "Oslo", Phone = "555-12 34" };

            // The contact is wrapped in the cell type the list shows, with the screen's
            // translator.
            contacts.SelectionCommand.Execute(new CellContact(contact, contacts.Translate));

            var details = Assert.IsType<ContactDetailsViewModel>(platform.Dispatcher.ViewModels.Single());
            Assert.Equal("Ann Lee", details.Name);
            Assert.Equal("Quality", details.Group);
            // The contact's Site arrives as the details' Location, so the value is matched to its
            // Init parameter by name and not copied field by field.
            Assert.Equal("Oslo", details.Location);
            Assert.Equal("555-12 34", details.PhoneNumber);
        }

        [Fact]
        public void ParameterObjectFillsInitByItsPropertyName()
        {
            platform.Dispatcher.Load = true;
            var landing = Mvx.IocConstruct<PurchaseOrderLandingViewModel>();

            landing.GoToOrdersCommand.Execute();

            var orders = Assert.IsType<PurchaseOrdersViewModel>(platform.Dispatcher.ViewModels.Single());
            // The operation type reaches the orders screen's private field, showing that a
            // parameter object's property is matched to Init by name.
            Assert.Equal(PurchaseOrderOperationType.Full, Field(orders, "purchaseOrderOperationType"));
        }

        [Fact]
        public void ActivityLogOfADateChangeShowsTheDateAndOfAClearedDateTheChangeAlone()
        {
            // Two logs differ only in RelatedValue: one has a timestamp and one is empty.
            var logs = ActivityLogModel.MapList(new[] { "2026-03-05 14:30:00", "" }
                .Select(x => new ActivityLog { LogSource = "Activity", LogItem = "ScheduledEndDateChanged", RelatedValue = x, CreatedByName = "Anna Berg" }).ToList());

            // The timestamp becomes a day, month abbreviation and year after the fixed text, and
            // the empty value leaves the text with nothing after it, without an error.
            Assert.Equal(new[] { "Changed the end date to 05 Mar 2026", "Changed the end date to " }, logs.Select(x => x.Message));
        }

        static object Field(object target, string name)

        {
            // An unknown field name makes GetField return null, so the test fails with an
            // exception here rather than reading a wrong value.
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }
    }
}
