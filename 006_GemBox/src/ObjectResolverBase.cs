/*
 * A base for resolvers that turn drawing resources (colors, fonts, pens, images, child drawings,
 * byte slices, cache keys) into integer ids or transformed drawing sources. Those lookups are left
 * abstract. The class itself provides two memoizing helpers, FormatKey and HashStream, which
 * compute a hex digest with StreamHashExtensions.ToHexString at most once per key. Each keeps its
 * results in a protected dictionary that subclasses can also read, and the results last as long as
 * the resolver.
 */
using System.Collections.Generic;
using System.Numerics;

using System.IO;
using System.Text;
using System.Diagnostics.CodeAnalysis;

internal abstract class ObjectResolverBase : IStringResolver
{
	public abstract ContentWriter Normalize(ContentWriter writer);
	public abstract bool TryResolveWith(object source, SizeD size, DrawOptions options, [NotNullWhen(true)] out TransformedDrawingSource result);
	public abstract bool TryGetId(ColorValue2 color, out int id);
	public abstract bool TryGetId(TextFont font, out int id);
	public abstract bool TryGetId(IStringResolver.CacheKey key, out int id);
	public abstract bool TryGetId(ChildDrawing[] drawings, out int id);
	public abstract bool TryGetId(ImageSource2 image, out int id);
	public abstract bool TryGetId(Pen2 pen, out int id);
	public abstract bool TryGetId(ListSlice<byte> data, out int id);
	public abstract bool TryResolve(object source, out TransformedDrawingSource result);
	/// <summary>
	/// Cache for FormatKey, keyed by ResourceSource using that type's own equality.
	/// </summary>
	protected readonly Dictionary<ResourceSource, string> keysBySource = new Dictionary<ResourceSource, string>();
	/// <summary>
	/// Cache for HashStream, keyed by the Stream object passed in.
	/// </summary>
	protected readonly Dictionary<Stream, string> hashesByStream = new Dictionary<Stream, string>();
	protected ObjectResolverBase() {
	}
	/// <summary>
	/// On the first call for a source, it opens the source's stream, hashes it, wraps the digest in
	/// a resource prefix and suffix, and stores the result. Later calls with an equal source return
	/// the stored key without opening a stream.
	/// </summary>
	public string FormatKey(ResourceSource source) {
		string key;
		if (!keysBySource.TryGetValue(source, out key)) {
			// The using block disposes the stream even if hashing throws. Add runs only after the
			// key is built, so a failure leaves nothing cached and the next call tries again.
			using (Stream stream = source.OpenStream()) {
				keysBySource.Add(source, key = ResourceStrings.GetString(-1865025898) + StreamHashExtensions.ToHexString(stream) + ResourceStrings.GetString(-1865225910));
			}
		}
		return key;
	}
	/// <summary>
	/// Caches by stream instance and leaves disposal to the caller. A second call with the same
	/// stream returns the first digest, even if the stream's content or position has changed since.
	/// </summary>
	public string HashStream(Stream stream) {
		string hash;
		if (!hashesByStream.TryGetValue(stream, out hash)) {
			hashesByStream.Add(stream, hash = StreamHashExtensions.ToHexString(stream));
		}
		return hash;
	}
}
