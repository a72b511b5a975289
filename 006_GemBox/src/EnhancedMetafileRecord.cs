/*
 * Record that carries the values of an enhanced metafile header and compares by value. The main
 * constructor fixes the signature and format fields and then passes each remaining argument to its
 * own method call. The copy constructor duplicates every field of source. Equals and GetHashCode
 * first take the jcq base result and then add the fields declared here.
 */
using System.Collections.Generic;
using System.Text;

internal partial class EnhancedMetafileRecord : jcq
{
	private apy frameRect;
	private apy boundsRect;
	private bed signature;
	private hdv metaFormat;
	private uint headerSize;
	private uint version;
	private ushort recordCount;
	private uint handleCount;
	private uint reserved;
	private uint fileSize;
	private gls deviceSize;
	private gls devicePixels;
	private string description;

	protected EnhancedMetafileRecord(uint id, itx parent, apy frameRect, apy boundsRect, hdv metaFormat, uint headerSize, uint version, ushort recordCount, uint handleCount, uint reserved, uint fileSize, gls deviceSize, gls devicePixels, string description) : base(parent, id)
	{
		// Both fields get fixed values, whatever the arguments are. In the axln call below,
		// metaFormat names the parameter, not this field.
		this.signature = bed.ENHMETA_SIGNATURE;
		this.metaFormat = hdv.META_FORMAT_ENHANCED;
		axlh(frameRect);
		axlj(boundsRect);
		axln(metaFormat);
		axlp(headerSize);
		axlr(version);
		axlt(recordCount);
		axlv(handleCount);
		axlx(reserved);
		axlz(fileSize);
		axmb(deviceSize);
		axmd(devicePixels);
		// The description is handed to cxvj rather than assigned to the field.
		cxvj = description;
	}

	/// <summary>
	/// Copies the base part through base(source), then each field of this class in turn.
	/// </summary>
	protected EnhancedMetafileRecord(EnhancedMetafileRecord source) : base(source)
	{
		frameRect = source.frameRect;
		boundsRect = source.boundsRect;
		signature = source.signature;
		metaFormat = source.metaFormat;
		headerSize = source.headerSize;
		version = source.version;
		recordCount = source.recordCount;
		handleCount = source.handleCount;
		reserved = source.reserved;
		fileSize = source.fileSize;
		deviceSize = source.deviceSize;
		devicePixels = source.devicePixels;
		description = source.description;
	}

	public override string ToString()
	{
		// Starts from one resource string and appends a second. It then lets
		// __n9f1c764d253d84fa8de8907d add to the builder; a true result adds a space before the
		// closing brace.
		var strBuilder = new StringBuilder(StringResources.bkga(-985149716));
		strBuilder.Append(StringResources.bkga(-985139775));

		if (__n9f1c764d253d84fa8de8907d(strBuilder))
			strBuilder.Append(' ');

		strBuilder.Append('}');
		return strBuilder.ToString();
	}

	public static bool operator !=(EnhancedMetafileRecord left, EnhancedMetafileRecord right)
	{
		return !(left == right);
	}

	public static bool operator ==(EnhancedMetafileRecord left, EnhancedMetafileRecord right)
	{
		// The same reference, including two nulls, counts as equal. A null left side with a
		// non-null right side does not. Otherwise the typed Equals decides.
		if (ReferenceEquals(left, right))
			return true;

		return ReferenceEquals(left, null) == false && left.Equals(right);
	}

	public override int GetHashCode()
	{
		unchecked
		{
			// Starts from the base hash and folds in the same fields that Equals compares, in the
			// same order. The arithmetic is unchecked, so overflow wraps.
			int hash = base.GetHashCode();
			hash = hash * -1521134295 + EqualityComparer<apy>.Default.GetHashCode(frameRect);
			hash = hash * -1521134295 + EqualityComparer<apy>.Default.GetHashCode(boundsRect);
			hash = hash * -1521134295 + EqualityComparer<bed>.Default.GetHashCode(signature);
			hash = hash * -1521134295 + EqualityComparer<hdv>.Default.GetHashCode(metaFormat);
			hash = hash * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(headerSize);
			hash = hash * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(version);
			hash = hash * -1521134295 + EqualityComparer<ushort>.Default.GetHashCode(recordCount);
			hash = hash * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(handleCount);
			hash = hash * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(reserved);
			hash = hash * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(fileSize);
			hash = hash * -1521134295 + EqualityComparer<gls>.Default.GetHashCode(deviceSize);
			hash = hash * -1521134295 + EqualityComparer<gls>.Default.GetHashCode(devicePixels);
			hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(description);
			return hash;
		}
	}

	/// <summary>
	/// Both overloads end in the typed Equals. A value that is not an EnhancedMetafileRecord
	/// arrives there as null.
	/// </summary>
	public override bool Equals(object obj) => Equals(obj as EnhancedMetafileRecord);
	public sealed override bool Equals(jcq other) => Equals((object)other);

	/// <summary>
	/// Virtual, unlike the typed Equals of the sealed records, so a subclass can override it. It
	/// requires base equality first, then compares each field in declaration order and stops at the
	/// first mismatch.
	/// </summary>
	public virtual bool Equals(EnhancedMetafileRecord other)
	{
		if (ReferenceEquals(this, other))
			return true;

		return base.Equals(other) &&
			EqualityComparer<apy>.Default.Equals(frameRect, other.frameRect) &&
			EqualityComparer<apy>.Default.Equals(boundsRect, other.boundsRect) &&
			EqualityComparer<bed>.Default.Equals(signature, other.signature) &&
			EqualityComparer<hdv>.Default.Equals(metaFormat, other.metaFormat) &&
			EqualityComparer<uint>.Default.Equals(headerSize, other.headerSize) &&
			EqualityComparer<uint>.Default.Equals(version, other.version) &&
			EqualityComparer<ushort>.Default.Equals(recordCount, other.recordCount) &&
			EqualityComparer<uint>.Default.Equals(handleCount, other.handleCount) &&
			EqualityComparer<uint>.Default.Equals(reserved, other.reserved) &&
			EqualityComparer<uint>.Default.Equals(fileSize, other.fileSize) &&
			EqualityComparer<gls>.Default.Equals(deviceSize, other.deviceSize) &&
			EqualityComparer<gls>.Default.Equals(devicePixels, other.devicePixels) &&
			EqualityComparer<string>.Default.Equals(description, other.description);
	}
}
