/*
 * Reads raster frames into pooled byte buffers and reports each frame's size and target pixel
 * format. InitializeState copies a frame's dimensions, takes a pooled segment for its bytes and
 * picks a format. The width, height, RentBuffer and Dispose members all read that stored state, so
 * they must run after InitializeState. The static format map pairs each supported source format
 * with the format it becomes, plus an optional converter.
 */
using System;
using System.Buffers;
#pragma warning disable 1591
internal sealed partial class BitmapFrameWriter : KeyedReader<PixelFormat3>, System.IDisposable {
	[System.Runtime.CompilerServices.SpecialName]protected override ResourceMap<PixelFormat3, PixelFormat3> __nf9694ccc0acaf065c1f7d473() { return aipk; }
	[System.Runtime.CompilerServices.SpecialName]public override int __nc4b9d14dbab6598351e501c1()
#pragma warning restore 1591
	{
		return GetState().GetWidth();
	}
#pragma warning disable 1591
	[System.Runtime.CompilerServices.SpecialName]public override int Height()
#pragma warning restore 1591
	{
		return GetState().GetHeight();
	}
#pragma warning disable 1591
	/// <summary>
	/// Wraps the stored bytes with the pool and rents at least their current length, so asking for
	/// 100 bytes with 400 stored rents 400.
	/// </summary>
	protected override MemoryBuffer<byte> RentBuffer(System.Buffers.ArrayPool<byte> bufferPool, int minimumCapacity) { return BufferFactory<byte>.Wrap(GetState().GetData(), bufferPool, false).Rent2(new int?(System.Math.Max(GetState().GetData().Count, minimumCapacity))); }
	/// <summary>
	/// The current entry's own format is used only when that entry exists and its format is not the
	/// default value; otherwise GetDefaultKey supplies the format. The method always returns true.
	/// </summary>
	protected override bool InitializeState(RasterImageFrame format, System.ArraySegment<byte> color, int index) { var pixelInfo = new BitmapFrameWriter.ConversionState(); pixelInfo.SetHeight(format.GetPixelHeight()); pixelInfo.SetWidth(format.__nc4b9d14dbab6598351e501c1()); pixelInfo.SetData(BufferFactory<byte>.Wrap(color, wax(), false).Rent2(default(int?)).Segment); pixelInfo.SetFormat(CurrentEntry.ajwc != null && CurrentEntry.ajwc.__ne3f01ad38a110483ea9e8dd2() != default(PixelFormat3) ? CurrentEntry.ajwc.__ne3f01ad38a110483ea9e8dd2() : GetDefaultKey()); SetState(pixelInfo); return true; }
	/// <summary>
	/// The flag turns a second call into a no-op, so the array goes back to the pool from wax()
	/// only once.
	/// </summary>
	public void Dispose() { if (aipl) { return; } aipl = true; wax().Return(GetState().GetData().Array, false); }
	public BitmapFrameWriter.ConversionState GetState()
#pragma warning restore 1591
	{
		return aipm;
	}
#pragma warning disable 1591
	public void SetState(BitmapFrameWriter.ConversionState value)
#pragma warning restore 1591
	{
		aipm = value;
	}
#pragma warning disable 1591
	/// <summary>
	/// Low-bit gray formats go to Gray8 and indexed formats to Bgra32 through converters. Entries
	/// with no converter map a format to itself. The premultiplied and CMYK entries keep their
	/// format but still carry a converter; the CMYK one is built by muz from two others.
	/// </summary>
	static BitmapFrameWriter() { var converter = new ResourceMap<PixelFormat3, PixelFormat3>(); converter.AddEntry(PixelFormat3.BlackWhite, PixelFormat3.Gray8, PixelConverter2.msl); converter.AddEntry(PixelFormat3.Gray2, PixelFormat3.Gray8, PixelConverter2.msn); converter.AddEntry(PixelFormat3.Gray4, PixelFormat3.Gray8, PixelConverter2.mso); converter.AddEntry(PixelFormat3.Gray8, PixelFormat3.Gray8); converter.AddEntry(PixelFormat3.Gray16, PixelFormat3.Gray16); converter.AddEntry(PixelFormat3.Indexed1, PixelFormat3.Bgra32, PixelConverter2.mtb); converter.AddEntry(PixelFormat3.Indexed2, PixelFormat3.Bgra32, PixelConverter2.mte); converter.AddEntry(PixelFormat3.Indexed4, PixelFormat3.Bgra32, PixelConverter2.mtg); converter.AddEntry(PixelFormat3.Indexed8, PixelFormat3.Bgra32, PixelConverter2.mth); converter.AddEntry(PixelFormat3.Rgb24, PixelFormat3.Rgb24); converter.AddEntry(PixelFormat3.Bgra32, PixelFormat3.Bgra32); converter.AddEntry(PixelFormat3.Pbgra32, PixelFormat3.Pbgra32, PixelConverter2.mtr); converter.AddEntry(PixelFormat3.Rgb48, PixelFormat3.Rgb48); converter.AddEntry(PixelFormat3.Rgba64, PixelFormat3.Rgba64); converter.AddEntry(PixelFormat3.Prgba64, PixelFormat3.Prgba64, PixelConverter2.mua); converter.AddEntry(PixelFormat3.Cmyk32, PixelFormat3.Cmyk32, PixelConverter2.muz(PixelConverter2.mub, PixelConverter2.mud)); aipk = converter; }
	internal sealed partial class ConversionState {
		public int GetWidth() { return aipp; }
		public void SetWidth(int value) { aipp = value; }
		public int GetHeight() { return aipq; }
		public void SetHeight(int value) { aipq = value; }
		public System.ArraySegment<byte> GetData() { return aipr; }
		public void SetData(System.ArraySegment<byte> value) { aipr = value; }
		public PixelFormat3 GetFormat() { return aips; }
		public void SetFormat(PixelFormat3 value) { aips = value; }
	}
#pragma warning restore 1591
}
