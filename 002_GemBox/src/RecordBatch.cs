/// <summary>
/// Holds a record read from a stream: an IntRect header, a uint count, then that many BoundedItem
/// entries, layered on the Box base's fingerprint and length. ReadFrom is the only path that builds
/// a fresh instance from data; Copy goes through the protected copy constructor. Equality, hashing
/// and the == operators all combine the base Box state with these three fields. ToString wraps
/// AppendFields output in a brace-terminated string.
/// </summary>
internal sealed class RecordBatch : Box
{

	[System.Runtime.CompilerServices.SpecialName]
	protected override System.Type GetRuntimeType()
	{
		return typeof(RecordBatch);
	}

	private RecordBatch(ResourceContext2 messageFingerprint, uint messageLength, IntRect digestAlgorithms, uint certificatesLength, System.Collections.Generic.IReadOnlyList<BoundedItem> certificates)
		: base(messageFingerprint, messageLength)
	{

		this.header = digestAlgorithms;
		this.count = certificatesLength;
		this.items = certificates;
	}

	/// <summary>
	/// Shallow copy: header, count and the same items list reference are shared with the original.
	/// </summary>
	protected RecordBatch(RecordBatch original) : base(null != original ? original : (Box)null!)
	{

		this.header = original.header;
		this.count = original.count;
		this.items = original.items;
	}

	public IntRect GetHeader()
	{

		return this.header;
	}

	public uint GetCount()
	{

		return this.count;
	}


	public System.Collections.Generic.IReadOnlyList<BoundedItem> GetItems()
	{

		return this.items;
	}

	/// <summary>
	/// Reads in fixed order: header, then the count, then exactly that many items, so the stream
	/// must be positioned at the header.
	/// </summary>
	public static RecordBatch ReadFrom(System.IO.Stream stream, ResourceContext2 messageFingerprint, uint messageLength)
	{

		IntRect digestAlgorithms = IntRect.Read(stream);
		uint count = StreamExtensions5.ReadUInt32(stream);
		var certificates = new System.Collections.Generic.List<BoundedItem>();

		// A count of 0 reads no items and yields an empty array; the stored count always equals
		// the number of items read.
		for (uint i = 0; i < count; i++)
		{
			certificates.Add(BoundedItem.anht(stream));
		}

		return new RecordBatch(messageFingerprint, messageLength, digestAlgorithms, count, certificates.ToArray());
	}

	public override string ToString()
	{

		var builder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898435620));
		builder.Append(ResourceStrings.ResolveString(1898437097));
		// AppendFields here always returns true, so a space always precedes the closing brace.
		if (AppendFields(builder))
		{
			builder.Append(' ');
		}
		builder.Append('}');

		return builder.ToString();
	}

	protected override bool AppendFields(System.Text.StringBuilder builder)
	{

		// The separator is written only when the base actually wrote fields.
		if (base.AppendFields(builder))
		{
			builder.Append(ResourceStrings.ResolveString(1898437567));
		}

		builder.Append(ResourceStrings.ResolveString(1898438463));
		builder.Append(this.GetHeader().ToString());

		builder.Append(ResourceStrings.ResolveString(1898435664));
		builder.Append(this.GetCount().ToString());

		builder.Append(ResourceStrings.ResolveString(1898435649));
		// Appends the list object itself, so the text comes from the collection's own ToString,
		// not from its elements.
		builder.Append((object)this.GetItems());

		return true;
	}

	public static bool operator !=(RecordBatch? left, RecordBatch? right)
	{
		return !(left == right);
	}

	public static bool operator ==(RecordBatch? left, RecordBatch? right)
	{
		// Two nulls are equal through ReferenceEquals; otherwise the left side's value Equals
		// decides.
		return ReferenceEquals(left, right)
			|| (left is not null && left.Equals(right));
	}

	public override int GetHashCode()
	{
		int hash = base.GetHashCode();
		// Mixes base hash, header, count and items in a fixed order with the same multiplier at
		// each step.
		hash = hash * -1521134295 + System.Collections.Generic.EqualityComparer<IntRect>.Default.GetHashCode(header);
		hash = hash * -1521134295 + count.GetHashCode();
		// The default comparer on the list uses the list object's own hashing, so equal-looking
		// arrays from separate reads may hash differently.
		hash = hash * -1521134295 + System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<BoundedItem>>.Default.GetHashCode(items);
		return hash;
	}

	public override bool Equals(object? obj)
	{
		return Equals(obj as RecordBatch);
	}

	public sealed override bool Equals(Box? obj)
	{
		return Equals(obj as RecordBatch);
	}

	public bool Equals(RecordBatch? other)
	{
		// Short-circuits: once the base comparison fails, the field comparisons on other are never
		// reached; items are compared by the list object's own Equals, not element by element.
		return ReferenceEquals(this, other)
			|| base.Equals(other is null || other is Box ? (Box?)other : (Box)null!)
			&& System.Collections.Generic.EqualityComparer<IntRect>.Default.Equals(header, other.header)
			&& count.Equals(other.count)
			&& System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<BoundedItem>>.Default.Equals(items, other.items);
	}

	public override RecordBatch? Copy()
	{
		return new RecordBatch(this);
	}

	internal readonly IntRect header;

	internal readonly uint count;

	internal readonly System.Collections.Generic.IReadOnlyList<BoundedItem> items;
}
