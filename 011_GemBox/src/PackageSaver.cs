/*
 * Saves a document through a caller-supplied save delegate into one of two kinds of writer object,
 * recognised by reflection on its type, and attaches a media type and a content location. For the
 * first kind, the output is buffered into bytes, wrapped in a message object and assigned to the
 * writer. For the second kind, reflected members are invoked before and after the save writes to
 * the writer's stream.
 */
#nullable disable
using System;
using System.Globalization;
using System.IO;

internal static class PackageSaver
{
    public static void WriteDocument<TSaveOptions>(object writerInfo, string endPoint, TSaveOptions saveOptions, string mediaType, bool isPackage, Action<Stream, TSaveOptions> save)
    {
        Guard2.NotNull(writerInfo, nameof(writerInfo));
        Guard2.NotNull(endPoint, nameof(endPoint));
        if (saveOptions is null)
            throw new ArgumentNullException(nameof(saveOptions));

        // The content location wraps endPoint in angle brackets after a fixed prefix; endPoint is
        // null-checked above, so the format never receives null.
        string contentLocation = string.Format(CultureInfo.InvariantCulture, "<" + @"_gemboxsite@++{0}" + ">", endPoint);

        Type type = writerInfo.GetType();

        if (TextHelpers.InheritsFromAny(type, new string[] { $"{@"GemBox.Document."}{@"ifl"}, {@"GemBox.Document, Version=2026.10.101.0, Culture=neutral, PublicKeyToken=0b02973d562b3528"}" }))
        {
            byte[] emlFile = null;

            using (var stream = new MemoryStream())
            {
                // The whole output goes to memory first because the message object is built from a
                // complete byte array.
                save(stream, saveOptions);
                emlFile = stream.ToArray();
            }

            object message = Activator.CreateInstance(type.Assembly.GetType($"{@"GemBox.Document."}{@"efy"}"), new object[] { emlFile });
            object multipart = message.GetType().GetProperty(@"bypj").GetValue(message, null);
            var headers = multipart.GetType().GetMethod(@"bmwt", new Type[] { typeof(string), typeof(string) });

            headers.Invoke(multipart, new object[] { @"bpue", mediaType });
            headers.Invoke(multipart, new object[] { @"bmto", contentLocation });

            type.GetProperty(@"door").SetValue(writerInfo, message, null);
        }
        else if (TextHelpers.InheritsFromAny(type, new string[]
            {
                $"{@"GemBox.Document."}{@"idg"}, {@"GemBox.Document, Version=2026.10.101.0, Culture=neutral, PublicKeyToken=0b02973d562b3528"}",
                $"{@"GemBox.Document."}{@"va"}, {@"GemBox.Document, Version=2026.10.101.0, Culture=neutral, PublicKeyToken=0b02973d562b3528"}"
            }))
        {
            type.GetMethod("bngg").Invoke(writerInfo, null);
            type.GetProperty("bofm").SetValue(writerInfo, mediaType, null);
            type.GetMethod("bokm").Invoke(writerInfo, new object[] { @"bmto", contentLocation });

            if (isPackage)
            {
                using (var collectionStream = new MemoryStream())
                {
                    save(collectionStream, saveOptions);
                    // For packages, the output is buffered and then copied into the writer's
                    // stream in one piece instead of being written to it directly.
                    collectionStream.WriteTo((Stream)type.GetProperty("bmlg").GetValue(writerInfo, null));
                }
            }
            else
            {
                save((Stream)type.GetProperty("bmlg").GetValue(writerInfo, null), saveOptions);
            }

            type.GetMethod("bmcc").Invoke(writerInfo, null);
        }
        else
        {
            // Any other writer type is rejected here, after the null checks and without calling
            // save.
            throw new ArgumentException("Value must be either ifl, idg or va.", "writerInfo");
        }
    }
}
