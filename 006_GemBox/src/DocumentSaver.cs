/*
 * Writes the output of std into a wrapper object, entirely through reflection. StringJoiner2.bowe
 * picks one of two wrapper shapes by type name. For the first shape, the output is buffered to
 * bytes, wrapped in a content object from the wrapper's assembly, given two header values and
 * assigned to a wrapper property. For the second shape, the wrapper is prepared, std writes to its
 * stream and a closing method runs. Any other wrapper type throws ArgumentException.
 */
using System;
using System.Globalization;
using System.IO;

internal static class DocumentSaver
{
    public static void SaveDocument<TSaveOptions>(object wrapper, string wrapperTypeName, TSaveOptions saveOptions,
        string streamPropertyName, bool canContainUnicodePaths, Action<Stream, TSaveOptions> std)
    {
        ArgumentValidator.NotNull(wrapper, ResourceStrings.GetString(-1864750667));
        ArgumentValidator.NotNull(wrapperTypeName, ResourceStrings.GetString(-1864909381));
        if (saveOptions is null)
            throw new ArgumentNullException(ResourceStrings.GetString(-1864750686));

        // Formatted with the invariant culture so the name doesn't depend on the thread's current
        // culture.
        var filename = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864750697), wrapperTypeName);

        var wrapperType = wrapper.GetType();

        if (StringJoiner2.bowe(wrapperType, new[] { ResourceStrings.GetString(-1864750602) }))
        {
            byte[] content;

            using (var ms = new MemoryStream())
            {
                std(ms, saveOptions);
                content = ms.ToArray();
            }

            // Each ! assumes the reflected type or member exists; if one is missing, the call ends
            // in an exception rather than being skipped.
            var fileContent = Activator.CreateInstance(wrapperType.Assembly.GetType(ResourceStrings.GetString(-1864750645)), new object[] { content })!;
            var headers = fileContent.GetType().GetProperty(ResourceStrings.GetString(-1864751084))!.GetValue(fileContent, null)!;
            var headersMethod = headers.GetType().GetMethod(ResourceStrings.GetString(-1864751098), new[] { typeof(string), typeof(string) })!;

            headersMethod.Invoke(headers, new object[] { ResourceStrings.GetString(-1865055592), streamPropertyName });
            headersMethod.Invoke(headers, new object[] { ResourceStrings.GetString(-1865055499), filename });

            wrapperType.GetProperty(ResourceStrings.GetString(-1865405769))!.SetValue(wrapper, fileContent, null);
            return;
        }

        if (!StringJoiner2.bowe(wrapperType, new[] { ResourceStrings.GetString(-1864751092), ResourceStrings.GetString(-1864751022) }))
            throw new ArgumentException(ResourceStrings.GetString(-1864750940), ResourceStrings.GetString(-1864749247));

        // These three calls come before any writing, and the method invoked at the end runs only
        // after std has finished.
        wrapperType.GetMethod(ResourceStrings.GetString(-1865247714))!.Invoke(wrapper, null);
        wrapperType.GetProperty(ResourceStrings.GetString(-1865388942))!.SetValue(wrapper, streamPropertyName, null);

        wrapperType.GetMethod(ResourceStrings.GetString(-1864749130))!.Invoke(wrapper, new object[] { ResourceStrings.GetString(-1865055499), filename });

        // When canContainUnicodePaths is true, the whole output is rendered into memory and copied
        // with a single WriteTo call; otherwise std writes straight to the wrapper's stream.
        if (canContainUnicodePaths)
        {
            using var ms = new MemoryStream();

            std(ms, saveOptions);
            ms.WriteTo((Stream)wrapperType.GetProperty(ResourceStrings.GetString(-1864749146))!.GetValue(wrapper, null)!);
        }
        else
        {
            std((Stream)wrapperType.GetProperty(ResourceStrings.GetString(-1864749146))!.GetValue(wrapper, null)!, saveOptions);
        }

        wrapperType.GetMethod(ResourceStrings.GetString(-1864749165))!.Invoke(wrapper, null);
    }
}
