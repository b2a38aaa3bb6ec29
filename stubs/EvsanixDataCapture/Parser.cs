// Stand-in for the Evsanix data capture SDK's parser (Evsanix.DataCapture.Parser.Parser and its
// results): a parser is made for a context, and the licence of the context must cover it. The
// stand-in's licence check always refuses (see DataCaptureContext.ForLicenseKey), so Create throws,
// as the SDK reports a parser it may not give; the format type is Evsanix.DataCapture.Parser's ParserDataFormat.
using System.Collections.Generic;
using Android.Runtime;
using Evsanix.DataCapture.Core.Capture;

namespace Evsanix.DataCapture.Parser
{
    [Register("com/evsanix/datacapture/parser/Parser", DoNotGenerateAcw = true)]
    public sealed partial class Parser : Java.Lang.Object
    {
        Parser()
        {
        }

        public static Parser Create(DataCaptureContext context, ParserDataFormat dataFormat)
        {
            if (context == null || !context.IsLicensed)
            {
                throw new Java.Lang.RuntimeException("The licence does not allow a parser: the data capture context is not licensed.");
            }
            return new Parser();
        }

        /// <summary>Only a parser of a licensed context could parse; none is made here.</summary>
        public ParsedData ParseString(string data)
        {
            throw new Java.Lang.RuntimeException("The parser is not licensed.");
        }
    }

    [Register("com/evsanix/datacapture/parser/ParsedData", DoNotGenerateAcw = true)]
    public partial class ParsedData : Java.Lang.Object
    {
        internal ParsedData(IDictionary<string, ParsedField> fieldsByName)
        {
            FieldsByName = fieldsByName;
        }

        public IDictionary<string, ParsedField> FieldsByName { get; }
    }

    [Register("com/evsanix/datacapture/parser/ParsedField", DoNotGenerateAcw = true)]
    public partial class ParsedField : Java.Lang.Object
    {
        internal ParsedField(string name, string rawString)
        {
            Name = name;
            RawString = rawString;
        }

        internal string Name { get; }

        public string RawString { get; }
    }
}
