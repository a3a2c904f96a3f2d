/*
 * Converts objects to and from XML text with XmlSerializer. Message is the base of MPProntoXML, so
 * calls such as MPProntoXML.FromXml run the generic code here. XMLStuff repeats the same FromXml
 * outside that hierarchy.
 */
namespace WindowsMobile6Client
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    public abstract class Message
    {
        protected const Char ATTRIBUTE_SEPARATOR = '|';
        protected const Char PROPERTY_SEPARATOR = '?';

        public static string GetMessageType(string xmlMessage)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, LoadXml fetches no external DTDs or entities.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(xmlMessage);
            XmlElement root = xmlDocument.DocumentElement;
            // Returns only the root element name, for example "MPPPXML".
            return root.Name;
        }

        public static string ToXml<T>(T source)
        {
            string resultXml = null;
            using (StringWriter sw = new StringWriter())
            {
                // The XmlWriter is disposed before sw is read, so its buffered output is flushed
                // into the string.
                using (XmlWriter xw = XmlWriter.Create(sw))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    xs.Serialize(xw, source);
                }
                resultXml = sw.ToString();
            }
            return resultXml;
        }

        public static T FromXml<T>(string xml)
        {
            T result = default(T);
            // Null or empty input returns default(T), which is null for classes, without throwing;
            // text that is not valid for T makes Deserialize throw InvalidOperationException.
            if (!string.IsNullOrEmpty(xml))
            {
                using (StringReader sr = new StringReader(xml))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    result = (T)xs.Deserialize(sr);
                }
            }
            return result;
        }
    }

    class XMLStuff
    {
        public static T FromXml<T>(string xml)
        {
            T result = default(T);
            if (!string.IsNullOrEmpty(xml))
            {
                using (StringReader sr = new StringReader(xml))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    result = (T)xs.Deserialize(sr);
                }
            }
            return result;
        }
    }
}
