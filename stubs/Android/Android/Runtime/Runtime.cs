// Stand-in for Mono.Android's binding runtime (Android.Runtime): the attributes, handle ownership and
// peer interfaces that generated binding code uses. There is no JVM here: every Java handle is zero.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property
        | AttributeTargets.Field | AttributeTargets.Constructor | AttributeTargets.Enum, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector)
            : this(name)
        {
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
        public int ApiSince { get; set; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
        public bool Conditional { get; set; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
        DoNotRegister = 16,
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    /// <summary>Wraps a managed delegate for Java; with no JVM the delegate is handed back as it is.</summary>
    public static class JNINativeWrapper
    {
        public static Delegate CreateDelegate(Delegate dlg)
        {
            return dlg;
        }
    }

    /// <summary>A java.util.List peer; only lists that exist in Java come through here, so none do.</summary>
    [Register("java/util/ArrayList", DoNotGenerateAcw = true)]
    public partial class JavaList : Java.Lang.Object, IList
    {
        /// <summary>
        /// Items live only in this managed list; nothing is copied to or from a Java list.
        /// </summary>
        readonly ArrayList items = new ArrayList();

        public JavaList()
        {
        }

        public JavaList(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public static IList FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            return handle == IntPtr.Zero ? null : new JavaList(handle, transfer);
        }

        public object this[int index] { get { return items[index]; } set { items[index] = value; } }
        public bool IsFixedSize => false;
        public bool IsReadOnly => false;
        public int Count => items.Count;
        public bool IsSynchronized => false;
        public object SyncRoot => items.SyncRoot;
        public int Add(object value) => items.Add(value);
        public void Clear() => items.Clear();
        public bool Contains(object value) => items.Contains(value);
        public void CopyTo(Array array, int index) => items.CopyTo(array, index);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        public int IndexOf(object value) => items.IndexOf(value);
        public void Insert(int index, object value) => items.Insert(index, value);
        public void Remove(object value) => items.Remove(value);
        public void RemoveAt(int index) => items.RemoveAt(index);
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e)
        {
            Exception = e;
        }

        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    /// <summary>The Android environment's hook for managed exceptions nobody caught.</summary>
    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary>Called by the host when an exception escapes the app; true when a handler took it.</summary>
        public static bool RaiseUnhandled(Exception e)
        {
            var handler = UnhandledExceptionRaiser;
            if (handler == null)
            {
                return false;
            }
            var args = new RaiseThrowableEventArgs(e);
            handler(null, args);
            return args.Handled;
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// A plain managed as-cast: an object that isn't a TResult gives null here, where
        /// Mono.Android's JavaCast casts the Java object and throws InvalidCastException when it
        /// can't.
        /// </summary>
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            return instance as TResult;
        }
    }
}

namespace Android.Runtime
{
    public static class CharSequence
    {
        public static IntPtr ToLocalJniHandle(Java.Lang.ICharSequence value)
        {
            return value == null ? IntPtr.Zero : value.Handle;
        }
    }

    public partial class JavaList
    {
        /// <summary>
        /// A list that isn't a Java peer gives zero here; Mono.Android copies it into a new
        /// java.util.ArrayList.
        /// </summary>
        public static IntPtr ToLocalJniHandle(IList items)
        {
            return items is IJavaObject javaObject ? javaObject.Handle : IntPtr.Zero;
        }
    }
}

namespace Android.Runtime
{
    /// <summary>A java.util.List peer of T; only lists that exist in Java come through here, so none do.</summary>
    [Register("java/util/ArrayList", DoNotGenerateAcw = true)]
    public partial class JavaList<T> : JavaList, System.Collections.Generic.IList<T>
    {
        public JavaList(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public static new System.Collections.Generic.IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            return handle == IntPtr.Zero ? null : new JavaList<T>(handle, transfer);
        }

        public static IntPtr ToLocalJniHandle(System.Collections.Generic.IList<T> items)
        {
            return items is IJavaObject javaObject ? javaObject.Handle : IntPtr.Zero;
        }

        public new T this[int index] { get { return (T)base[index]; } set { base[index] = value; } }
        public void Add(T item) => base.Add(item);
        public bool Contains(T item) => base.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => base.CopyTo(array, arrayIndex);
        public int IndexOf(T item) => base.IndexOf(item);
        public void Insert(int index, T item) => base.Insert(index, item);
        public bool Remove(T item) { var found = base.Contains(item); base.Remove(item); return found; }
        public new System.Collections.Generic.IEnumerator<T> GetEnumerator() { foreach (T item in (IList)this) yield return item; }
    }

    /// <summary>A Java array peer; only arrays that exist in Java come through here, so none do.</summary>
    public static class JavaArray<T>
    {
        public static System.Collections.Generic.IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            // A non-zero handle gives an empty array; Mono.Android reads the Java array's
            // elements.
            return handle == IntPtr.Zero ? null : new T[0];
        }

        /// <summary>
        /// Always zero, even for a non-null list; Mono.Android copies the items into a new Java
        /// array.
        /// </summary>
        public static IntPtr ToLocalJniHandle(System.Collections.Generic.IList<T> value)
        {
            return IntPtr.Zero;
        }
    }
}

namespace Android.Runtime
{
    /// <summary>Marks an int parameter that the binding generator would have turned into an enum.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue, AllowMultiple = false)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
