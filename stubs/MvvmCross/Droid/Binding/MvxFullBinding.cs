// Stand-in for MvvmCross 5's binding (MvvmCross.Binding.Bindings.MvxFullBinding): watches the source path
// on the data context (each object along it that raises PropertyChanged) and sets the target, through
// the binding's converter when it names one ("." or no path is the data context itself); in the
// two-way modes the target's own changes are written back to the source.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Android.Util;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace MvvmCross.Binding.BindingContext
{
    public class MvxFullBinding : IMvxUpdateableBinding
    {
        readonly MvxBindingDescription description;
        readonly IMvxTargetBinding targetBinding;
        readonly MvxBindingMode mode;
        readonly string[] path;
        readonly List<KeyValuePair<INotifyPropertyChanged, int>> watched = new List<KeyValuePair<INotifyPropertyChanged, int>>();
        object dataContext;

        public MvxFullBinding(object target, MvxBindingDescription description, IMvxTargetBindingFactory factory)
        {
            this.description = description;
            // Splits on dots only, so an indexed step such as Items[2] becomes a property name
            // that is never found and the fallback is used; MvvmCross's path parser takes
            // indexers.
            path = string.IsNullOrEmpty(description.SourcePath) || description.SourcePath == "." ? new string[0] : description.SourcePath.Split('.');
            targetBinding = factory.CreateBinding(target, description.TargetName);
            if (targetBinding == null)
            {
                Log.Warn("MvxBind", "Failed to create target binding for " + description.TargetName + " on " + target.GetType().Name);
                return;
            }
            mode = description.Mode == MvxBindingMode.Default ? targetBinding.DefaultMode : description.Mode;
            if (mode == MvxBindingMode.TwoWay || mode == MvxBindingMode.OneWayToSource)
            {
                targetBinding.SubscribeToEvents();
                targetBinding.ValueChanged += OnTargetValueChanged;
            }
        }

        public object DataContext
        {
            get { return dataContext; }
            set
            {
                dataContext = value;
                Watch();
                UpdateTarget();
            }
        }

        void Watch()
        {
            Unwatch();
            var current = dataContext;
            for (int i = 0; i < path.Length && current != null; i++)
            {
                if (current is INotifyPropertyChanged notifying)
                {
                    notifying.PropertyChanged += OnSourcePropertyChanged;
                    watched.Add(new KeyValuePair<INotifyPropertyChanged, int>(notifying, i));
                }
                current = i < path.Length - 1 ? Read(current, path[i]) : null;
            }
        }

        void Unwatch()
        {
            foreach (var pair in watched)
            {
                pair.Key.PropertyChanged -= OnSourcePropertyChanged;
            }
            watched.Clear();
        }

        void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var index = watched.FindIndex(pair => ReferenceEquals(pair.Key, sender));
            index = index < 0 ? -1 : watched[index].Value;
            if (index < 0 || !(string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == path[index]))
            {
                return;
            }
            if (index < path.Length - 1)
            {
                Watch();
            }
            if (mode != MvxBindingMode.OneTime)
            {
                UpdateTarget();
            }
        }

        static object Read(object source, string name)
        {
            var property = source.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            try
            {
                return property?.GetValue(source);
            }
            catch (TargetInvocationException)
            {
                return null;
            }
        }

        bool TryReadSource(out object value)
        {
            value = dataContext;
            foreach (var name in path)
            {
                if (value == null)
                {
                    return false;
                }
                var property = value.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null)
                {
                    return false;
                }
                try
                {
                    value = property.GetValue(value);
                }
                catch (TargetInvocationException e)
                {
                    Log.Warn("MvxBind", "Problem reading " + description.SourcePath + ": " + e.InnerException?.Message);
                    return false;
                }
            }
            return dataContext != null;
        }

        void UpdateTarget()
        {
            if (targetBinding == null || mode == MvxBindingMode.OneWayToSource || dataContext == null)
            {
                return;
            }
            object value;
            var found = TryReadSource(out value);
            if (found && description.Converter != null)
            {
                try
                {
                    value = description.Converter.Convert(value, targetBinding.TargetType, description.ConverterParameter, CultureInfo.CurrentUICulture);
                }
                catch (Exception e)
                {
                    Log.Warn("MvxBind", "Converter failed for " + description.SourcePath + ": " + e.Message);
                    found = false;
                }
            }
            // The converter's result is used as it is: MvvmCross treats its UnsetValue constant as
            // a call for the fallback and DoNothing as no update, which this stub does not check.
            Action set = () => targetBinding.SetValue(found ? value : description.FallbackValue);
            IMvxMainThreadDispatcher dispatcher;
            if (Mvx.TryResolve(out dispatcher))
            {
                dispatcher.RequestMainThreadAction(set);
            }
            else
            {
                set();
            }
        }

        void OnTargetValueChanged(object sender, MvxTargetChangedEventArgs e)
        {
            if (path.Length == 0)
            {
                return;
            }
            var owner = dataContext;
            for (int i = 0; i < path.Length - 1 && owner != null; i++)
            {
                owner = Read(owner, path[i]);
            }
            var property = owner?.GetType().GetProperty(path[path.Length - 1], BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite)
            {
                var value = e.Value;
                if (description.Converter != null)
                {
                    try
                    {
                        value = description.Converter.ConvertBack(value, property.PropertyType, description.ConverterParameter, CultureInfo.CurrentUICulture);
                    }
                    catch (Exception ex)
                    {
                        Log.Warn("MvxBind", "Converter can't convert back for " + description.SourcePath + ": " + ex.Message);
                        return;
                    }
                }
                property.SetValue(owner, MvxValueConversion.MakeSafeValue(value, property.PropertyType));
            }
        }

        public void Dispose()
        {
            Unwatch();
            if (targetBinding != null)
            {
                targetBinding.ValueChanged -= OnTargetValueChanged;
                targetBinding.Dispose();
            }
        }
    }
}
