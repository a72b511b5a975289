/// <summary>
/// Holds the records of one serialized block. CreateDefault fills eight of them with defaults and
/// leaves Trailer and Extras null, Clone deep-copies each record through its own Clone, and WriteTo
/// emits them in a fixed order followed by two constant values. The call order in WriteTo is the
/// output layout, so reordering it changes the bytes produced. Body, Trailer and Extras may be null
/// on write; the other records must be set first.
/// </summary>
internal sealed class ProfileState : CloneBase<ProfileState>
{
	private HeaderRecord header;

	private TextRecord body;

	private MetadataRecord metadata;

	private EncodingRecord encoding;

	private SchemaRecord schema;

	private ValueRecord2 options;

	private ShortRecord filter;

	private ChunkHeader3 layout;

	private IdentifierRecord trailer;

	private ShortValueRecord extras;

	/// <summary>
	/// Each validator pairs a name from the resource table with an expected value, 43 here and 0
	/// below.
	/// </summary>
	private static readonly Validator<ushort>.EqualityValidator markerCheck = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1864747194), 43);

	private static readonly Validator<uint>.EqualityValidator reservedCheck = new Validator<uint>.EqualityValidator(ResourceStrings.GetString(-1864748925), 0u);

	public HeaderRecord GetHeader() => header;

	public void SetHeader(HeaderRecord value)
	{
		header = value;
	}

	public TextRecord Body
	{
		get => body;

		set => body = value;
	}

	public MetadataRecord GetMetadata() => metadata;

	public void SetMetadata(MetadataRecord value)
	{
		metadata = value;
	}

	public EncodingRecord GetEncoding() => encoding;

	public void SetEncoding(EncodingRecord value)
	{
		encoding = value;
	}

	public SchemaRecord GetSchema() => schema;

	public void SetSchema(SchemaRecord value)
	{
		schema = value;
	}

	public ValueRecord2 GetOptions() => options;

	public void SetOptions(ValueRecord2 value)
	{
		options = value;
	}

	public ShortRecord GetFilter() => filter;

	public void SetFilter(ShortRecord value)
	{
		filter = value;
	}

	public ChunkHeader3 GetLayout() => layout;

	public void SetLayout(ChunkHeader3 value)
	{
		layout = value;
	}

	public IdentifierRecord Trailer
	{
		get => trailer;

		set => trailer = value;
	}

	public ShortValueRecord Extras
	{
		get => extras;

		set => extras = value;
	}

	public static ProfileState CreateDefault()
	{
		ProfileState state = new ProfileState();

		state.SetHeader(HeaderRecord.CreateDefault());
		state.Body = TextRecord.CreateEmpty();
		state.SetMetadata(MetadataRecord.CreateDefault());
		state.SetEncoding(EncodingRecord.CreateDefault());
		state.SetSchema(SchemaRecord.CreateDefault());
		state.SetOptions(ValueRecord2.Create());
		state.SetFilter(ShortRecord.CreateDefault());
		state.SetLayout(ChunkHeader3.CreateSecond());

		return state;
	}

	/// <summary>
	/// Records other than Trailer and Extras are cloned without a null check, so each must be set;
	/// Trailer and Extras stay null in the copy when null here.
	/// </summary>
	public override ProfileState Clone()
	{
		ProfileState state = new ProfileState();

		state.SetHeader(GetHeader().Clone());
		state.Body = Body.Clone();
		state.SetMetadata(GetMetadata().Clone());
		state.SetEncoding(GetEncoding().Clone());
		state.SetSchema(GetSchema().Clone());
		state.SetOptions(GetOptions().Clone());
		state.SetFilter(GetFilter().Clone());
		state.SetLayout(GetLayout().Clone());
		state.Extras = Extras?.Clone();
		state.Trailer = Trailer?.Clone();

		return state;
	}

	public override void WriteTo(PaddedStringWriter writer)
	{
		GetHeader().WriteTo(writer);
		Body?.WriteTo(writer);
		GetMetadata().WriteTo(writer);
		GetEncoding().WriteTo(writer);
		GetSchema().WriteTo(writer);
		GetOptions().WriteTo(writer);
		GetFilter().WriteTo(writer);
		GetLayout().WriteTo(writer);
		Trailer?.WriteTo(writer);
		Extras?.WriteTo(writer);
		// The block ends with the values of the two validators, markerCheck first and
		// reservedCheck second.
		writer.Write(markerCheck.GetValue());
		writer.Write(reservedCheck.GetValue());
	}
}
