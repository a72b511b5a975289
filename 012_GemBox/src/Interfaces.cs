/*
 * Declares internal contracts for pixel sources and pixel grids, for handlers that load an
 * Element2 from a stream with cancellation, for font lookup by name and culture, and for document
 * sessions and typeface handles.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Threading;

internal interface IPixelSource
{
	BitsPerPixel? PixelDepth();
	bool IsIndexed();
	ParticleSettings Settings();
}

internal interface HandlerBase
{
	Element2 Load2(RenderContext context, Stream stream, CancellationToken cancellationToken);
}

internal interface IPixelGrid : IPixelOperations
{
	int Width();
	int Height();
	QuadNode GetPixel(int x, int y);
}

internal interface BitmapNode : IRenderSource
{
	object Tag();
	ColorProfile Palette();
	GemBox.Drawing.Imaging.BitmapEffects Effects();

	string Title
	{
		get;
	}

	string Description
	{
		get;
	}

	int? Priority();
}

internal interface IFontResolver
{
	FileHandle Resolve(string name);
}

internal interface OpacityEffect : Canvas2
{
	void Write(ChannelTuple channels);
}

/// <summary>
/// Both type parameters are covariant, so an implementation with more derived TBase and TResult can
/// stand where less derived ones are expected. The class constraints keep both as reference types,
/// which variant conversion needs.
/// </summary>
internal interface ProviderBase2<out TBase, out TResult> : ProviderBase<TBase>, FormatKey, ISnapshotable where TBase : class where TResult : class
{
	TResult Convert();
}

internal interface IResourceCollection
{
	IEnumerable<FontHandle> GetAll();
	FontHandle Find(string name);
	/// <summary>
	/// The TryFind overloads report a miss through the bool result and the out handle instead of a
	/// returned value.
	/// </summary>
	bool TryFind(string name, out FontHandle handle);
	IEnumerable<FontHandle> GetAll(CultureInfo culture);
	FontHandle Find(string name, CultureInfo culture);
	bool TryFind(string name, CultureInfo culture, out FontHandle handle);
}

internal interface IModelWriter
{
	void Serialize(RenderContext context);
}

internal interface IDocumentSession : IDisposable
{
	ColorSpace2 Metadata();
	DocumentPage[] Pages();
	DocumentResource[] Resources();
}

/// <summary>
/// Implementers supply Equals(IHandle), so handles can be compared through the interface itself.
/// </summary>
internal interface IHandle : IEquatable<IHandle>
{
	TypefaceKey Key();
	bool IsValid();
}

internal interface ILocalizer : IFontFamilyResolver
{
	FontHandle Process(ElementProcessor processor, CultureInfo culture);
	void Process(ElementProcessor processor);
}
