/*
 * Reads an embedded manifest resource fully into a byte array, looping because a single
 * Stream.Read call may return fewer bytes than requested.
 */
using System.Reflection;

static class AssemblyExtensions
{
    public static byte[] ReadManifestResource(this Assembly assembly, string resourceName)
    {
        var stream = assembly.GetManifestResourceStream(resourceName);
        var data = new byte[stream.Length];
        for (int n = 0; n < data.Length;)
            n += stream.Read(data, n, data.Length - n);
        return data;
    }
}
