// Stand-in for Mono.Android's java.lang bindings (Java.Lang): strings, boxed values, enums, throwables
// and the small interfaces the project's code implements, as plain .NET types.
using System;
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/CharSequence", "", "Java.Lang.ICharSequenceInvoker")]
    public partial interface ICharSequence : IJavaObject
    {
        int Length();

        char CharAt(int index);

        string ToString();
    }

    [Register("java/lang/Runnable", "", "Java.Lang.IRunnableInvoker")]
    public partial interface IRunnable : IJavaObject
    {
        void Run();
    }

    [Register("java/lang/Comparable", "", "Java.Lang.IComparableInvoker")]
    public partial interface IComparable : IJavaObject
    {
        int CompareTo(Object o);
    }

    [Register("java/lang/Cloneable", "", "Java.Lang.ICloneableInvoker")]
    public partial interface ICloneable : IJavaObject
    {
    }

    [Register("java/lang/String", DoNotGenerateAcw = true)]
    public sealed partial class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value ?? string.Empty;
        }

        /// <summary>
        /// A String made from a handle is empty here, and an Integer made from one holds 0; the
        /// real bindings read the value from the Java object.
        /// </summary>
        public String(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
            value = string.Empty;
        }

        public int Length() => value.Length;

        public char CharAt(int index) => value[index];

        public override string ToString() => value;

        public override bool Equals(object obj) => obj is String other && other.value == value;

        public override int GetHashCode() => value.GetHashCode();
    }

    [Register("java/lang/Integer", DoNotGenerateAcw = true)]
    public sealed partial class Integer : Object
    {
        public Integer(int value)
        {
            Value = value;
        }

        public Integer(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public int Value { get; }

        public int IntValue() => Value;

        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public override bool Equals(object obj) => obj is Integer other && other.Value == Value;

        public override int GetHashCode() => Value;

        public static explicit operator int(Integer value) => value.Value;
    }

    [Register("java/lang/Boolean", DoNotGenerateAcw = true)]
    public sealed partial class Boolean : Object
    {
        public Boolean(bool value)
        {
            Value = value;
        }

        public bool Value { get; }

        public bool BooleanValue() => Value;

        public override string ToString() => Value ? "true" : "false";

        public override bool Equals(object obj) => obj is Boolean other && other.Value == Value;

        public override int GetHashCode() => Value ? 1 : 0;
    }

    [Register("java/lang/Enum", DoNotGenerateAcw = true)]
    public abstract partial class Enum : Object, IComparable
    {
        protected Enum(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Every constant compares equal here; Java orders enum constants by their ordinal, the
        /// order in which they are declared.
        /// </summary>
        public virtual int CompareTo(Object o) => 0;
    }

    [Register("java/lang/Throwable", DoNotGenerateAcw = true)]
    public partial class Throwable : System.Exception, IJavaObject
    {
        IntPtr handle;

        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(IntPtr javaReference, JniHandleOwnership transfer)
        {
            handle = javaReference;
        }

        public IntPtr Handle => handle;

        public virtual Java.Interop.JniPeerMembers JniPeerMembers => null;

        protected virtual IntPtr ThresholdClass => IntPtr.Zero;

        protected virtual Type ThresholdType => typeof(Throwable);

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            handle = value;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public static Throwable FromException(System.Exception e)
        {
            return e as Throwable ?? new Throwable(e.ToString());
        }
    }

    [Register("java/lang/Exception", DoNotGenerateAcw = true)]
    public partial class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    [Register("java/lang/RuntimeException", DoNotGenerateAcw = true)]
    public partial class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }

        public RuntimeException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Java.Lang
{
    [Register("java/lang/IllegalStateException", DoNotGenerateAcw = true)]
    public partial class IllegalStateException : RuntimeException
    {
        public IllegalStateException()
        {
        }

        public IllegalStateException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/IllegalArgumentException", DoNotGenerateAcw = true)]
    public partial class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException()
        {
        }

        public IllegalArgumentException(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang
{
    [Register("java/lang/Float", DoNotGenerateAcw = true)]
    public sealed partial class Float : Object
    {
        public Float(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public float FloatValue() => Value;

        /// <summary>
        /// Java writes at least one decimal and its own exponent form, as 1f gives "1.0" and 1e10f
        /// "1.0E10"; .NET gives "1" and "1E+10".
        /// </summary>
        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public static explicit operator float(Float value) => value.Value;
    }
}
