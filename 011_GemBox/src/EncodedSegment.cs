/*
 * Holds decoded fields set once by the constructor: a version, a criticality flag, a certificate,
 * key and hash OIDs, signed and extra attribute lists, a payload and raw bytes. The two OID
 * getters map the stored strings to Oid objects through lookup tables. If a string is not found,
 * they fall back to an Oid whose value and friendly name are both that string. GetAttributeValue
 * uses a small matcher class to pick one attribute by OID from either list and returns its first
 * value.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

internal sealed class EncodedSegment
{

	private readonly string keyOid;
	private readonly string hashOid;
	private readonly int version;
	private readonly bool isCritical;
	private readonly Certificate parameters;
	private readonly IList<SignedAttribute> attributes;
	private readonly byte[] payload;
	private readonly IList<SignedAttribute> extraAttributes;
	private readonly byte[] rawData;

	internal EncodedSegment(int version, bool isCritical, Certificate parameters, string keyOid, SignedAttribute[] attributes, string hashOid, byte[] payload, SignedAttribute[] extraAttributes, byte[] rawData)
	{
		this.version = version;
		this.isCritical = isCritical;
		this.parameters = parameters;
		this.keyOid = keyOid;
		// The attribute arrays are stored as given, so both IList views share the caller's arrays
		// and are fixed-size.
		this.attributes = attributes;
		this.hashOid = hashOid;
		this.payload = payload;
		this.extraAttributes = extraAttributes;
		this.rawData = rawData;
	}

	public int Version()
	{
		return this.version;
	}
	public bool IsCritical()
	{
		return this.isCritical;
	}
	public Certificate Parameters()
	{
		return this.parameters;
	}

	public Oid KeyOid()
	{
		return DigestAlgorithm2.Table.Find(this.keyOid) ?? new Oid(this.keyOid, this.keyOid);
	}

	public IList<SignedAttribute> Attributes()
	{
		return this.attributes;
	}

	public Oid HashOid()
	{
		return LabelResolver.Table.Find(this.hashOid) ?? new Oid(this.hashOid, this.hashOid);
	}

	public byte[] Payload()
	{
		return this.payload;
	}

	public IList<SignedAttribute> ExtraAttributes()
	{
		return this.extraAttributes;
	}

	public byte[] RawData
	{
		get { return this.rawData; }
	}

	private SignedAttribute GetAttribute(string oid, bool signed)
	{
		EncodedSegment.AttributeMatcher matcher = new EncodedSegment.AttributeMatcher();
		matcher.TargetName = oid;
		// SingleOrDefault returns null when no attribute has the OID and throws
		// InvalidOperationException when more than one does. A null list makes it throw
		// ArgumentNullException.
		return System.Linq.Enumerable.SingleOrDefault(signed ? this.Attributes() : this.ExtraAttributes(), new Func<SignedAttribute, bool>(matcher.Matches));
	}

	/// <summary>
	/// Returns only the first value of the matching attribute, or null when no attribute matches or
	/// it has no value list.
	/// </summary>
	public byte[] GetAttributeValue(string oid, bool signed)
	{
		SignedAttribute attribute = this.GetAttribute(oid, signed);
		if (attribute != null && attribute.GetValues() != null)
		{
			return attribute.GetValues()[0];
		}
		return null;
	}
	private sealed class AttributeMatcher
	{
		public string TargetName;

		public AttributeMatcher()
		{
		}

		internal bool Matches(SignedAttribute a)
		{
			// Compares the Oid value with ordinal string equality; the friendly name plays no
			// part.
			return a.GetOid().Value == TargetName;
		}
	}
}
