/*
 * Opens an embedded resource stream from an assembly, returning null when the resource does not
 * exist. Given a zip entry name, it reads the resource as a zip archive opened with leaveOpen true
 * and returns the named entry's stream. The caller disposes whatever comes back.
 */
using System.IO;
using System.IO.Compression;
using System.Reflection;

internal static class ResourceLoader2
{
    public static Stream OpenResource( this Assembly assembly, string name, string zipEntryName)
    {
        var tempStream = assembly.GetManifestResourceStream(name);
        if (tempStream != null)
        {
            if (zipEntryName != null)
            {
                using ( var zipArchive = new ZipArchive(tempStream, ZipArchiveMode.Read, true))
                {
                    return zipArchive.GetEntry(zipEntryName).Open();
                }
            }
            else
            {
                return tempStream;
            }
        }
        else
        {
            return null;
        }
    }
}
