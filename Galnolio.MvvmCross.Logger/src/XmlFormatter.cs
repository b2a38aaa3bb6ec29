/*
 * Renders a message as an XML document: a LogMessage root with one child element per parameter,
 * named by its key and holding its value, followed by a Message element.
 */
namespace Galnolio.MvvmCross.Logger
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    public class XmlFormatter : ILogFormatter
    {
        public string ApplyFormat(string message, List<LogParameter> parameters)
        {
            var xmlLogMessage = new XDocument();
            
            var xmlRequiredValues = new XElement("LogMessage");

            foreach (var key in parameters)
            {
                // Each key becomes an element name, so it must be a valid XML name; for example,
                // LogLevel=Info gives <LogLevel>Info</LogLevel>.
                var rv = new XElement(key.Key, key.Value);
                xmlRequiredValues.Add(rv);
            }
            
            // CDATA keeps the message text unescaped inside the element.
            var xmlMessage = new XElement("Message", new XCData(message));

            xmlRequiredValues.Add(xmlMessage);

            xmlLogMessage.Add(xmlRequiredValues);

            return xmlLogMessage.ToString();
        }
    }
}
