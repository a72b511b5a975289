/*
 * Maps colours to the nearest entry of a palette. The palette is converted once into the
 * PixelColor2 array adok. FindNearest converts the source colour and first checks PaletteCache,
 * whose keys drop the low 3 bits of each channel. On a miss it searches adok linearly by squared
 * four-channel distance and caches the index it finds. ResetPalette swaps the palette, converts it
 * again and clears the cache through adoz.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable disable

internal sealed partial class PaletteIndex<T> : IDisposable where T : unmanaged, IElement<T> {
	/// <summary>
	/// SetPalette must run before the conversion, because the conversion reads GetPalette().
	/// </summary>
	public PaletteIndex(RenderContext sourceRgb48, ReadOnlyMemory<T> sourceColorTable) {
		adom = sourceRgb48;
		SetPalette(sourceColorTable);
		adok = new PixelColor2[sourceColorTable.Length];
		adol = new PaletteCache(sourceRgb48.rom());
		dpx<T>.apdx.__nca51e256296f58a9d5cde11b(sourceRgb48, GetPalette().Span, adok);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public ReadOnlyMemory<T> GetPalette() => adon;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void SetPalette(ReadOnlyMemory<T> value) => adon = value;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int FindNearest(T source, out T target) {
		ref var searchSpace = ref MemoryMarshal.GetReference(GetPalette().Span);

		Unsafe.SkipInit(out PixelColor2 sourceRgb48);
		source.__nca51e256296f58a9d5cde11b(ref sourceRgb48);

		// A hit skips the search entirely. Colours that differ only in their low 3 bits share a
		// slot, so a hit can return the index found for a nearby colour.
		if (adol.TryLoad(sourceRgb48, out var sourceIndex)) {
			target = Unsafe.Add(ref searchSpace, sourceIndex);
			return sourceIndex;
		} else {
			return SearchNearest(sourceRgb48, ref searchSpace, out target);
		}
	}

	public void ResetPalette(ReadOnlyMemory<T> sourceColorTable) {
		SetPalette(sourceColorTable);
		adok = new PixelColor2[sourceColorTable.Length];
		dpx<T>.apdx.__nca51e256296f58a9d5cde11b(adom, GetPalette().Span, adok);
		adol.adoz();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private int SearchNearest(PixelColor2 a, ref T searchSpace, out T b) {
		int minIndex = 0;
		var minDistance = float.MaxValue;

		for (int i = 0; i < adok.Length; i++) {
			var distance = GetDistance(a, adok[i]);
			if (distance == 0) {
				minIndex = i;
				break;
			} else if (distance < minDistance) {
				minIndex = i;
				minDistance = distance;
			}
		}

		ref var target = ref Unsafe.Add(ref searchSpace, minIndex);
		adol.Store(a, (byte)minIndex);
		b = target;

		return minIndex;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static int GetDistance(PixelColor2 a, PixelColor2 b) {
		var lr = a.agik - b.agik;
		var lg = a.agil - b.agil;
		var lb = a.agim - b.agim;
		var la = a.agin - b.agin;

		return lr * lr + lg * lg + lb * lb + la * la;
	}

	public void Dispose() {
		adol.Dispose();
	}

	private partial struct PaletteCache : IDisposable {
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public unsafe void Store(PixelColor2 color, byte index) {
			// Shifting by 3 reduces each channel from 0–255 to 0–31 before the slot is computed.
			int r = color.agik >> 3;
			int g = color.agil >> 3;
			int b = color.agim >> 3;
			int a = color.agin >> 3;
			int slot = GetSlot(r, g, b, a);
			adow[slot] = index;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public unsafe bool TryLoad(PixelColor2 color, out short index) {
			int r = color.agik >> 3;
			int g = color.agil >> 3;
			int b = color.agim >> 3;
			int a = color.agin >> 3;
			int slot = GetSlot(r, g, b, a);
			index = adow[slot];
			// A negative stored value means the slot is empty and counts as a miss.
			return index > -1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static int GetSlot(int r, int g, int b, int a) {
			// The shift binds looser than the addition, so (r + g + b) << 5 is one term. With r =
			// 1 and the rest 0, the slot is 32768 + 2048 + 1024 + 64 + 32 + 1 = 35937.
			return (r << 15) + (r << 11) + (g << 10) + (r << 10) + (r << 6) + (g << 5) + (r + g + b << 5) + r + g + b + a;
		}

		public void Dispose() {
			if (adov != null) {
				adou.Dispose();
				adov.Dispose();
			}
		}
	}
}
