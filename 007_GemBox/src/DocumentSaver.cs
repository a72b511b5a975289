/*
 * Saves content produced by a caller-supplied delegate into a mail or task object that is reached
 * only through reflection. The object's type is matched by base-type names. One branch renders
 * into memory, wraps the bytes in a newly created attachment object, sets two string properties on
 * it and assigns it to the target. The other branch invokes one parameterless method, sets the
 * extension and a comment, writes through a stream property, then invokes another parameterless
 * method. Any other type raises ArgumentException.
 */
using System;
using System.Globalization;
using System.IO;

static class DocumentSaver
{
    public static void SaveDocument<TSaveOptions>(object mailOrTask, string format, TSaveOptions options, string extension, bool useTemp, Action<Stream, TSaveOptions> save)
    {
        Guard.ThrowIfNull(mailOrTask, StringPool.GetString(-1530343690));
        Guard.ThrowIfNull(format, StringPool.GetString(-1530343679));
        // ReferenceEquals boxes value types, so a non-nullable struct option never fails this
        // check.
        if (ReferenceEquals(options, null)) throw new ArgumentNullException(StringPool.GetString(-1530343664));

        // The comment text is built with the invariant culture, so it does not vary with the
        // machine's locale.
        var comment = string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530343637), format);
        var type = mailOrTask.GetType();

        if (StringUtilities.InheritsFromAny(type, new[] { StringPool.GetString(-1530343612) }))
        {
            // Rendering into a MemoryStream first yields the complete byte array that the
            // attachment constructor receives.
            byte[] data = null;
            using (var tempStream = new MemoryStream())
            {
                save(tempStream, options);
                data = tempStream.ToArray();
            }
            var attObj = Activator.CreateInstance(type.Assembly.GetType(StringPool.GetString(-1530343537)), new object[] { data });
            var attachment = attObj.GetType().GetProperty(StringPool.GetString(-1530343514)).GetValue(attObj, null);
            var setProperty = attachment.GetType().GetMethod(StringPool.GetString(-1530343500), new Type[] { typeof(string), typeof(string) });
            setProperty.Invoke(attachment, new object[] { StringPool.GetString(-1530319139), extension });
            setProperty.Invoke(attachment, new object[] { StringPool.GetString(-1530316258), comment });
            type.GetProperty(StringPool.GetString(-1530343474)).SetValue(mailOrTask, attObj, null);
        }
        else if (StringUtilities.InheritsFromAny(type, new[] { StringPool.GetString(-1530343460), StringPool.GetString(-1530343434) }))
        {
            type.GetMethod(StringPool.GetString(-1530344166)).Invoke(mailOrTask, null);
            type.GetProperty(StringPool.GetString(-1530273501)).SetValue(mailOrTask, extension, null);
            type.GetMethod(StringPool.GetString(-1530344146)).Invoke(mailOrTask, new object[] { StringPool.GetString(-1530316258), comment });

            // With useTemp, the whole output is buffered in memory and copied in one write.
            // Otherwise save writes straight into the object's stream.
            if (useTemp)
            {
                using (var tempStream = new MemoryStream())
                {
                    save(tempStream, options);
                    tempStream.WriteTo((Stream)type.GetProperty(StringPool.GetString(-1530344130)).GetValue(mailOrTask, null));
                }
            }
            else
            {
                save((Stream)type.GetProperty(StringPool.GetString(-1530344130)).GetValue(mailOrTask, null), options);
            }

            // This call is made after the content is written, in both the buffered and the direct
            // mode.
            type.GetMethod(StringPool.GetString(-1530344119)).Invoke(mailOrTask, null);
        }
        else
        {
            throw new ArgumentException(StringPool.GetString(-1530344412), StringPool.GetString(-1530344185));
        }
    }
}
