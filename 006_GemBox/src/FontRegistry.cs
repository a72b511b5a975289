/*
 * Keeps process-wide font packs (alx) and their entries (FontDescriptor3) in volatile static
 * fields built at type initialization. Getters hand these out and rebuild a missing value through
 * Interlocked.CompareExchange, so every caller sees one published instance. Loading by path turns
 * the path into a directory Uri and passes it through LoadPacksFromUri to xoj. The Entries methods
 * wrap a pack collection with a selector that calls vwy on each pack. Reset calls
 * ObjectFactory.ctht and then reassigns all five cached fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

internal static partial class FontRegistry
{
	internal static void SetApplicationAssembly(Assembly value)
	{
		AssemblyResolver.SetCachedAssembly(value);
	}

	public static event EventHandler<FontResolverContext> Changed;

	internal static bool HasChangedHandlers()
	{
		return FontRegistry.Changed != null;
	}

	internal static void RaiseChanged(FontResolverContext args)
	{
		// The delegate is copied to a local first, so an unsubscribe on another thread between the
		// null check and the call cannot leave a null delegate to invoke. The sender is null
		// because the event is static.
		EventHandler<FontResolverContext> eventHandler = FontRegistry.Changed;
		if (eventHandler == null)
		{
			return;
		}
		eventHandler(null, args);
	}

	public static ICollection<alx> GetAllPacks()
	{
		// When the field is null, a new collection is built and installed only if the field is
		// still null. CompareExchange returns the prior value: a null result means this thread's
		// value won and the field is read back. A thread that loses the race discards its build
		// and returns the winner's.
		return FontRegistry.allPacks ?? Interlocked.CompareExchange<ReadOnlyCollection<alx>>(ref FontRegistry.allPacks, FontRegistry.xoj(null, null, true), null) ?? FontRegistry.allPacks;
	}

	public static ICollection<alx> GetPacks()
	{
		return FontRegistry.packs ?? Interlocked.CompareExchange<ReadOnlyCollection<alx>>(ref FontRegistry.packs, FontRegistry.CreateEmbeddedPacks(), null) ?? FontRegistry.packs;
	}

	internal static alx GetDefaultPack()
	{
		return FontRegistry.defaultPack ?? Interlocked.CompareExchange<alx>(ref FontRegistry.defaultPack, alx.vws(ObjectFactory.cthp()), null) ?? FontRegistry.defaultPack;
	}

	internal static FontDescriptor3 GetDefaultEntry()
	{
		// Built from GetDefaultPack, so the entry shares the cached default pack instance.
		return FontRegistry.defaultEntry ?? Interlocked.CompareExchange<FontDescriptor3>(ref FontRegistry.defaultEntry, new FontDescriptor3(FontRegistry.GetDefaultPack(), FontStyle3.Normal, ijz.Normal, bod.Normal), null) ?? FontRegistry.defaultEntry;
	}

	internal static alx GetFallbackPack()
	{
		return FontRegistry.fallbackPack ?? Interlocked.CompareExchange<alx>(ref FontRegistry.fallbackPack, alx.vws(ObjectFactory.cthq()), null) ?? FontRegistry.fallbackPack;
	}

	public static ICollection<FontDescriptor3> GetAllEntries()
	{
		// Each call builds a new wrapper over the cached pack collection, with a selector that
		// calls vwy on each pack.
		return new FlattenedCollection<alx, FontDescriptor3>(FontRegistry.GetAllPacks(), (alx a) => a.vwy());
	}

	public static ICollection<FontDescriptor3> GetEntries()
	{
		return new FlattenedCollection<alx, FontDescriptor3>(FontRegistry.GetPacks(), (alx a) => a.vwy());
	}

	public static ICollection<alx> LoadPacks(string filePath)
	{
		return FontRegistry.LoadPacksFromUri(FontRegistry.ToUri(filePath));
	}

	internal static Uri ToUri(string filePath)
	{
		// Null or empty becomes the current directory, and a relative path is resolved against it.
		// The separator is then appended unconditionally so the Uri names a directory; for
		// example, "fonts" with current directory /app becomes /app/fonts/.
		if (string.IsNullOrEmpty(filePath))
		{
			filePath = Directory.GetCurrentDirectory();
		}
		else if (!Path.IsPathRooted(filePath))
		{
			filePath = Path.GetFullPath(filePath);
		}
		string str = filePath;
		char c = Path.DirectorySeparatorChar;
		filePath = str + c.ToString();
		return UriHelper.cuql(filePath);
	}

	public static ICollection<alx> LoadPacksAt(string basePath, string relativePath)
	{
		return FontRegistry.LoadPacksFromUri(FontRegistry.ToUri(basePath, relativePath));
	}

	internal static Uri ToUri(string basePath, string relativePath)
	{
		// The result always starts with '/', and each non-empty part adds its own trailing text,
		// so with both parts empty the Uri is built from "/" alone.
		StringBuilder stringBuilder = StringBuilderPool.btwh(16);
		stringBuilder.Append('/');
		if (!string.IsNullOrEmpty(basePath))
		{
			stringBuilder.Append(basePath).Append(ResourceStrings.GetString(-1864706203));
		}
		if (!string.IsNullOrEmpty(relativePath))
		{
			stringBuilder.Append(relativePath).Append('/');
		}
		return UriHelper2.CreateUri(StringBuilderPool.btwj(stringBuilder));
	}

	internal static ICollection<alx> LoadPacksFromUri(Uri url)
	{
		// Only this overload validates the Uri; the two-argument overload passes url straight to
		// xoj.
		ArgumentValidator.NotNull(url, ResourceStrings.GetString(-1864919185));
		return FontRegistry.LoadPacksFromUri(url, null);
	}

	internal static ICollection<alx> LoadPacksFromUri(Uri url, string appAssemblyName)
	{
		return FontRegistry.xoj(url, appAssemblyName, false);
	}

	public static ICollection<FontDescriptor3> LoadEntries(string filePath)
	{
		return new FlattenedCollection<alx, FontDescriptor3>(FontRegistry.LoadPacks(filePath), (alx a) => a.vwy());
	}

	public static ICollection<FontDescriptor3> LoadEntries(string basePath, string relativePath)
	{
		return new FlattenedCollection<alx, FontDescriptor3>(FontRegistry.LoadPacksAt(basePath, relativePath), (alx a) => a.vwy());
	}

	internal static FontDescriptor3 LoadEntryFromBytes(byte[] stream)
	{
		ArgumentValidator.NotNull(stream, ResourceStrings.GetString(-1865258475));
		PackageUri package = new PackageUri(stream);
		CmapTable table = package.GetFileView().uls(FontSimulation.None);
		// A missing table, or a table whose mjl is null, yields null rather than an exception, so
		// callers must test the result.
		if (table == null || table.mjl() == null)
		{
			return null;
		}
		return new FontDescriptor3(alx.vws(table.mjl()), table.Identifier(), table);
	}

	internal static ICollection<FontDescriptor3> LoadEntries(Uri url)
	{
		ArgumentValidator.NotNull(url, ResourceStrings.GetString(-1864919185));
		return new FlattenedCollection<alx, FontDescriptor3>(FontRegistry.LoadPacksFromUri(url, null), (alx a) => a.vwy());
	}

	internal static ICollection<FontDescriptor3> LoadEntries(Uri url, string appAssemblyName)
	{
		return new FlattenedCollection<alx, FontDescriptor3>(FontRegistry.LoadPacksFromUri(url, appAssemblyName), (alx a) => a.vwy());
	}

	internal static void Reset()
	{
		// ctht is called before the fields are rebuilt from ObjectFactory. defaultEntry is
		// assigned after defaultPack because it is built from that field. The fields are replaced
		// one by one through plain assignments.
		ObjectFactory.ctht();
		FontRegistry.allPacks = FontRegistry.xoj(null, null, true);
		FontRegistry.packs = FontRegistry.CreateEmbeddedPacks();
		FontRegistry.defaultPack = alx.vws(ObjectFactory.cthp());
		FontRegistry.defaultEntry = new FontDescriptor3(FontRegistry.defaultPack, FontStyle3.Normal, ijz.Normal, bod.Normal);
		FontRegistry.fallbackPack = alx.vws(ObjectFactory.cthq());
	}

	private static ReadOnlyCollection<alx> CreateEmbeddedPacks()
	{
		// Null items from ctim are dropped before conversion. Each remaining DocumentModel2
		// becomes a pack keyed by ObjectHeader.aqrr over its apme().aqrp() value, and the array is
		// returned read-only.
		return Array.AsReadOnly<alx>(Array.ConvertAll<DocumentModel2, alx>(Enumerable.ToArray<DocumentModel2>(Enumerable.Where<DocumentModel2>(ObjectFactory.ctim(), (DocumentModel2 a) => a != null)), (DocumentModel2 a) => new alx(ObjectHeader.aqrr(null, a.apme().aqrp(), null), a)));
	}

	internal static FontDescriptor3 FindEntry(string stream)
	{
		TextRun3 bitmapDecoder = ObjectFactory.ctio(stream);
		if (bitmapDecoder == null)
		{
			return null;
		}
		return new FontDescriptor3(alx.vws(bitmapDecoder.aztc()), bitmapDecoder.Identifier(), bitmapDecoder);
	}

	internal static FontDescriptor3 FindEntry(string stream, FontSimulation options)
	{
		CmapTable bitmap = ObjectFactory.ctip(stream, options);
		if (bitmap == null)
		{
			return null;
		}
		return new FontDescriptor3(alx.vws(bitmap.mjl()), bitmap.Identifier(), bitmap);
	}

	internal static FontDescriptor3 LoadUserEntry(string filePath)
	{
		FontDescriptor3 entry = new FontDescriptor3(filePath);
		FontCollection collection = FaceUtilities.btkk(entry).GetInfo();
		// A descriptor whose resolved collection is the very object behind the default (cthp) or
		// fallback (cthq) pack yields null. The comparison is by reference, so an equal but
		// distinct object still passes.
		if (object.ReferenceEquals(collection, ObjectFactory.cthp()) || object.ReferenceEquals(collection, ObjectFactory.cthq()))
		{
			return null;
		}
		return entry;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static volatile ReadOnlyCollection<alx> allPacks = FontRegistry.xoj(null, null, true);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static volatile ReadOnlyCollection<alx> packs = FontRegistry.CreateEmbeddedPacks();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static volatile alx defaultPack = alx.vws(ObjectFactory.cthp());

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static volatile FontDescriptor3 defaultEntry = new FontDescriptor3(FontRegistry.defaultPack, FontStyle3.Normal, ijz.Normal, bod.Normal);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static volatile alx fallbackPack = alx.vws(ObjectFactory.cthq());
}
