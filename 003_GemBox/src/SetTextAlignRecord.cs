/*
 * EMF record carrying a text-alignment value. It can write that value, apply it to a playback
 * context, print itself, compare by base fields plus the alignment, and clone itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed partial class SetTextAlignRecord : knn
{
	public SetTextAlignRecord(External.Emf.Enums.EmfRecordType m, uint n, kc o) : base(m, n)
	{
		bbvd = o;
	}

	protected SetTextAlignRecord(SetTextAlignRecord m) : base(m)
	{
		bbvd = m.bbvd;
	}

	protected override Type RecordClassType() => typeof(SetTextAlignRecord);

	public kc GetAlignment() => bbvd;

	/// <summary>
	/// 12 is the fixed byte size of an EMR_SETTEXTALIGN record.
	/// </summary>
	public static SetTextAlignRecord CreateSetTextAlign(kc m) => new SetTextAlignRecord(External.Emf.Enums.EmfRecordType.EMR_SETTEXTALIGN, 12u, m);

	protected override void WriteData(Stream m) => gac.bfvk(m, GetAlignment());

	/// <summary>
	/// During playback the stored alignment is handed to the context through cfsm. The record draws
	/// nothing itself.
	/// </summary>
	public override void __naf4cd9c93b2efab490f75baf(jvc m) => m.cfsm(GetAlignment());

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

	/// <summary>
	/// Base details come first, followed by a comma when the base wrote any. The method always
	/// returns true, so ToString always adds a trailing space before the closing brace.
	/// </summary>
	protected override bool AppendDetails(StringBuilder m)
	{
		if (base.AppendDetails(m))
		{
			m.Append(", ");
		}

		m.Append("Type=");
		m.Append(GetAlignment());
		return true;
	}

	public static bool operator !=(SetTextAlignRecord? m, SetTextAlignRecord? n) => !(m == n);
	public static bool operator ==(SetTextAlignRecord? m, SetTextAlignRecord? n) => ((object?)m == n) || (m is not null && m.Equals(n));

	public override int GetHashCode() => base.GetHashCode() * -1521134295 + EqualityComparer<kc>.Default.GetHashCode(bbvd);

	public override bool Equals(object? m) => Equals(m as SetTextAlignRecord);
	public sealed override bool Equals(knn? m) => ((object?)this).Equals(m);
	/// <summary>
	/// Equal only when the base fields match and both alignments are equal under the default
	/// comparer for kc. Reference-equal instances short-circuit to true.
	/// </summary>
	public bool Equals(SetTextAlignRecord? m) => ((object?)this == m) || (base.Equals(m) && EqualityComparer<kc>.Default.Equals(bbvd, m!.bbvd));

	/// <summary>
	/// The copy constructor copies the alignment, so a clone compares equal to its source.
	/// </summary>
	public override knn Clone() => new SetTextAlignRecord(this);
}
