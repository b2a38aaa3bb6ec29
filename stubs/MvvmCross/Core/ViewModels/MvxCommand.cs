// Stand-in for MvvmCross 5's commands (MvvmCross.Core.ViewModels): ICommand wrappers around delegates.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();

        void Execute();

        bool CanExecute();
    }

    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        readonly Action execute;
        readonly Func<bool> canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute()
        {
            return canExecute == null || canExecute();
        }

        public bool CanExecute(object parameter)
        {
            return CanExecute();
        }

        public void Execute()
        {
            if (CanExecute())
            {
                execute();
            }
        }

        public void Execute(object parameter)
        {
            Execute();
        }
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand
    {
        readonly Action<T> execute;
        readonly Func<T, bool> canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute()
        {
            return CanExecute(null);
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(Cast(parameter));
        }

        public void Execute()
        {
            Execute(null);
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                execute(Cast(parameter));
            }
        }

        static T Cast(object parameter)
        {
            if (parameter == null)
            {
                return default(T);
            }
            if (parameter is T)
            {
                return (T)parameter;
            }
            return (T)MvxViewModelLoader.Convert(parameter.ToString(), typeof(T));
        }
    }

    public class MvxAsyncCommand : MvxCommandBase, IMvxCommand
    {
        readonly Func<Task> execute;
        readonly Func<bool> canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Nothing records a run in progress, so this answers true while an earlier ExecuteAsync is
        /// still running, and a second Execute starts the work again; MvvmCross's async commands
        /// answer false then unless concurrent runs were allowed.
        /// </summary>
        public bool CanExecute()
        {
            return canExecute == null || canExecute();
        }

        public bool CanExecute(object parameter)
        {
            return CanExecute();
        }

        /// <summary>Starts the work and returns, as MvvmCross does; ExecuteAsync is the task to await.</summary>
        public void Execute()
        {
            Report(ExecuteAsync());
        }

        public void Execute(object parameter)
        {
            Execute();
        }

        public Task ExecuteAsync(object parameter = null)
        {
            return CanExecute() ? execute() : Task.CompletedTask;
        }

        /// <summary>A started work that nobody awaits: its failure is written to the error output.</summary>
        internal static void Report(Task task)
        {
            task.ContinueWith(t => Console.Error.WriteLine("MvxAsyncCommand: " + t.Exception.GetBaseException()), TaskContinuationOptions.OnlyOnFaulted);
        }
    }

    public class MvxAsyncCommand<T> : MvxCommandBase, IMvxCommand
    {
        readonly Func<T, Task> execute;
        readonly Func<T, bool> canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// The same holds here: a run still in progress does not make CanExecute false, unlike in
        /// MvvmCross.
        /// </summary>
        public bool CanExecute()
        {
            return CanExecute(null);
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute((T)parameter);
        }

        public void Execute()
        {
            Execute(null);
        }

        /// <summary>Starts the work and returns, as MvvmCross does; ExecuteAsync is the task to await.</summary>
        public void Execute(object parameter)
        {
            MvxAsyncCommand.Report(ExecuteAsync(parameter));
        }

        public Task ExecuteAsync(object parameter = null)
        {
            return CanExecute(parameter) ? execute((T)parameter) : Task.CompletedTask;
        }
    }
}
