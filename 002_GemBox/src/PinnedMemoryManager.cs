using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using GemBox.Pdf;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;

internal abstract class PinnedMemoryManager<T> : MemoryManager<T> where T : struct
{
	private GCHandle handle;

	private int pinCount;

	protected abstract object GetPinnedObject();

	protected PinnedMemoryManager()
	{
	}

	public override unsafe MemoryHandle Pin(int elementIndex = 0)
	{
		// One pinned handle is allocated on the first pin and shared by later pins until the last
		// matching Unpin frees it.
		if (!handle.IsAllocated)
		{
			handle = GCHandle.Alloc(GetPinnedObject(), GCHandleType.Pinned);
		}
		// The pointer is offset by whole elements of T, not bytes. Passing this instance as the
		// pinnable means disposing the returned handle calls Unpin.
		pinCount++;
		void* pointer = Unsafe.Add<T>((void*)handle.AddrOfPinnedObject(), elementIndex);
		return new MemoryHandle(pointer, default(GCHandle), this);
	}

	public override void Unpin()
	{
		if (handle.IsAllocated && --pinCount <= 0)
		{
			pinCount = 0;
			handle.Free();
		}
	}
}
