/*
 * Turns an image source string into Content. A source matching DataUriPattern is decoded in place
 * from its base64 group; any other source is opened through the injected loader and cached per
 * trimmed source string. For loaded resources, the MIME type comes from the path when the path
 * maps to one; otherwise PictureLoader builds the content from the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using GemBox.Document;

internal sealed class ImageContentResolver
{
   private static readonly Regex DataUriPattern = new Regex("12ac7bcbd5dbce8976c6e4f0",
      RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.Singleline);

   private readonly IResourceLoader2 loader;

   private readonly Dictionary<System.String, Content> cache = new Dictionary<System.String, Content>();

   public ImageContentResolver(IResourceLoader2 loader)
   {
      this.loader = loader;
   }

   public Content Resolve(System.String source)
   {
      // source must not be null, since Trim is called on it; the trimmed text is both the cache
      // key and the loader argument.
      source = source.Trim();
      Match match = DataUriPattern.Match(source);
      // Data URIs bypass the cache and are decoded again on every call.
      return match.Success ? FromDataUri(match) : FromResource(source);
   }

   private Content FromResource(System.String source)
   {
      if (cache.TryGetValue(source, out Content content)) return content;
      MemoryStream stream;
      stream = this.loader.OpenStream(source, ResourceKind.Image);
      // A missing or empty stream yields null and is not cached, so the same source is asked for
      // again on the next call.
      if (stream == null || stream.Length == 0) return null;
      if (ContentTypeMapper.TryGetContentTypeFromPath(source, out PictureContentType contentType))
      {
         this.cache.Add(source, content = new Content(ContentTypeMapper.ToMimeType(contentType), stream));
      }
      else
      {
         this.cache.Add(source, content = PictureLoader.CreateContentWithSize(stream, null, false, null, false, true, null).Item1);
      }

      return content;
   }

   private static Content FromDataUri(Match match)
   {
      System.String mimeType = match.Groups["cd4068c6619e4df9c6559fc4"].Value.ToLowerInvariant();
      // Only media types that start with this resource prefix are accepted; any other gives null
      // before the payload is decoded.
      if (!mimeType.StartsWith(ResourceStrings.GetString(-1865294764))) return null;
      MemoryStream stream = new MemoryStream(Convert.FromBase64String(ColorNames.RemoveWhitespace(match.Groups["a2b4402c3b0c90cabf3af479"].Value)));
      if (!KeywordTable.ContainsName(mimeType))
      {
         // An unknown type is retried as a resource prefix plus everything after its first six
         // characters in upper case; if that also fails, the type is detected from the decoded
         // bytes.
         if (!KeywordTable.TryGetName(ResourceStrings.GetString(-1865223385) + mimeType.Substring(6).ToUpperInvariant(), out mimeType, out System.Boolean isKnown))
         {
            System.String formatName;
            mimeType = FormatHelper.GetMimeType(ImageReaderBase.DetectFormat(stream, out formatName));
         }
      }

      return new Content(mimeType, stream);
   }
}
