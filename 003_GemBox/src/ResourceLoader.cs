/*
 * Loads the shape data for each ShapeKind once from an embedded assembly resource and caches it in
 * a 191-slot array indexed by the kind's value.
 */
using System.IO;
using System.Threading;

internal static class ResourceLoader
{
	private static readonly ChartData[] cache = new ChartData[191];

	public static ChartData LoadResource(ShapeKind kind)
	{
		int index = (int)kind;
		ChartData data = Volatile.Read(ref cache[index]);
		if (data == null)
		{
			using (Stream stream = AssemblyResources.OpenStream(typeof(ResourceLoader).Assembly, StringTable.GetLabel(-535385125), LookupCache.GetName(kind) + StringTable.GetLabel(-535385097)))
			{
				data = PointReader.Read(stream);
				// If two threads load the same kind at once, the first stored result wins and both
				// return it.
				data = Interlocked.CompareExchange(ref cache[index], data, null) ?? data;
			}
		}
		return data;
	}
}
