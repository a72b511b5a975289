/*
 * Turns per-component sample data held by the base ChannelTransform into clamped values and passes
 * them through a lookup table. The constructor makes one int target and one float target per
 * component (the error messages report mrs as the component count), reads a SampleEntry through a
 * decoder chosen for 1 or 3 components, and builds the table from it. ApplyScaling, which Apply
 * also reaches, converts every component, runs the table and returns src carrying the payload of
 * the component chosen by nPages.
 */
using System;

internal sealed class FrameSetDecoder : ChannelTransform {
	protected internal static readonly string NewLine;
	private static readonly int firstMarker;
	private static readonly int secondMarker;
	private static readonly int thirdMarker;
	private static readonly int fourthMarker;
	internal SampleEntry Frame;
	internal BoxBase Decoder;
	private IntGrid[] intTargets;
	private FloatRectangle[] floatTargets;
	private object lookupTable;
	private SampleEntry sampleEntry;
	/// <summary>
	/// InitializeTargets and ReadSampleEntry read mrs as set by the base constructor. The table is
	/// built last because it needs the SampleEntry. With one component, only mrn[0] and mrm[0]
	/// reach GammaLookupTable; otherwise bj receives the whole arrays.
	/// </summary>
	protected internal FrameSetDecoder(ChannelLayout argbImage, BoxSource param) : base(argbImage, param) {
		InitializeTargets();
		this.sampleEntry = ReadSampleEntry(param);
		if (mrs == 1) {
			lookupTable = new GammaLookupTable(sampleEntry, mrn[0], mrm[0]);
		} else {
			lookupTable = new bj(sampleEntry, mrn, mrm);
		}
	}
	static FrameSetDecoder() {
		NewLine = Environment.NewLine;
		firstMarker = SampleEntry.kpj;
		secondMarker = SampleEntry.kpk;
		thirdMarker = SampleEntry.kpl;
		fourthMarker = SampleEntry.kpm;
	}
	public static ChannelLayout Create(ChannelLayout argbImage, BoxSource param) {
		return new FrameSetDecoder(argbImage, param);
	}
	private void InitializeTargets() {
		this.intTargets = new IntGrid[mrs];
		this.floatTargets = new FloatRectangle[mrs];
		for (int i = 0; i < mrs; i++) {
			this.intTargets[i] = new IntGrid();
			this.floatTargets[i] = new FloatRectangle();
		}
	}
	/// <summary>
	/// Counts other than 1 and 3 throw here, so construction fails for them. The checked value of
	/// Frame must be 0 for one component and 1 for three; any other value throws ArgumentException.
	/// </summary>
	private SampleEntry ReadSampleEntry(BoxSource param) {
		switch (mrs) {
		case 1: {
			Decoder = azx.qnc(param);
			Frame = Decoder.BuildSampleEntry();
			if (Frame.__nda8fb3be6dd6e928d398ea15() != 0)
				throw new ArgumentException("DCT BASELINE");
			break;
		}
		case 3: {
			Decoder = bcc.qyu(param);
			Frame = Decoder.BuildSampleEntry();
			if (Frame.__nda8fb3be6dd6e928d398ea15() != 1)
				throw new ArgumentException("DCT BASELINE");
			break;
		}
		default:
			throw new ArgumentException("Unsupported DCT - NumOfComponents: " + mrs + ".");
		}
		return Frame;
	}
	public override ImageInfo ApplyScaling(ImageInfo src, int nPages) {
		try {
			if (mrs != 1 && mrs != 3) {
				string message = "Unsupported NumOfComponents: " + mrs + ".";
				Diagnostics2.fit().__ne196d1dfff048dbf9a75b959(2, message);
				return mrt.ApplyScaling(src, nPages);
			}
			// Data type 3 uses the int arrays and 4 uses the float arrays. Any other value throws
			// ArgumentException, which the catch clauses below do not handle.
			int dataType = src.__n5c823e16faed35d9e056b4b6();
			for (int i = 0; i < mrs; i++) {
				int bitDepth = mrt.__nf613568093224c07fc163260(i);
				int decodedMin = mrm[i];
				int decodedMax = mrn[i];
				int size;
				int k;
				int m;
				switch (dataType) {
				case 3:
					ChannelTransform.mrz(mrg[i], src);
					ChannelTransform.mrz(intTargets[i], src);
					ChannelTransform.mrz(mre[i], src);
					ChannelTransform.mry(src);
					mrl[i] = (int[])mrg[i].GetPayload();
					mre[i] = (IntGrid)mrt.Apply(mre[i], i);
					mri[i] = mre[i].GetData();
					// Converts TileSize rows. In both the transformed grid and src, each row
					// starts at Samples plus the row number times Offset, and Channels values are
					// converted per row.
					for (int j = 0; j < src.TileSize; j++) {
						int start = mre[i].Samples + j * mre[i].Offset;
						size = start + mre[i].Channels;
						int h = src.Samples + j * src.Offset;
						k = h;
						m = start;
						while (m < size) {
							// The value is shifted right by bitDepth, then decodedMin is added,
							// then the result is clamped to [0, decodedMax]. Example: bitDepth 4,
							// value 4000, decodedMin 10, decodedMax 255 gives 4000 >> 4 = 250,
							// plus 10 = 260, clamped to 255.
							int num7 = (mri[i][m] >> bitDepth) + decodedMin;
							mrl[i][k] = ((num7 < 0) ? 0 : ((num7 > decodedMax) ? decodedMax : num7));
							m++;
							k++;
						}
					}
					break;
				case 4:
					ChannelTransform.mrz(mrh[i], src);
					ChannelTransform.mrz(floatTargets[i], src);
					ChannelTransform.mrz(mrf[i], src);
					ChannelTransform.mry(src);
					mrk[i] = (float[])mrh[i].GetPayload();
					mrf[i] = (FloatRectangle)mrt.Apply(mrf[i], i);
					mrj[i] = mrf[i].__n2aeb8ecaaa986ca0f0ded243();
					for (int l = 0; l < src.TileSize; l++) {
						int start2 = mrf[i].Samples + l * mrf[i].Offset;
						size = start2 + mrf[i].Channels;
						int destStart = src.Samples + l * src.Offset;
						k = destStart;
						m = start2;
						while (m < size) {
							// Works like the int path but divides by 2^bitDepth, so fractions
							// survive. For example, 40 / 16 + 10 = 12.5 stays 12.5.
							float num = mrj[i][m] / (float)(1 << bitDepth) + (float)decodedMin;
							mrk[i][k] = ((num < 0f) ? 0f : ((num > (float)decodedMax) ? ((float)decodedMax) : num));
							m++;
							k++;
						}
					}
					break;
				case 0:
				default:
					throw new ArgumentException("Unknown data type");
				}
			}
			// nPages selects the component whose result is returned. The single-component table
			// reads only that entry, while bj is given every component's arrays at once.
			switch (dataType) {
			case 3:
				if (mrs == 1)
					((GammaLookupTable)lookupTable).Apply(mrg[nPages], intTargets[nPages]);
				else
					((bj)lookupTable).__n85989fdc162c3e909c0eb6ce(mrg, intTargets);
				src.IsSigned = mre[nPages].IsSigned;
				src.SetPayload(intTargets[nPages].GetPayload());
				break;
			case 4:
				if (mrs == 1)
					((GammaLookupTable)lookupTable).Apply(mrh[nPages], floatTargets[nPages]);
				else
					((bj)lookupTable).__n85989fdc162c3e909c0eb6ce(mrh, floatTargets);
				src.IsSigned = mrf[nPages].IsSigned;
				src.SetPayload(floatTargets[nPages].GetPayload());
				break;
			case 0:
			default:
				throw new ArgumentException("Unknown data type");
			}
			src.Samples = 0;
			src.Offset = src.Channels;
		} catch (chy ex) {
			Diagnostics2.fit().__ne196d1dfff048dbf9a75b959(3, "IO Exception caught: " + ex.Message);
			// Only the exact string "false" for ignore_errors hands the exception to
			// FileSystemHelper.jrp. Any other value logs that loading continues, and null is
			// returned once control passes this branch.
			if (mrq.__ndba2066f7e00ff2461472576("ignore_errors").Equals("false"))
				FileSystemHelper.jrp(ex);
			else
				Diagnostics2.fit().__ne196d1dfff048dbf9a75b959(3, "Ignore errors; continue loading");
			return null;
		} catch (CacheException ex2) {
			Diagnostics2.fit().__ne196d1dfff048dbf9a75b959(3, "JPEG Exception caught: " + ex2.Message);
			if (mrq.__ndba2066f7e00ff2461472576("ignore_errors").Equals("false"))
				FileSystemHelper.jrp(ex2);
			else
				Diagnostics2.fit().__ne196d1dfff048dbf9a75b959(3, "Ignore errors; continue loading");
			return null;
		}
		return src;
	}
	public override ImageInfo Apply(ImageInfo dest, int n) {
		return ApplyScaling(dest, n);
	}
	/// <summary>
	/// Builds "DCTDecode: [" followed by the decoder and the table, each on a new line and passed
	/// with a two-space prefix to BoxSource.vjx, then closes with ']'.
	/// </summary>
	public override string ToString() {
		var sb = new System.Text.StringBuilder("DCTDecode: [");
		var innerSb = new System.Text.StringBuilder();
		if (this.Decoder != null)
			innerSb.Append(NewLine).Append(BoxSource.vjx("  ", this.Decoder.ToString()));
		if (this.lookupTable != null)
			innerSb.Append(NewLine).Append(BoxSource.vjx("  ", this.lookupTable.ToString()));
		sb.Append(BoxSource.vjx("  ", innerSb));
		return sb.Append(']').ToString();
	}
}
