/*
 * Splits a binary stream into consecutive records, each a record id and a body length followed by
 * that many body bytes, and turns each into a RecordBase4 object chosen by its id. The static
 * ReadRecords entry point creates a reader over the stream and returns a lazy iterator. Parsing
 * therefore starts at the stream's current position only when enumeration begins and advances one
 * record per MoveNext. A record whose parser throws ParseException is re-read as raw bytes into a
 * BinaryPartWriter, so one unparsable body does not end the sequence. Every record's full length
 * is consumed before the next header is read.
 */
using System.Collections.Generic;

using System.IO;

/// <summary>
/// Holds the stream, the BinaryRecordReader wrapped around it and the stream length captured at
/// construction; all three are shared by the header reads, the record parsers and the rewind in the
/// error path.
/// </summary>
internal sealed class RecordStreamReader {
	readonly Stream stream;
	readonly BinaryRecordReader reader;
	/// <summary>
	/// Fixed when the reader is built, so bytes appended to the stream later are not read.
	/// </summary>
	readonly long length;

	/// <summary>
	/// Private; ReadRecords(Stream) is the only way in.
	/// </summary>
	RecordStreamReader(Stream stream) {
		// The parameter is replaced before the field is set, because the reading loop uses
		// Position and Length, which non-seekable streams do not support.
		stream = stream.CanSeek ? stream : blu.abqo(stream); // Read whole stream if we can't seek it.

		this.stream = stream;
		this.reader = new BinaryRecordReader(new BinaryReader(stream));
		this.length = stream.Length;
	}

	/// <summary>
	/// The constructor, including the Length read, runs at call time, but no record bytes are read
	/// until the result is enumerated. Moving the stream between iterations shifts where the next
	/// header is read.
	/// </summary>
	public static IEnumerable<RecordBase4> ReadRecords(Stream stream) => new RecordStreamReader(stream).ReadRecords();

	/// <summary>
	/// Loops until the position reaches the cached length; a stream that ends part-way through a
	/// header or body is not caught here.
	/// </summary>
	IEnumerable<RecordBase4> ReadRecords() {
		while (this.HasMoreData()) {
			int id = this.ReadRecordId();
			// The id and the length are read the same way, in this order, and the length counts
			// only the body after them.
			int recordLength = this.ReadRecordLength();

			// Called before any parsing, with the body length; the fallback path calls it again
			// after rewinding.
			this.reader.bmzx(recordLength);

			// Assigned on both branches below, so it is always set before it is yielded.
			RecordBase4 record;

			try {
				// Any exception other than ParseException leaves the iterator.
				record = this.CreateRecord(id);
			} catch (ParseException) {
				// Moves the stream back by the count bmza reports, so the raw copy starts at the
				// first body byte again.
				this.stream.Position -= this.reader.bmza();
				this.reader.bmzx(recordLength);
				// The id is kept with the raw bytes, so the record still appears in the sequence
				// in its original order.
				record = new BinaryPartWriter(id, this.reader.bmzd(recordLength));
			}

			// Skips whatever the parser left unread. For example, with recordLength 10 and bmza
			// reporting 6, bmzd(4) consumes the last four bytes, and the next header starts right
			// after the body. If bmza reports the full length or more, nothing is skipped.
			if (this.reader.bmza() < recordLength) this.reader.bmzd(recordLength - this.reader.bmza());

			// Runs once per record, after the body is consumed and before the record is handed to
			// the caller.
			this.reader.bmzy();

			yield return record;
		}
	}

	/// <summary>
	/// Compares against the cached length, not the live Stream.Length.
	/// </summary>
	bool HasMoreData() => stream.Position < length;

	int ReadRecordId() => reader.bmzl();
	/// <summary>
	/// Uses the same bmzl call as the id read, so the two values can only be told apart by their
	/// order.
	/// </summary>
	int ReadRecordLength() => reader.bmzl();

