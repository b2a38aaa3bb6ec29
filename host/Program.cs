// The start of the program on this machine. Android can't run here, so this does Android's part for
// the app and no more: it reads the app's manifest, creates its Application and runs OnCreate, starts
// the launcher activity (which runs MvvmCross's setup, the project's Setup and Core.App, and the app
// start), then takes lines from the person at the keyboard and acts on the screen on top.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Firebase.Messaging;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Host
{
    public static class Program
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        /// <summary>A path on the view models on screen: members, each with an optional index (`Content[0].InnerObjects[1]`).</summary>
        static readonly Regex path = new Regex(@"^(\w+)(\[\d+\])?(\.\w+(\[\d+\])?)*$");
        static readonly Regex member = new Regex(@"^(\w+)(?:\[(\d+)\])?$");
        static readonly object questionLock = new object();
        static TaskCompletionSource<string> question;
        static Task step;

        const string Help =
            "commands: cmd <Command> [argument] | set <Property> [value] | click <view id> [n] | tap <view id> [times] | type <text> | press positive|negative|neutral|<item number> | push <topic> <title> | <body> | open notification [id] | back | show | quit\n" +
            "a command or property may be a path to a row's (Content[0].TakePictureCommand), an argument or value a path to an object (Content[0]);\n" +
            "when a device or the sign-in asks (a line ending in '?'), the next line is its answer";

        public static void Main(string[] args)
        {
            HostInput.Ask = AskThePerson;
            Console.WriteLine(Help);
            Run(Start);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (Answer(line))
                {
                    Wait();
                    continue;
                }
                line = line.Trim();
                if (line == "quit")
                {
                    break;
                }
                if (line.Length > 0)
                {
                    Run(() => Execute(line));
                }
            }
        }

        /// <summary>Starts the app as Android does: the Application first, then the manifest's launcher activity.</summary>
        public static void Start()
        {
            var manifest = Manifest();
            var droid = typeof(QuaneTo.Droid.Setup).Assembly;
            var application = (Application)Activator.CreateInstance(
                droid.GetType((string)manifest.Root.Element("application").Attribute(android + "name")));
            application.OnCreate();

            var launcher = manifest.Descendants("activity")
                .First(a => a.Descendants("category").Any(c => (string)c.Attribute(android + "name") == Intent.CategoryLauncher));
            var intent = new Intent(application, droid.GetType((string)launcher.Attribute(android + "name")));
            intent.SetAction(Intent.ActionMain);
            intent.AddFlags(ActivityFlags.NewTask);
            application.StartActivity(intent);
        }

        static XDocument Manifest()
        {
            return XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));
        }

        /// <summary>Runs one step of the person's on a worker, so that a device asking mid-step can be answered.</summary>
        static void Run(Action action)
        {
            step = Task.Run(action);
            Wait();
        }

        static void Wait()
        {
            while (!step.IsCompleted && !Asking())
            {
                Task.WaitAny(new[] { step }, 100);
            }
            if (step.IsFaulted)
            {
                Console.WriteLine("error: " + step.Exception.GetBaseException().Message);
            }
            if (!Asking())
            {
                Settle();
                Print();
            }
        }

        public static void Execute(string line)
        {
            var words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            var argument = words.Length > 2 ? words[2] : null;
            switch (words[0])
            {
                case "cmd":
                    RunCommand(words[1], words.Length > 2 ? line.Substring(line.IndexOf(words[1]) + words[1].Length).Trim() : null);
                    break;
                case "set":
                    var target = Holder(words[1], out var property);
                    // No value is an emptied field: an empty text, as the field gives.
                    property.SetValue(target, Argument(argument ?? string.Empty, property.PropertyType));
                    break;
                case "click":
                    var clicked = argument == null ? FindView(words[1]) : FindViews(words[1]).ElementAt(int.Parse(argument));
                    AndroidSystem.RunOnUiThread(() => clicked.PerformClick());
                    break;
                case "tap":
                    var touched = FindView(words[1]);
                    for (var i = 0; i < (argument == null ? 1 : int.Parse(argument)); i++)
                    {
                        AndroidSystem.RunOnUiThread(() => touched.DispatchTouchEvent(new MotionEvent { Action = MotionEventActions.Down }));
                        AndroidSystem.RunOnUiThread(() => touched.DispatchTouchEvent(new MotionEvent { Action = MotionEventActions.Up }));
                    }
                    break;
                case "type":
                    TypeText(line.Substring(words[0].Length).Trim());
                    break;
                case "press":
                    Press(words[1]);
                    break;
                case "push":
                    Push(words[1], argument ?? string.Empty);
                    break;
                case "open":
                    OpenNotification(argument);
                    break;
                case "back":
                    AndroidSystem.Back();
                    break;
                case "show":
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }

        static View FindView(string idName)
        {
            var id = ViewId(idName);
            var dialog = AndroidSystem.TopDialog;
            return dialog != null ? dialog.FindViewById<View>(id) : AndroidSystem.TopActivity.FindViewById<View>(id);
        }

        static int ViewId(string idName)
        {
            return (int)typeof(QuaneTo.Droid.Resource.Id).GetField(idName).GetValue(null);
        }

        /// <summary>The views with that id on screen (the dialog on top, else the top activity), in layout order.</summary>
        static View[] FindViews(string idName)
        {
            var id = ViewId(idName);
            var dialog = AndroidSystem.TopDialog;
            return Views(dialog != null ? dialog.Window.DecorView : AndroidSystem.TopActivity.Window.DecorView).Where(view => view.Id == id).ToArray();
        }

        /// <summary>The view and every view inside it, in layout order.</summary>
        public static IEnumerable<View> Views(View view)
        {
            yield return view;
            var group = view as ViewGroup;
            for (var i = 0; group != null && i < group.ChildCount; i++)
            {
                foreach (var child in Views(group.GetChildAt(i)))
                {
                    yield return child;
                }
            }
        }

        static void RunCommand(string name, string argument)
        {
            var holder = Holder(name, out var property);
            var command = (ICommand)property.GetValue(holder);
            object parameter = argument;
            var generic = command.GetType().IsGenericType ? command.GetType().GetGenericArguments()[0] : null;
            if (argument != null)
            {
                parameter = Argument(argument, generic ?? typeof(object));
            }
            AndroidSystem.RunOnUiThread(() => command.Execute(parameter));
        }

        /// <summary>
        /// What an argument or value hands on: the object that a path on screen names (a row, an item
        /// of a list), else the text as the target's type.
        /// </summary>
        static object Argument(string text, Type type)
        {
            var first = member.Match(text.Split('.')[0]).Groups[1].Value;
            if (path.IsMatch(text) && ViewModelsOnScreen().Any(viewModel => viewModel.GetType().GetProperty(first) != null))
            {
                return Follow(ViewModelWith(first), text.Split('.'));
            }
            return type == typeof(object) ? text : MvxViewModelLoader.Convert(text, type);
        }

        /// <summary>
        /// The object that holds a path's last member, and that member: the first view model on screen
        /// that has the path's first member, followed along the path.
        /// </summary>
        static object Holder(string memberPath, out PropertyInfo property)
        {
            var members = memberPath.Split('.');
            var holder = Follow(ViewModelWith(member.Match(members[0]).Groups[1].Value), members.Take(members.Length - 1));
            property = holder.GetType().GetProperty(members.Last())
                ?? throw new InvalidOperationException(holder.GetType().Name + " has no " + members.Last());
            return holder;
        }

        static object Follow(object from, IEnumerable<string> members)
        {
            foreach (var step in members.Select(m => member.Match(m)))
            {
                var property = from.GetType().GetProperty(step.Groups[1].Value)
                    ?? throw new InvalidOperationException(from.GetType().Name + " has no " + step.Groups[1].Value);
                from = property.GetValue(from);
                if (step.Groups[2].Success)
                {
                    from = ((IEnumerable)from).Cast<object>().ElementAt(int.Parse(step.Groups[2].Value));
                }
            }
            return from;
        }

        /// <summary>Fills the text field of the dialog on top, as the person types into it.</summary>
        static void TypeText(string text)
        {
            var dialog = AndroidSystem.TopDialog;
            var field = dialog == null ? null : Views(dialog.Window.DecorView).OfType<EditText>().FirstOrDefault();
            if (field == null)
            {
                Console.WriteLine("no dialog with a text field is open");
                return;
            }
            AndroidSystem.RunOnUiThread(() => field.Text = text);
        }

        static void Press(string button)
        {
            int item;
            var list = AndroidSystem.TopDialog is Dialog shown && !(shown is AlertDialog)
                ? Views(shown.Window.DecorView).OfType<AdapterView>().FirstOrDefault() : null;
            if (list != null && int.TryParse(button, out item))
            {
                AndroidSystem.RunOnUiThread(() => list.PerformItemClick(item < list.ChildCount ? list.GetChildAt(item) : null, item, item));
                return;
            }
            var dialog = AndroidSystem.TopDialog as AlertDialog;
            if (dialog == null)
            {
                Console.WriteLine("no dialog with buttons is open");
                return;
            }
            if (int.TryParse(button, out item))
            {
                AndroidSystem.RunOnUiThread(() => dialog.PerformItemClick(item));
                return;
            }
            var which = (DialogButtonType)Enum.Parse(typeof(DialogButtonType), button, true);
            var pressed = dialog.GetButton((int)which);
            if (pressed == null)
            {
                Console.WriteLine("the dialog has no " + which + " button");
                return;
            }
            AndroidSystem.RunOnUiThread(() => pressed.PerformClick());
        }

        /// <summary>
        /// Firebase's part: a message sent to a topic reaches the messaging service the app's manifest
        /// declares, when this device is subscribed to that topic.
        /// </summary>
        static void Push(string topic, string message)
        {
            if (!FirebaseMessaging.Instance.Topics.Contains(topic))
            {
                Console.WriteLine("this device is not subscribed to " + topic);
                return;
            }
            var service = Manifest().Descendants("service")
                .First(s => s.Descendants("action").Any(a => (string)a.Attribute(android + "name") == "com.google.firebase.MESSAGING_EVENT"));
            var receiver = (FirebaseMessagingService)Activator.CreateInstance(
                typeof(QuaneTo.Droid.Setup).Assembly.GetType((string)service.Attribute(android + "name")));
            var parts = message.Split(new[] { '|' }, 2);
            receiver.OnMessageReceived(new RemoteMessage(null, new RemoteMessage.Notification(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : null, null)));
        }

        /// <summary>
        /// A tap on a shown notification (the newest, or the one with that id): its content intent is
        /// sent, and an auto-cancelling notification goes away.
        /// </summary>
        static void OpenNotification(string id)
        {
            var shown = AndroidSystem.Notifications.Where(n => id == null || n.Key.ToString() == id).ToList();
            if (shown.Count == 0)
            {
                Console.WriteLine("no notification is shown");
                return;
            }
            var notification = shown.Last();
            if (notification.Value.AutoCancel)
            {
                AndroidX.Core.App.NotificationManagerCompat.From(Application.Context).Cancel(notification.Key);
            }
            notification.Value.ContentIntent?.Send();
        }

        static object TopViewModel()
        {
            return ViewModelOf(AndroidSystem.TopActivity);
        }

        static object ViewModelOf(object view)
        {
            return view?.GetType().GetProperty("ViewModel")?.GetValue(view);
        }

        /// <summary>The view models on screen: the top activity's, then those of the fragments it shows (tabs).</summary>
        static object[] ViewModelsOnScreen()
        {
            var activity = AndroidSystem.TopActivity;
            var fragments = activity?.HostedFragments ?? new object[0];
            return new[] { ViewModelOf(activity) }.Concat(fragments.Reverse().Select(ViewModelOf))
                .Where(viewModel => viewModel != null).Distinct().ToArray();
        }

        static object ViewModelWith(string member)
        {
            return ViewModelsOnScreen().FirstOrDefault(viewModel => viewModel.GetType().GetProperty(member) != null)
                ?? throw new InvalidOperationException("no view model on screen has " + member);
        }

        /// <summary>
        /// Waits while the app works in the background: until no progress dialog shows and the screen
        /// on top has stayed the same for a second and a half.
        /// </summary>
        public static void Settle()
        {
            var until = DateTime.Now.AddSeconds(120);
            var quietSince = DateTime.Now;
            var screen = Tuple.Create<object, object>(AndroidSystem.TopActivity, AndroidSystem.TopDialog);
            while (DateTime.Now < until && !Asking())
            {
                Thread.Sleep(200);
                var now = Tuple.Create<object, object>(AndroidSystem.TopActivity, AndroidSystem.TopDialog);
                if (!now.Equals(screen) || now.Item2 is ProgressDialog)
                {
                    screen = now;
                    quietSince = DateTime.Now;
                }
                else if (DateTime.Now - quietSince > TimeSpan.FromSeconds(1.5))
                {
                    break;
                }
            }
        }

        static void Print()
        {
            var activity = AndroidSystem.TopActivity;
            Console.WriteLine("== {0}", activity?.GetType().Name ?? "no activity");
            foreach (var viewModel in ViewModelsOnScreen())
            {
                Console.WriteLine("-- {0}", viewModel.GetType().Name);
                var properties = viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetIndexParameters().Length == 0).OrderBy(p => p.Name).ToList();
                foreach (var property in properties.Where(p => !typeof(ICommand).IsAssignableFrom(p.PropertyType)))
                {
                    if (IsSimple(property.PropertyType) || typeof(ICollection).IsAssignableFrom(property.PropertyType))
                    {
                        PrintValue("  ", property.Name, Read(property, viewModel));
                    }
                    else if (property.DeclaringType == viewModel.GetType())
                    {
                        // A model of the screen's own that it shows lists from (an audit's items).
                        PrintLists("  ", property.Name + ".", Read(property, viewModel));
                    }
                }
                Console.WriteLine("  commands: " + string.Join(", ", properties.Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)).Select(p => p.Name)));
            }
            var dialog = AndroidSystem.TopDialog;
            if (dialog != null)
            {
                Console.WriteLine(dialog.Describe() + " (" + dialog.GetType().Name + ")");
            }
        }

        /// <summary>A property's value; a list prints its items, each with its index, and their lists beneath them.</summary>
        static void PrintValue(string indent, string name, object value)
        {
            if (!(value is ICollection collection))
            {
                Console.WriteLine("{0}{1} = {2}", indent, name, value);
                return;
            }
            Console.WriteLine("{0}{1} = [{2} items]", indent, name, collection.Count);
            var index = 0;
            foreach (var item in collection)
            {
                Console.WriteLine("{0}  {1}: {2}", indent, index++, Label(item));
                PrintLists(indent + "    ", string.Empty, item);
            }
        }

        /// <summary>The lists that an object holds, those with items (a row's inner rows, a model's items).</summary>
        static void PrintLists(string indent, string prefix, object item)
        {
            var lists = item == null || IsSimple(item.GetType()) ? new PropertyInfo[0] : item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && typeof(ICollection).IsAssignableFrom(p.PropertyType));
            foreach (var list in lists.Where(p => Read(p, item) is ICollection inner && inner.Count > 0))
            {
                PrintValue(indent, prefix + list.Name, Read(list, item));
            }
        }

        static object Read(PropertyInfo property, object owner)
        {
            try
            {
                return property.GetValue(owner);
            }
            catch (Exception e)
            {
                return "(" + e.GetBaseException().GetType().Name + ")";
            }
        }

        static bool IsSimple(Type type)
        {
            return MvvmCross.Core.Platform.MvxSimplePropertyDictionaryExtensionMethods.IsSimple(type);
        }

        /// <summary>
        /// What a person reads on a row: its name, title, text, comment or value (or another name or
        /// value, such as an item's name or a line's value), else that of the model it shows (its Item),
        /// else its type.
        /// </summary>
        static string Label(object item)
        {
            if (item == null || IsSimple(item.GetType()))
            {
                return item?.ToString();
            }
            var shown = item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(p => p.Name == "Item" && p.GetIndexParameters().Length == 0);
            return Text(item) ?? (shown == null ? null : Text(Read(shown, item))) ?? item.GetType().Name;
        }

        static string Text(object item)
        {
            var texts = item?.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0).ToList() ?? new List<PropertyInfo>();
            return new[] { "Name", "Title", "Text", "Comment", "Value" }.Select(name => texts.FirstOrDefault(p => p.Name == name))
                .Concat(texts.Where(p => p.Name.EndsWith("Name") || p.Name.EndsWith("Value")))
                .Where(p => p != null).Select(p => Read(p, item) as string).FirstOrDefault(t => !string.IsNullOrEmpty(t));
        }

        static string AskThePerson(string prompt)
        {
            var answer = new TaskCompletionSource<string>();
            lock (questionLock)
            {
                question = answer;
            }
            Console.WriteLine(prompt.TrimEnd() + (prompt.TrimEnd().EndsWith("?") ? " " : "? "));
            return answer.Task.Result;
        }

        static bool Asking()
        {
            lock (questionLock)
            {
                return question != null;
            }
        }

        static bool Answer(string line)
        {
            TaskCompletionSource<string> answered;
            lock (questionLock)
            {
                answered = question;
                question = null;
            }
            if (answered == null)
            {
                return false;
            }
            answered.SetResult(line);
            return true;
        }
    }
}
