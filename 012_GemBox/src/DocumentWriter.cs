/*
 * Saves a document through the caller's save delegate into an OfficeMath control object, reached
 * only through reflection on its base type names. For ASP.NET Core targets, the saved bytes become
 * a new Document, which is tagged with the content id and MIME type and assigned to Content. For
 * WinForms or WPF targets, the output goes into DocumentStream between BeginStreamUpdate and
 * EndStreamUpdate. Any other type throws.
 */
using System;
using System.Reflection;
using System.IO;
using System.Globalization;

static class DocumentWriter
{
    public static void WriteDocument<TSaveOptions>(object officeMath, string savePath, TSaveOptions options, string aContentId, bool removeDocStreamDisposedValidation, Action<Stream, TSaveOptions> save)
    {
        ArgumentGuards.RequireNotNull(officeMath, "officeMath");
        ArgumentGuards.RequireNotNull(savePath, "savePath");
        // For an unconstrained generic, this check can only fail for reference or nullable types;
        // a plain value type never equals null.
        if (options == null)
            throw new ArgumentNullException("options");

        var mimeType = string.Format(CultureInfo.InvariantCulture, "{0}; charset=UTF-8", savePath);
        var type = officeMath.GetType();

        #region AspNetCore OfficeMath

        if (StringUtilities.MatchesAnyBaseTypeName(type, new string[] { "AspNetCore.OfficeMath" }))
        {
            var bytes = default(byte[]);
            // The whole output is buffered because the Document constructor takes a byte array;
            // ToArray copies every written byte regardless of the stream position.
            using (var stream = new MemoryStream())
            {
                save(stream, options);
                bytes = stream.ToArray();
            }

            var document = Activator.CreateInstance(type.Assembly.GetType("AspNetCore.Document"), new object[] { bytes });
            var contentParts = document.GetType().GetProperty("ContentParts").GetValue(document, null);
            var contentPartsAddMethod = contentParts.GetType().GetMethod("Add", new Type[] { typeof(string), typeof(string) });
            contentPartsAddMethod.Invoke(contentParts, new object[] { "AFChunk", aContentId });
            contentPartsAddMethod.Invoke(contentParts, new object[] { "MimeType", mimeType });
            type.GetProperty("Content").SetValue(officeMath, document, null);
        }

        #endregion

        #region WinForms / WPF OfficeMath

        else if (StringUtilities.MatchesAnyBaseTypeName(type, new string[] { "WinForms.OfficeMath", "WPF.OfficeMath" }))
        {
            type.GetMethod("BeginStreamUpdate").Invoke(officeMath, null);
            type.GetProperty("ContentId").SetValue(officeMath, aContentId, null);
            type.GetMethod("SetContentTypeProperty").Invoke(officeMath, new object[] { "MimeType", mimeType });

            if (removeDocStreamDisposedValidation)
            {
                // Saving into a private buffer first means the delegate never receives the
                // control's stream; WriteTo then copies the entire buffer into it in one call.
                using (var stream = new MemoryStream())
                {
                    save(stream, options);
                    stream.WriteTo((Stream)type.GetProperty("DocumentStream").GetValue(officeMath, null));
                }
            }
            else
            {
                // The delegate here writes straight into the control's stream.
                save((Stream)type.GetProperty("DocumentStream").GetValue(officeMath, null), options);
            }

            type.GetMethod("EndStreamUpdate").Invoke(officeMath, null);
        }

        #endregion

        else
            throw new ArgumentException("The specified value must be of type \'{0}\' or \'{1}\'.", "officeMath");
    }
}