	/// <summary>
	/// Each case builds a record by reading from the shared reader, which is already past the
	/// header. Unmatched ids go to FallbackRecord together with the id, so no id is rejected here.
	/// A constructor that throws ParseException sends the caller to its raw-bytes path.
	/// </summary>
	RecordBase4 CreateRecord(int id) =>
		id switch {
			0x83 => new FormatTag(reader),
			0x84 => new enz(reader),
			0x8f => new BinaryOperator(reader),
			0x90 => new hpu(reader),
			0x9c => new RangeLabelRecord(reader),
			0x81 => new ElementTypeA(reader),
			0x82 => new axh(reader),
			0x91 => new PlaceholderRecord3(reader),
			0x92 => new EndRecord(reader),
			0x00 => new HeaderBlock2(reader),
			0x23 => new ChartRecordWrapper(reader),
			0x24 => new fqj(reader),
			0x25 => new FixedRecordType(reader),
			0x26 => new gdy(reader),
			0x32 => new hcr(reader),
			0x31 => new ConstantCodeNode(reader),
			0x02 => new RkNumberRecord(reader),
			0x05 => new DoubleRecord(reader),
			0x01 => new hqb(reader),
			0x04 => new FlagRecord2(reader),
			0x03 => new afk(reader),
			0x07 => new ValueRecord(reader),
			0x06 => new kec(reader),
			0x0A => new NumericRecord(reader),
			0x0B => new ByteValueRecord(reader),
			0x09 => new kea(reader),
			0x08 => new StateRecord(reader),
			0x1AA => new WindowInfoRecord(reader),
			0x1AB => new PairRecord(reader),
			0x1AC => new LegacyRecord(reader),
			0x9F => new FirstLastIndexRecord(reader),
			0xA0 => new DefaultLimits(reader),
			0x13 => new ContainerRecord(reader),
			0x116 => new RecordOne(reader),
			0x117 => new EmptyRecord4(reader),
			0x25B => new kkq(reader),
			0x25C => new EmptyRecord7(reader),
			0x2D => new jbe(reader),
			0x265 => new kra(reader),
			0x266 => new ExtendedRecord(reader),
			0x2E => new far(reader),
			0x267 => new HandleNode(reader),
			0x268 => new EmptyBiffRecord(reader),
			0x2C => new eii(reader),
			0x263 => new bql(reader),
			0x264 => new PlaceholderRecord2(reader),
			0x2B => new StreamRecord(reader),
			0x272 => new IdRecord2(reader),
			0x273 => new ArrowTypeRecord(reader),
			0x2F => new ChartPropertiesRecord(reader),
			0x269 => new kuw(reader),
			0x26A => new bej(reader),
			0x26B => new bqk(reader),
			0x26C => new BlankRecord2(reader),
			0x30 => new jbd(reader),
			0x1F9 => new CountRecord(reader),
			0x1FA => new yv(reader),
			0x1FB => new WrappedRecord(reader),
			0x1FC => new hif(reader),
			0x1FD => new FixedCodeProvider(reader),
			0x1D9 => new krb(reader),
			0x1DA => new bek(reader),
			0x235 => new LineTypeRecord(reader),
			0x236 => new kko(reader),
			0x1DB => new lfv(reader),
			0x93 => new RecordWithFlags(reader),
			0x94 => new PayloadRecord(reader),
			0x133 => new FitWidthView(reader),
			0x89 => new StateSnapshot(reader),
			0x85 => new ix(reader),
			0x134 => new ExtendedRecord6(reader),
			0x8A => new EmptyRecord9(reader),
			0x86 => new EmptyRecord2(reader),
			0x97 => new ScaledRecord(reader),
			0x98 => new RangeListRecord(reader),
			0x1E5 => new aoy(reader),
			0x186 => new ElementTypeB(reader),
			0x187 => new EmptyRecord3(reader),
			0x3C => new WindowOptionsRecord(reader),
			0x297 => new FixedCodeFunction(reader),
			0x217 => new MetricsRecord(reader),
			0x2A6 => new LayoutState(reader),
			0x218 => new RecordWithItems(reader),
			0x2A8 => new SheetRecord(reader),
			0xA1 => new RecordWrapper(reader),
			0xA2 => new ami(reader),
			0x1EF => new ExtendedRecord3(reader),
			0x1F0 => new SheetRecordA(reader),
			0x1F4 => new LimitedSizeRecord(reader),
			0x1F5 => new ListRecord(reader),
			0x212 => new eus(reader),
			0x213 => new FixedRecord(reader),
			0x1A6 => new cct(reader),
			0x1A9 => new env(reader),
			0xB1 => new StreamOffsetSnapshot(reader),
			0xB2 => new wz(reader),
			0xB0 => new WindowRecord(reader),
			0x219 => new IdentifiedNode(reader),
			0x1CD => new cwr(reader),
			0x1CE => new CodedEntry(reader),
			0x23D => new FixedTypeCodeRecord(reader),
			0x23E => new ReaderRecord(reader),
			0x1EE => new ExternalLinkRecord(reader),
			0x1DD => new FlagsRecord2(reader),
			0x1DC => new brw(reader),
			0x1DE => new SheetViewRecord(reader),
			0x1DF => new RecordHeader5(reader),
			0x1E0 => new kkw(reader),
			0x18A => new jlx(reader),
			0x18B => new EmptyRecord6(reader),
			0x188 => new jsn(reader),
			0x189 => new dvh(reader),
			0x18C => new DataBlockHeader(reader),
			0x271 => new enw(reader),
			0x288 => new ghk(reader),
			0x25D => new kqw(reader),
			0x252 => new ExtendedRecord2(reader),
			0x28A => new jlz(reader),
			0x25E => new StandardRecord(reader),
			0x253 => new RecordTwo(reader),
			0x226 => new TextRecord2(reader),
			0x227 => new TextRecord6(reader),
			0x228 => new NameRecord(reader),
			0x27B => new oz(reader),
			0x27C => new EmptyRecord5(reader),
			0x276 => new gsa(reader),
			0x277 => new SpacerRecord(reader),
			0x279 => new eln(reader),
			0x27A => new gdz(reader),
			0x274 => new EmptyBlock(reader),
			0x275 => new oj(reader),
			0x278 => new ceq(reader),
			0x27D => new kvc(reader),
			0x232 => new TextRecord5(reader),
			0x283 => new gru(reader),
			0x285 => new ldt(reader),
			0x294 => new UnknownRecord(reader),
			0x296 => new SeriesRecord(reader),
			0x27E => new fqk(reader),
			0x280 => new SheetRecordB(reader),
			0x22A => new ConstantNode(reader),
			0x22B => new hqk(reader),
			0x80 => new geh(reader),
			0x224 => new ExtendedRecord5(reader),
			0x2A4 => new iw(reader),
			0x99 => new AttributeRecord(reader),
			0x216 => new ExtendedRecord4(reader),
			0x2A5 => new RecordIdProvider(reader),
			0x87 => new DefaultRecordPart(reader),
			0x88 => new BlankRecord(reader),
			0x9E => new SheetSettingsRecord(reader),
			0x161 => new keb(reader),
			0x162 => new DefaultRecord(reader),
			0x16A => new ExternSheetTable(reader),
			0x169 => new TextRecord7(reader),
			0x29B => new EmptyRecord8(reader),
			0x166 => new aoz(reader),
			0x165 => new eur(reader),
			0x163 => new ContentRecord(reader),
			0x27 => new ChartFlagsRecord(reader),
			0x9D => new FormatOptionsRecord(reader),
			0x817 => new PaneRecord(reader),
			0xC01 => new jkk(reader),
			0x8D => new HeaderRecord4(reader),
			0x8B => new enu(reader),
			0x28D => new StyledRecord(reader),
			0x28C => new SettingsRecord(reader),
			0x28B => new PersistedRecord(reader),
			0x29D => new HeaderRecord(reader),
			0x2A7 => new HeaderRecord3(reader),
			0x8E => new EmptyRecord(reader),
			0x8C => new MarkerRecord(reader),
			0x290 => new ExtendedTextRecord(reader),
			0x168 => new HeaderRecord2(reader),
			0x24C => new dvi(reader),
			0x167 => new StringListRecord(reader),
			0x24A => new ccs(reader),
			0x24B => new ElementTypeC(reader),
			0x241 => new TextRecord4(reader),
			0x249 => new kuz(reader),
			0x16F => new imz(reader),
			0x171 => new ell(reader),
			0x172 => new ByteValueRecord2(reader),
			0x170 => new LineElement(reader),
			0x173 => new oh(reader),
			0x16E => new fld(reader),
			0x16C => new SpecialRecord364(reader),
			0x16B => new IdentifiedRecord2(reader),
			0xAF => new RecordHeader2(reader),
			0xAC => new FlagRecord(reader),
			0xA3 => new ibq(reader),
			0x214 => new jbg(reader),
			0xA8 => new SelectionRecord(reader),
			0xAE => new VariantValue(reader),
			0xAB => new ccq(reader),
			0xAD => new NoOpNode(reader),
			0xA4 => new PlaceholderRecord4(reader),
			0xA6 => new RecordPlaceholder(reader),
			0x215 => new UnknownRecord3(reader),
			0xA7 => new TextRecord3(reader),
			0xA9 => new bqj(reader),
			0xAA => new jly(reader),
			0xA5 => new iuf(reader),
			_ => new FallbackRecord(id, reader),
		};
}
