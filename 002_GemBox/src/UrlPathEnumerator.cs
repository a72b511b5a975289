/*
 * Walks a CoreFoundation array of URLs and yields each URL's POSIX file-system path as a managed
 * string. The public constructor takes an array from NSPathUtilities and owns it. GetEnumerator
 * hands out enumerators that share the same native array from the current position without owning
 * it, so only the owner's Dispose releases the array, and the owner must outlive them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

using CFType = System.IntPtr;

/// <summary>
/// Enumerable collection of file system paths taken from a native array of URLs.
/// </summary>
sealed class UrlPathEnumerator : IEnumerable<string>, IEnumerator<string>
{
	readonly CFType _nativeArray;
	readonly bool _isOwner;

	/// <summary>
	/// Index of the next URL to read; Current is meaningful only after MoveNext returns true.
	/// </summary>
	int _index;

	public UrlPathEnumerator()
		: this(NSPathUtilities.CopyDirectoryUrls(), isOwner: true, index: 0)
	{
	}

	UrlPathEnumerator(CFType cfObject, bool isOwner, int index)
	{
		if (cfObject == IntPtr.Zero)
			throw new ArgumentException(ResourceStrings.ResolveString(1898421140), ResourceStrings.ResolveString(1898421169));

		_nativeArray = cfObject;
		_isOwner = isOwner;
		_index = index;

		Current = null;
	}

	#region Implementation

	public string Current { get; private set; }

	static readonly System.Buffers.ArrayPool<byte> _bufferPool = System.Buffers.ArrayPool<byte>.Shared;

	public bool MoveNext()
	{
		if (_index < CoreFoundation.CFArrayGetCount(_nativeArray))
		{
			var url = CoreFoundation.CFArrayGetValueAtIndex(_nativeArray, _index);
			var cfPath = CoreFoundation.CFURLCopyFileSystemPath(url, CFURLPathStyle.kCFURLPOSIXPathStyle);

			// 1. Try the direct UTF-8 pointer first.
			var ptr = CoreFoundation.CFStringGetCStringPtr(cfPath, CFStringEncoding.kCFStringEncodingUTF8);
			// CFStringGetCStringPtr may return a null pointer, which PtrToStringUTF8 turns into
			// null, selecting the fallback below.
			string path = Marshal.PtrToStringUTF8(ptr);

			// 2. If conversion fails we convert it ourselves.
			if (path is null)
			{
				var length = (int)CoreFoundation.CFStringGetLength(cfPath);
				// UTF-16 uses two bytes per unit plus a two-byte terminator: a length of 5 gives
				// 12 bytes, and decoding 10 of them yields the 5 characters.
				var byteCount = (length + 1) * 2;

				byte[] buffer = _bufferPool.Rent(byteCount);

				CoreFoundation.CFStringGetCString(cfPath, buffer, byteCount, CFStringEncoding.kCFStringEncodingUTF16LE);

				path = Encoding.Unicode.GetString(buffer, 0, byteCount - 2);

				_bufferPool.Return(buffer);
			}

			// The path came from a Copy function, so it is released once its text is in a managed
			// string.
			CoreFoundation.CFRelease(cfPath);

			Current = path;
			_index += 1;

			return true;
		}

		return false;
	}

	/// <summary>
	/// Reset only rewinds the index; the native array stays held.
	/// </summary>
	public void Reset() => _index = 0;

	public void Dispose()
	{
		if (_isOwner)
			CoreFoundation.CFRelease(_nativeArray);
	}

	public IEnumerator<string> GetEnumerator()
	{
		return new UrlPathEnumerator(_nativeArray, isOwner: false, _index);
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	object System.Collections.IEnumerator.Current => Current;

	#endregion
}
