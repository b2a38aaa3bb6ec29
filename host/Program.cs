// The start of the program on this machine. Android can't run here, so this does Android's part for
// the app and no more: it reads the app's manifest, creates its Application and runs OnCreate, starts
// the launcher activity (which runs MvvmCross's setup, the project's Setup and Core.App, and the app
// start), then takes lines from the person at the keyboard and acts on the screen on top.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Host
{
    public static class Program
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        static readonly object questionLock = new object();
        static TaskCompletionSource<string> question;
        static Task step;

        const string Help =
            "commands: cmd <Command> [argument] | set <Property> <value> | click <view id> | tap <view id> [times] | press positive|negative|neutral|<item number> | back | show | quit\n" +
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
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));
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
                    RunCommand(ViewModelWith(words[1]), words[1], words.Length > 2 ? line.Substring(line.IndexOf(words[1]) + words[1].Length).Trim() : null);
                    break;
                case "set":
                    var target = ViewModelWith(words[1]);
                    var property = target.GetType().GetProperty(words[1]);
                    property.SetValue(target, MvxViewModelLoader.Convert(argument, property.PropertyType));
                    break;
                case "click":
                    var clicked = FindView(words[1]);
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
                case "press":
                    Press(words[1]);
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
            var id = (int)typeof(QuaneTo.Droid.Resource.Id).GetField(idName).GetValue(null);
            var dialog = AndroidSystem.TopDialog;
            return dialog != null ? dialog.FindViewById<View>(id) : AndroidSystem.TopActivity.FindViewById<View>(id);
        }

        static void RunCommand(object viewModel, string name, string argument)
        {
            var command = (ICommand)viewModel.GetType().GetProperty(name).GetValue(viewModel);
            object parameter = argument;
            var generic = command.GetType().IsGenericType ? command.GetType().GetGenericArguments()[0] : null;
            if (argument != null && generic != null && generic != typeof(object))
            {
                parameter = MvxViewModelLoader.Convert(argument, generic);
            }
            AndroidSystem.RunOnUiThread(() => command.Execute(parameter));
        }

        static void Press(string button)
        {
            var dialog = AndroidSystem.TopDialog as AlertDialog;
            if (dialog == null)
            {
                Console.WriteLine("no dialog with buttons is open");
                return;
            }
            int item;
            if (int.TryParse(button, out item))
            {
                AndroidSystem.RunOnUiThread(() => dialog.PerformItemClick(item));
                return;
            }
            var which = (DialogButtonType)Enum.Parse(typeof(DialogButtonType), button, true);
            AndroidSystem.RunOnUiThread(() => dialog.GetButton((int)which).PerformClick());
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
                foreach (var property in properties.Where(p => MvvmCross.Core.Platform.MvxSimplePropertyDictionaryExtensionMethods.IsSimple(p.PropertyType)
                    || typeof(ICollection).IsAssignableFrom(p.PropertyType)))
                {
                    object value;
                    try
                    {
                        value = property.GetValue(viewModel);
                    }
                    catch (Exception e)
                    {
                        value = "(" + e.GetBaseException().GetType().Name + ")";
                    }
                    if (value is ICollection collection)
                    {
                        value = "[" + collection.Count + " items]";
                    }
                    Console.WriteLine("  {0} = {1}", property.Name, value);
                }
                Console.WriteLine("  commands: " + string.Join(", ", properties.Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)).Select(p => p.Name)));
            }
            var dialog = AndroidSystem.TopDialog;
            if (dialog != null)
            {
                Console.WriteLine(dialog.Describe() + " (" + dialog.GetType().Name + ")");
            }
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
