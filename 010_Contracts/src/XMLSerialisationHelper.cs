/*
 * Serializes and deserializes with XmlSerializer, always over List<T>. The single-object methods
 * wrap the object in a one-element list or take the first element back out. Because of that, XML
 * for one object is a list document, and DeserialiseOne reads only list documents.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Contracts
{
    public static class XMLSerialisationHelper
    {
        public static string SerialiseOne<T>(T obj)
        {
            return SerialiseMany(new List<T>() { obj });
        }

        public static T DeserialiseOne<T>(string xml)
        {
            return DeserialiseMany<T>(xml).FirstOrDefault();
        }

        public static string SerialiseMany<T>(List<T> objects)
        {
            // A null list gives null. SerialiseOne never gets here with null, because it always
            // passes a new list.
            if (objects == null) return null;

            var serializer = new XmlSerializer(typeof(List<T>));

            StringBuilder sb = new StringBuilder();

            using (StringWriter textWriter = new StringWriter(sb))
            {
                // StringWriter reports UTF-16, so the XML declaration names utf-16.
                serializer.Serialize(textWriter, objects);
            }

            return sb.ToString();
        }

        public static List<T> DeserialiseMany<T>(string xml)
        {
            // Blank or whitespace input gives an empty list, so DeserialiseOne returns default(T)
            // for it.
            if (string.IsNullOrWhiteSpace(xml)) return new List<T>();

            var serializer = new XmlSerializer(typeof(List<T>));

            using (StringReader textReader = new StringReader(xml))
            {
                return (List<T>)serializer.Deserialize(textReader);
            }
        }

    }
}
