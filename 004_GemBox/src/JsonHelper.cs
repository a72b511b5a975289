/*
 * Round-trips objects through JSON with DataContractJsonSerializer, using UTF-8 both for the
 * serialized bytes and for the returned or parsed string.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

internal static class JsonHelper
{
    public static string ToJson<T>(T obj)
    {
        using (var ms = new MemoryStream())
        {
            var serializer = new DataContractJsonSerializer(typeof(T));
            serializer.WriteObject(ms, obj);
            // ToArray copies only the bytes actually written, so the string carries no unused
            // buffer space.
            return Encoding.UTF8.GetString(ms.ToArray());
        }
    }

    public static T FromJson<T>(string json)
    {
        using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
        {
            var serializer = new DataContractJsonSerializer(typeof(T));
            return (T)serializer.ReadObject(ms);
        }
    }
}
