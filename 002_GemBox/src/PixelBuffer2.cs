/*
 * Holds decoding state for one raster image: bit depth and its largest sample, width and height,
 * channel count, pixel and alpha bytes, one tile state per channel, and a current offset. The
 * constructor fixes the header values, which have only private setters. Pixel data, tiles, offsets
 * and the selected flag are set from outside. ApplyOffset and ApplyFlag forward to each channel's
 * tile, and Dispose releases those tiles.
 */
using System;
using System.Diagnostics;

internal sealed class PixelBuffer2 : IDisposable {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool leadingFlag;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool trailingFlag;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool selected;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte bitDepth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private float maxValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int height;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte channelCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[] pixelData;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[] alphaData;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private RasterTileState[] tiles;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int offsetX;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int offsetY;

	public PixelBuffer2(FlaggedByte marker, byte depth, int pixelWidth, int pixelHeight, byte channels) {
		// Both flags come from the marker value, 193 and 194 respectively, so at most one is true.
		SetLeadingFlag(marker.GetValue() == 193);
		SetTrailingFlag(marker.GetValue() == 194);
		SetBitDepth(depth);
		// Largest value a sample of this depth can hold: depth 8 gives 255 and depth 12 gives
		// 4095.
		SetMaxValue(MathF.Pow(2f, depth) - 1f);
		SetWidth(pixelWidth);
		SetHeight(pixelHeight);
		SetChannelCount(channels);
	}

	public bool HasLeadingFlag() {
		return leadingFlag;
	}

	private void SetLeadingFlag(bool value) {
		leadingFlag = value;
	}

	public bool HasTrailingFlag() {
		return trailingFlag;
	}

	private void SetTrailingFlag(bool value) {
		trailingFlag = value;
	}

	public bool IsSelected() {
		return selected;
	}

	public void SetSelected(bool value) {
		selected = value;
	}

	public byte GetBitDepth() {
		return bitDepth;
	}

	private void SetBitDepth(byte value) {
		bitDepth = value;
	}

	public float GetMaxValue() {
		return maxValue;
	}

	private void SetMaxValue(float value) {
		maxValue = value;
	}

	public int GetHeight() {
		return height;
	}

	private void SetHeight(int value) {
		height = value;
	}

	public int GetWidth() {
		return width;
	}

	private void SetWidth(int value) {
		width = value;
	}

	public ColorSpace3 GetSize() {
		return new ColorSpace3(GetWidth(), GetHeight());
	}

	public byte GetChannelCount() {
		return channelCount;
	}

	private void SetChannelCount(byte value) {
		channelCount = value;
	}

	public byte[] GetPixelData() {
		return pixelData;
	}

	public void SetPixelData(byte[] value) {
		pixelData = value;
	}

	public byte[] GetAlphaData() {
		return alphaData;
	}

	public void SetAlphaData(byte[] value) {
		alphaData = value;
	}

	public RasterTileState[] GetTiles() {
		return tiles;
	}

	public void SetTiles(RasterTileState[] value) {
		tiles = value;
	}

	public int GetOffsetX() {
		return offsetX;
	}

	public void SetOffsetX(int value) {
		offsetX = value;
	}

	public int GetOffsetY() {
		return offsetY;
	}

	public void SetOffsetY(int value) {
		offsetY = value;
	}

	public ColorSpace3 GetOffset() {
		return new ColorSpace3(GetOffsetX(), GetOffsetY());
	}

	public int GetSampleCount() {
		// Channels times bit depth, e.g. 3 channels at 8 bits give 24.
		return GetChannelCount() * GetBitDepth();
	}

	public void Dispose() {
		// Disposes each non-null tile and drops the array, so a second call does nothing.
		if (GetTiles() != null) {
			for (int i = 0; i < GetTiles().Length; i++) {
				GetTiles()[i]?.Dispose();
			}
			SetTiles(null);
		}
	}

	public void ApplyOffset(int x, int y) {
		// Block coordinates are scaled by 8 before vuc combines them with the width and height.
		SetOffsetX((int)AbsDifferenceSums.vuc((uint)GetWidth(), (uint)(x * 8)));
		SetOffsetY((int)AbsDifferenceSums.vuc((uint)GetHeight(), (uint)(y * 8)));
		// Needs a tiles array with a non-null entry for every channel, or this throws.
		for (int i = 0; i < GetChannelCount(); i++) {
			GetTiles()[i].Initialize(x, y);
		}
	}

	public void ApplyFlag(bool flag) {
		for (int i = 0; i < GetChannelCount(); i++) {
			// Same per-channel precondition as ApplyOffset.
			GetTiles()[i].bjcj(flag);
		}
	}
}
