// Stand-in for MvvmCross 5's property-change base classes (MvvmCross.Core.ViewModels).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.ViewModels
{
    public abstract class MvxMainThreadDispatchingObject
    {
        /// <summary>Runs through the registered dispatcher, or at once when none is registered.</summary>
        protected void InvokeOnMainThread(Action action, bool maskExceptions = true)
        {
            IMvxMainThreadDispatcher dispatcher;
            if (Mvx.TryResolve(out dispatcher))
            {
                dispatcher.RequestMainThreadAction(action, maskExceptions);
            }
            else
            {
                action();
            }
        }
    }

    public abstract class MvxNotifyPropertyChanged : MvxMainThreadDispatchingObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body as MemberExpression ?? (property.Body as UnaryExpression)?.Operand as MemberExpression;
            RaisePropertyChanged(body.Member.Name);
        }

        protected void RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));
        }

        protected void RaiseAllPropertiesChanged()
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));
        }

        protected virtual void RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            // The event is raised on the calling thread here, whereas MvvmCross's
            // MvxNotifyPropertyChanged can marshal it to the main thread through the dispatcher,
            // which its default settings do.
            PropertyChanged?.Invoke(this, changedArgs);
        }

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}
