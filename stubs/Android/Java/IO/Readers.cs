// Stand-in for Java's character readers (java.io.InputStreamReader, BufferedReader) and IOException.
using System.IO;
using Android.Runtime;

namespace Java.IO
{
    [Register("java/io/IOException", DoNotGenerateAcw = true)]
    public partial class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    [Register("java/io/Reader", DoNotGenerateAcw = true)]
    public abstract partial class Reader : Java.Lang.Object
    {
        internal abstract TextReader Text { get; }
    }

    [Register("java/io/InputStreamReader", DoNotGenerateAcw = true)]
    public partial class InputStreamReader : Reader
    {
        readonly StreamReader reader;

        public InputStreamReader(Stream @in)
        {
            reader = new StreamReader(@in);
        }

        internal override TextReader Text => reader;
    }

    [Register("java/io/BufferedReader", DoNotGenerateAcw = true)]
    public partial class BufferedReader : Reader
    {
        readonly Reader @in;

        public BufferedReader(Reader @in)
        {
            this.@in = @in;
        }

        /// <summary>
        /// No buffer of its own, unlike Java: it reads through the wrapped reader's StreamReader,
        /// so both share one position.
        /// </summary>
        internal override TextReader Text => @in.Text;

        public string ReadLine()
        {
            return Text.ReadLine();
        }
    }
}
