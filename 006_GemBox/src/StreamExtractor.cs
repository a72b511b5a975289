/*
 * Passes the stream to ImageReaderBase.DetectFormat and returns null whether detection completes
 * or throws.
 */
using System.IO;

#nullable disable
internal static class StreamExtractor
{
  public static MemoryStream ExtractStream(MemoryStream a)
  {
    try
    {
      string formatName;
      ImageReaderBase.DetectFormat(a, out formatName);
      return null;
    }
    catch
    {
      return null;
    }
  }
}
