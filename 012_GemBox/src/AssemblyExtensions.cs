/*
 * Reads a named manifest resource of an assembly fully into a new byte array.
 */
using System.IO;
using System.Reflection;

internal static class AssemblyExtensions
{
    public static byte[] ReadResourceBytes(this Assembly assembly, string name)
    {
        Stream stream = assembly.GetManifestResourceStream(name);
        var result = new byte[stream.Length];
        int done = 0;
        while (done < result.Length) done += stream.Read(result, done, result.Length - done);
        return result;
    }
}
