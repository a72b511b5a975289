/// <summary>
/// Reads one inline image record from ByteStream and hands it to an InlineImageWriter. A settings
/// word is read first. Unless its no-bounds flag is set, mode 0 reads four x/y pairs and other
/// modes read one pair, then an empty begin/end image is written. If MarkerScanner returns -1,
/// 16-bit values are read until a run of firstMarker is followed by secondMarker. The length is
/// then the count minus 2, the stream rewinds by twice the count, and it later skips 4. The writer
/// is placed into the generator's writer, grown first if needed, or given the source data and
/// appended.
/// </summary>
internal sealed class InlineImageOperator : ShortCheckBase
{
	private bool embedInParent;

	private bool markerScanned;

	private FlagSettings settings = new();

	public InlineImageOperator(DebugSettings debugSettings, bool embed) : base(debugSettings)
	{
		this.embedInParent = embed;
	}

	public override void Execute()
	{
		if (DebugSettings.IsVerbose) System.Console.WriteLine(StringTable.GetString(-1060750639));
		base.Execute();
		this.ReadSettings();
		bool noBounds = this.settings.GetIndex(StringTable.GetString(-1060750600)) != 0;
		int mode = this.settings.GetIndex(StringTable.GetString(-1060750606));
		short[] xValues = new short[4];
		short[] yValues = new short[4];
		if (!noBounds) {
			if (mode == 0) {
				xValues[0] = this.ReadShort();
				yValues[0] = this.ReadShort();
				xValues[1] = this.ReadShort();
				yValues[1] = this.ReadShort();
				xValues[2] = this.ReadShort();
				yValues[2] = this.ReadShort();
				xValues[3] = this.ReadShort();
				yValues[3] = this.ReadShort();
			} else {
				xValues[0] = this.ReadShort();
				yValues[0] = this.ReadShort();
			}

			this.PdfWriter.BeginImage(mode, null);
			this.PdfWriter.EndImage();
		}

		bool secondFlag = this.settings.GetIndex(StringTable.GetString(-1060750628)) != 0;
		int dataLength = this.MarkerScanner.FindLength();
		if (dataLength == -1) {
			this.markerScanned = true;
			short firstMarker;
			short secondMarker;
			if (noBounds) {
				firstMarker = 0;
				secondMarker = 0;
			} else {
				firstMarker = 255;
				secondMarker = 172;
			}

			int readCount = 0;
			while (true) {
				short value = this.ByteStream.ReadInt16();
				++readCount;
				if (value == firstMarker) {
					short nextValue = this.ByteStream.ReadInt16();
					++readCount;
					while (nextValue != secondMarker && nextValue == firstMarker) {
						nextValue = this.ByteStream.ReadInt16();
						++readCount;
					}
					if (nextValue == secondMarker) {
						break;
					}
				}
			}

			dataLength = readCount - 2;
			this.ByteStream.Skip(-readCount * 2);
		}

		InlineImageWriter writer = new InlineImageWriter(this.FirstSeed, this.SecondSeed, this.PdfWriter, this.Owner, this.Options);
		writer.SetStart(0);
		writer.Initialize(noBounds, mode, secondFlag, false, null, xValues, yValues, noBounds ? 0 : dataLength - 18);
		if (this.embedInParent) {
			SeedGenerator generator = this.ByteStream.GetGenerator(this.MarkerScanner.GetPosition());
			InlineImageWriter target = generator.GetRandomizer();
			int index = this.Generator.GetIndex(GeneratorKeys.Position);
			if (generator.GetSecondSeed() == -1 && this.FourthSeed + this.SecondSeed > target.GetLength()) {
				target.EnsureLength(this.FourthSeed + this.SecondSeed, generator.GetEntropyPool().GetIndex(BitFieldModule.FirstBitKey));
			}

			target.Place(writer, this.ThirdSeed, this.FourthSeed, index);
		} else {
			writer.SetData(this.GetSource().GetData());
			this.ByteStream.Append(writer);
		}

		if (this.markerScanned) {
			this.ByteStream.Skip(4);
		}
	}

	private void ReadSettings()
	{
		short value = this.ByteStream.ReadInt16();
		this.settings.ApplyValue(value);
		if (DebugSettings.IsVerbose) System.Console.WriteLine(StringTable.GetString(-1060750846) + value.ToString());
	}

	public FlagSettings GetImageParams()
	{
		return this.settings;
	}
}
