// Stand-in for MvvmCross 5's binding targets (MvvmCross.Binding, MvvmCross.Binding.Bindings.Target,
// MvvmCross.Binding.Droid.Target): a target binding sets one value on its view and reports the view's
// own changes back; the fallback target sets a public property by reflection (and reads it back when
// the view has a "<Name>Changed" event) or hands an event to a bound command.
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Android.Content;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid;

namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource,
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }

        MvxBindingMode DefaultMode { get; }

        void SetValue(object value);

        void SubscribeToEvents();

        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }

    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        readonly WeakReference target;

        protected MvxTargetBinding(object target)
        {
            this.target = new WeakReference(target);
        }

        protected object Target => target.Target;

        public abstract Type TargetType { get; }

        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        public abstract void SetValue(object value);

        public virtual void SubscribeToEvents()
        {
        }

        protected virtual void FireValueChanged(object newValue)
        {
            ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }
    }

    /// <summary>
    /// Sets the value on the target through SetValueImpl, skipping values it reported itself; the
    /// target's changes while it is being set are not reported back.
    /// </summary>
    public abstract class MvxConvertingTargetBinding : MvxTargetBinding
    {
        bool isUpdatingSource;
        bool isUpdatingTarget;

        protected MvxConvertingTargetBinding(object target) : base(target)
        {
        }

        public override void SetValue(object value)
        {
            var target = Target;
            if (target == null || isUpdatingSource)
            {
                return;
            }
            isUpdatingTarget = true;
            try
            {
                SetValueImpl(target, value);
            }
            finally
            {
                isUpdatingTarget = false;
            }
        }

        protected abstract void SetValueImpl(object target, object value);

        protected override void FireValueChanged(object newValue)
        {
            if (isUpdatingTarget)
            {
                return;
            }
            isUpdatingSource = true;
            try
            {
                base.FireValueChanged(newValue);
            }
            finally
            {
                isUpdatingSource = false;
            }
        }
    }

    /// <summary>A public property of the target, read back on its "&lt;Name&gt;Changed" event when it has one.</summary>
    public class MvxPropertyInfoTargetBinding : MvxConvertingTargetBinding
    {
        readonly PropertyInfo property;
        readonly EventInfo changed;
        Delegate handler;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo property) : base(target)
        {
            this.property = property;
            changed = target.GetType().GetEvent(property.Name + "Changed");
        }

        public override Type TargetType => property.PropertyType;

        public override MvxBindingMode DefaultMode => changed != null ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value)
        {
            property.SetValue(target, MvxValueConversion.MakeSafeValue(value, property.PropertyType));
        }

        public override void SubscribeToEvents()
        {
            var target = Target;
            if (target == null || changed == null || handler != null)
            {
                return;
            }
            handler = MvxEventHandlers.Create(changed.EventHandlerType, () => FireValueChanged(property.GetValue(target)));
            changed.AddEventHandler(target, handler);
        }

        protected override void Dispose(bool isDisposing)
        {
            var target = Target;
            if (target != null && handler != null)
            {
                changed.RemoveEventHandler(target, handler);
                handler = null;
            }
        }
    }

    /// <summary>An event of the target (a click) bound to a command: raising it executes the command.</summary>
    public class MvxEventNameTargetBinding : MvxTargetBinding
    {
        readonly EventInfo eventInfo;
        readonly Delegate handler;
        ICommand command;

        public MvxEventNameTargetBinding(object target, EventInfo eventInfo) : base(target)
        {
            this.eventInfo = eventInfo;
            handler = MvxEventHandlers.Create(eventInfo.EventHandlerType, Raise);
            eventInfo.AddEventHandler(target, handler);
        }

        public override Type TargetType => typeof(ICommand);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override void SetValue(object value)
        {
            command = value as ICommand;
        }

        void Raise()
        {
            var current = command;
            if (current != null && current.CanExecute(null))
            {
                current.Execute(null);
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            var target = Target;
            if (target != null)
            {
                eventInfo.RemoveEventHandler(target, handler);
            }
        }
    }

    internal static class MvxEventHandlers
    {
        /// <summary>A handler of the event's delegate type that ignores its arguments and runs the action.</summary>
        public static Delegate Create(Type handlerType, Action action)
        {
            var invoke = handlerType.GetMethod("Invoke");
            var parameters = Array.ConvertAll(invoke.GetParameters(), p => System.Linq.Expressions.Expression.Parameter(p.ParameterType, p.Name));
            var body = System.Linq.Expressions.Expression.Invoke(System.Linq.Expressions.Expression.Constant(action));
            return System.Linq.Expressions.Expression.Lambda(handlerType, body, parameters).Compile();
        }
    }

    public static class MvxValueConversion
    {
        /// <summary>Turns a bound value into one the target property takes (numbers, enums, text, nulls).</summary>
        public static object MakeSafeValue(object value, Type propertyType)
        {
            var underlying = Nullable.GetUnderlyingType(propertyType);
            if (value == null)
            {
                return propertyType.IsValueType && underlying == null ? Activator.CreateInstance(propertyType) : null;
            }
            var type = underlying ?? propertyType;
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            if (type.IsEnum)
            {
                return value is string text ? Enum.Parse(type, text, true) : Enum.ToObject(type, value);
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
            }
            return value;
        }
    }
}

namespace MvvmCross.Binding.Droid.Target
{
    public abstract class MvxAndroidTargetBinding : MvvmCross.Binding.Bindings.Target.MvxConvertingTargetBinding
    {
        protected MvxAndroidTargetBinding(object target) : base(target)
        {
        }

        protected Context AndroidContext => Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext;
    }
}
