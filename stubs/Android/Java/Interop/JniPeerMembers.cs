// Stand-in for Java.Interop's peer-member tables (Java.Interop.JniPeerMembers and the types the newer
// binding generator calls through it). With no JVM every reference is zero and every call returns the
// default of its type.
using System;

namespace Java.Interop
{
    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
        public bool IsValid => Handle != IntPtr.Zero;
    }

    public struct JniArgumentValue
    {
        readonly long value;

        public JniArgumentValue(bool value) { this.value = value ? 1 : 0; }
        public JniArgumentValue(int value) { this.value = value; }
        public JniArgumentValue(long value) { this.value = value; }
        public JniArgumentValue(float value) { this.value = BitConverter.SingleToInt32Bits(value); }
        public JniArgumentValue(double value) { this.value = BitConverter.DoubleToInt64Bits(value); }
        public JniArgumentValue(IntPtr value) { this.value = (long)value; }
        public JniArgumentValue(JniObjectReference value) { this.value = (long)value.Handle; }
    }

    public class JniType
    {
        /// <summary>
        /// Keeps only the name; the real JniType looks the class up through JNI at once and throws
        /// when it is missing.
        /// </summary>
        public JniType(string classname)
        {
            Name = classname;
        }

        public string Name { get; }
        public JniObjectReference PeerReference => default(JniObjectReference);
    }

    public interface IJavaPeerable
    {
        JniPeerMembers JniPeerMembers { get; }
    }

    public class JniPeerMembers
    {
        /// <summary>
        /// The real constructor throws on a null name or type, or on a type that is not
        /// IJavaPeerable; this one takes anything.
        /// </summary>
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            JniPeerType = new JniType(jniPeerTypeName);
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
            StaticFields = new JniStaticFields(this);
        }

        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }
        public JniStaticFields StaticFields { get; }
    }

    public sealed unsafe class JniInstanceMethods
    {
        internal JniInstanceMethods(JniPeerMembers members)
        {
            DeclaringType = members;
        }

        public JniPeerMembers DeclaringType { get; }

        public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
        {
            return default(JniObjectReference);
        }

        public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
        {
        }

        public void InvokeAbstractVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
        {
        }

        public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
        {
        }

        public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
        {
            return default(JniObjectReference);
        }
    }

    public sealed unsafe class JniStaticMethods
    {
        internal JniStaticMethods(JniPeerMembers members)
        {
        }

        public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters)
        {
            return default(JniObjectReference);
        }

        public void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters)
        {
        }
    }

    public sealed class JniStaticFields
    {
        internal JniStaticFields(JniPeerMembers members)
        {
        }

        public JniObjectReference GetObjectValue(string encodedMember)
        {
            return default(JniObjectReference);
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class JavaTypeParametersAttribute : Attribute
    {
        public JavaTypeParametersAttribute(string[] typeParameters)
        {
            TypeParameters = typeParameters;
        }

        public string[] TypeParameters { get; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// Keeps the one listener object (the implementor) behind a C# event of a binding: the first handler
    /// creates it and hands it to the Java setter, the last one removed hands it to the unsetter.
    /// </summary>
    public static class EventHelper
    {
        public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor,
            Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
            where TImplementor : Java.Lang.Object, TInterface
        {
            TImplementor impl = null;
            if (implementor == null || (impl = implementor.Target as TImplementor) == null)
            {
                impl = creator();
                implementor = new WeakReference(impl, true);
                setListener(impl);
            }
            add(impl);
        }

        public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor,
            Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
            where TImplementor : Java.Lang.Object, TInterface
        {
            var impl = implementor?.Target as TImplementor;
            if (impl == null)
            {
                return;
            }
            remove(impl);
            if (empty(impl))
            {
                unsetListener(impl);
                implementor = null;
                impl.Dispose();
            }
        }
    }
}
