// Stand-in for Java's processes (java.lang.Runtime.exec, Process): the stand-in device runs no
// programs, so starting one fails as it does for a program that is not there.
using System.IO;
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/Runtime", DoNotGenerateAcw = true)]
    public partial class Runtime : Object
    {
        static readonly Runtime runtime = new Runtime();

        public static Runtime GetRuntime()
        {
            return runtime;
        }

        public Process Exec(string[] progArray)
        {
            throw new Java.IO.IOException("Cannot run program \"" + progArray[0] + "\": error=2, No such file or directory");
        }
    }

    [Register("java/lang/Process", DoNotGenerateAcw = true)]
    public abstract partial class Process : Object
    {
        public abstract Stream InputStream { get; }

        public abstract void Destroy();
    }
}
