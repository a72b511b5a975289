/*
 * Lazily loads one geometry per geometry type from an embedded zipped resource and caches it for
 * later calls.
 */
namespace GemBox.DrawingML;

using GemBox.Compression;
using GemBox.Xml;

internal static class AdjustGeometries
{
    public static AdjustGeometry Get(AdjustGeometryType geometryType)
    {
		var i = (int)geometryType;
		var value = items[i];

		// Double-checked locking: re-reading under the lock keeps racing threads from
		// deserializing the same entry twice.
		if (value == null)
		{
			lock (items)
			{
				value = items[i];

				if (value == null)
				{
					using var entryStream = typeof(AdjustGeometries).Assembly.GetManifestResourceStream("GemBox.DrawingML.AdjustGeometries.zip", XEnumSerializer.Serialize(geometryType) + ".xml")!;
					value = AdjustGeometrySerializer.Deserialize(entryStream);
					items[i] = value;
				}
			}
		}

		return value;
    }

	/// <summary>
	/// One slot per type value, so a value outside 0 to 186 throws IndexOutOfRangeException.
	/// </summary>
	private static readonly AdjustGeometry[] items = new AdjustGeometry[187];
}
