/*
 * Holds a list of nested cii records inside a comment record. ReadContainer parses children from
 * the stream until the record's declared size is used up. WriteRecords serialises each child in
 * order, and UpdateSize sets the size to the sum of the children's sizes. Playback runs the
 * children inside a pushed state, so any transform they add is dropped afterwards.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed partial class EmfPlusContainerRecord : iit
{
	public EmfPlusContainerRecord(External.Emf.Enums.EmfRecordType m, uint n, uint o, System.Collections.Generic.List<cii> p) : base(m, n, o)
	{
		bczj = p;
	}

	protected EmfPlusContainerRecord(EmfPlusContainerRecord m) : base(m)
	{
		bczj = m.bczj;
	}

	protected override Type RecordClassType() => typeof(EmfPlusContainerRecord);

	public System.Collections.Generic.List<cii> GetRecords() => bczj;

	public override uint GetRecordSignature() => 726027589u;

	public static EmfPlusContainerRecord CreateEmpty() => new EmfPlusContainerRecord(External.Emf.Enums.EmfRecordType.EMR_COMMENT, 0u, 0u, new());

	public static iit ReadContainer(Stream m, External.Emf.Enums.EmfRecordType n, uint o, uint p, System.Collections.Generic.Dictionary<uint, blw> q)
	{
		long position = m.Position;
		System.Collections.Generic.List<cii> list = new();

		// Reading continues while the bytes consumed plus 16 stay below o. For example, with o =
		// 48 the loop stops once 32 bytes have been read. A null result from aiiz is dropped
		// rather than added.
		while (m.Position - position + 16L < o)
		{
			if (cii.aiiz(m, q) is { } value)
			{
				list.Add(value);
			}
		}

		return new EmfPlusContainerRecord(n, o, p, list);
	}

	protected override void WriteRecords(Stream m)
	{
		foreach (cii c in GetRecords())
		{
			c.__n1ee0e0499ea56b525978fce2(m);
		}
	}

	public override void __naf4cd9c93b2efab490f75baf(jvc m)
	{
		// Pushing first lets the closing Pop undo both the prepended transform and any state the
		// children change.
		m.cfsz().Push();
		var value = m.cfry().wsz();
		if (!value.IsIdentity)
		{
			m.cfsz().PrependTransform(value);
		}

		foreach (cii comment in GetRecords())
		{
			comment.__naf4cd9c93b2efab490f75baf(m.cfry());
		}

		m.cfsz().Pop();
	}

	protected override void UpdateSize()
	{
		uint num = 0u;
		foreach (cii c in GetRecords())
		{
			num += c.aiiv();
		}

		bvsb(num);
	}

	public override string ToString()
	{
		var sb = new StringBuilder("{ ");
		sb.Append("Type=");
		if (AppendDetails(sb))
		{
			sb.Append(' ');
		}

		sb.Append('}');
		return sb.ToString();
	}

	protected override bool AppendDetails(StringBuilder m)
	{
		if (base.AppendDetails(m))
		{
			m.Append(", ");
		}

		m.Append("Comments=");
		m.Append(GetRecords());
		return true;
	}

	public static bool operator !=(EmfPlusContainerRecord? m, EmfPlusContainerRecord? n) => !(m == n);
	public static bool operator ==(EmfPlusContainerRecord? m, EmfPlusContainerRecord? n) => ((object?)m == n) || (m is not null && m.Equals(n));

	public override int GetHashCode() => base.GetHashCode() * -1521134295 + EqualityComparer<System.Collections.Generic.List<cii>>.Default.GetHashCode(bczj);

	public override bool Equals(object? m) => Equals(m as EmfPlusContainerRecord);
	public sealed override bool Equals(iit? m) => ((object?)this).Equals(m);
	/// <summary>
	/// List&lt;cii&gt; does not override Equals, so the lists are compared by reference. A clone
	/// shares its source's list and compares equal to it, but two containers read separately do
	/// not.
	/// </summary>
	public bool Equals(EmfPlusContainerRecord? m) => ((object?)this == m) || (base.Equals(m) && EqualityComparer<System.Collections.Generic.List<cii>>.Default.Equals(bczj, m!.bczj));

	public override knn Clone() => new EmfPlusContainerRecord(this);
}
