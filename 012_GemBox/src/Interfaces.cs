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

internal interface CloneableSettings
{
	CloneableSettings Chain();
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

internal interface IPropertyBag
{
	bool IsEnabled();
	object Context();
	void Refresh();
}

/// <summary>
/// Both type parameters are covariant, which C# permits only for reference types; hence the class
/// constraints. Both may appear only in output positions.
/// </summary>
internal interface ProviderBase2<out TBase, out TResult> : ProviderBase<TBase>, FormatKey, ISnapshotable where TBase : class where TResult : class
{
	TResult Convert();
}

internal interface IResourceCollection
{
	IEnumerable<FontHandle> GetAll();
	FontHandle Find(string name);
	bool TryFind(string name, out FontHandle handle);
	IEnumerable<FontHandle> GetAll(CultureInfo culture);
	FontHandle Find(string name, CultureInfo culture);
	bool TryFind(string name, CultureInfo culture, out FontHandle handle);
}

internal interface IDimensionSetter
{
	void SetSize(int size);
}

internal interface IModelWriter
{
	void Serialize(RenderContext context);
}

internal interface IValueHolder<TValue> where TValue : ICopyable
{
	TValue GetValue();
	void SetValue(TValue value);
}

internal interface IBitAccessor
{
	int Capacity();
	void SetCapacity(int capacity);
	void Reset();
	void Flush();
}

/// <summary>
/// Both arguments are passed by read-only reference, so a struct is not copied on every comparison.
/// </summary>
internal interface IStructComparer<TLeft, TRight> where TLeft : struct where TRight : struct
{
	int Compare(in TLeft left, in TRight right);
}

/// <summary>
/// The caller that obtains a session owns it and disposes it when done.
/// </summary>
internal interface IDocumentSession : IDisposable
{
	ColorSpace2 Metadata();
	DocumentPage[] Pages();
	DocumentResource[] Resources();
}

/// <summary>
/// Equality is declared against IHandle, so it must work across implementations. GetHashCode must
/// agree with it for hashed collections.
/// </summary>
internal interface IHandle : IEquatable<IHandle>
{
	TypefaceKey Key();
	bool IsValid();
}

internal interface IStreamBuffer : IDisposable
{
	Stream BaseStream();
	long Position();
	void SetPosition(long position);
	int ReadByte1();
	int ReadByte2();
	int ReadWord();
	int ReadDoubleWord();
	void Skip(int count);
}

/// <summary>
/// The class constraint is what lets TValue be covariant.
/// </summary>
internal interface IReadOnlyHolder<out TValue> : IImageFormatInfo where TValue : class
{
	TValue Value();
}

/// <summary>
/// Span&lt;Vector4&gt; is a ref struct. A handler may change the values in place, but it cannot
/// store the span in a field or capture it in a lambda beyond the call.
/// </summary>
internal delegate void VectorProcessor(Span<Vector4> values);

internal interface IRenderSource
{
	object Source();
	SourceNode Format();
	Stream GetStream();
	double X();
	double Y();
	double Scale();
}

internal interface ILocalizer : IFontFamilyResolver
{
	FontHandle Process(ElementProcessor processor, CultureInfo culture);
	void Process(ElementProcessor processor);
}
