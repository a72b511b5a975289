/*
 * Reads a whole manifest resource into a byte array sized from the stream's Length.
 */
using System.IO;
using System.Reflection;

internal static class ResourceReader
{
	public static byte[] ReadManifestResource(this Assembly assembly, string resourceName)
	{
		Stream stream = assembly.GetManifestResourceStream(resourceName);

		byte[] data = new byte[stream.Length];

		int offset = 0;

		while (offset < data.Length)
		{
			// This loops because Read may return fewer bytes than requested.
			offset += stream.Read(data, offset, data.Length - offset);
		}

		return data;
	}
}
