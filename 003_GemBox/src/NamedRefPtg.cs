/*
 * Holds a cell reference token that also carries an external workbook index, a workbook name and
 * an optional second name. It renders these as formula text. When the sheet is a bzt, the second
 * name comes from it. An index of -1 means there is none, and the two-argument constructors pass
 * -1.
 */
using External.NPOI.SS.Formula.PTG;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

#pragma warning disable 540, 612, 618, 628
internal sealed class NamedRefPtg : RefPtgBase, INamedObject, lji
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string workbookName;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string name;
	public NamedRefPtg(int externalIndex, dyv sheet, string reference) : this(externalIndex, sheet, new AreaReference(reference))
	{
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int externalIndex = -1;
	public NamedRefPtg(int externalIndex, dyv sheet, AreaReference reference) : base(reference)
	{
		this.externalIndex = externalIndex;
		workbookName = sheet.asqj().boif();
		if (sheet is bzt range)
			name = range.afaj().boif();
		else
			name = null;
	}
	public NamedRefPtg(dyv sheet, string reference) : this(sheet, new AreaReference(reference))
	{
	}
	public NamedRefPtg(dyv sheet, AreaReference reference) : this(-1, sheet, reference)
	{
	}
	private NamedRefPtg()
	{
	}
	/// <summary>
	/// The index part appears only when the index is 0 or more, and the second name appears only
	/// when it is set. The text ends with the reference and ']'.
	/// </summary>
	public override string ToString()
	{
		var builder = new StringBuilder();
		builder.Append(GetType().Name);
		builder.Append(StringTable.GetLabel(-535622967));
		if (externalIndex >= 0)
		{
			builder.Append(StringTable.GetLabel(-535622967));
			builder.Append(StringTable.GetLabel(-535691560)).Append(__n3aa137a33bbced9019b65178());
			builder.Append(StringTable.GetLabel(-535625532));
		}
		builder.Append(StringTable.GetLabel(-535691576)).Append(workbookName);
		if (name != null)
		{
			builder.Append(StringTable.GetLabel(-535680592));
			builder.Append(StringTable.GetLabel(-535691576)).Append(name);
		}
		builder.Append(StringTable.GetLabel(-535691424));
		builder.Append(cnhl());
		builder.Append(']');
		return builder.ToString();
	}
	[SpecialName]
	public int __n3aa137a33bbced9019b65178() => externalIndex;
	[SpecialName]
	public string WorkbookName() => workbookName;
	[SpecialName]
	public void WorkbookName(string value) => workbookName = value;
	[SpecialName]
	public string GetName() => name;
	[SpecialName]
	public void SetName(string value) => name = value;
	public string GetRefText() => cnhl();
	/// <summary>
	/// Builds "[index]", then the workbook name, then ":" and the second name, then "!" and the
	/// reference, with RefWriter.bbzi writing each name. For index 1 and reference A1, the text
	/// starts "[1]" and ends "!A1".
	/// </summary>
	public override string ToFormulaString()
	{
		var builder = new StringBuilder();
		if (externalIndex >= 0)
		{
			builder.Append('[');
			builder.Append(externalIndex);
			builder.Append(']');
		}
		if (workbookName != null)
			RefWriter.bbzi(builder, workbookName);
		if (name != null)
		{
			builder.Append(':');
			RefWriter.bbzi(builder, name);
		}
		builder.Append('!');
		builder.Append(cnhl());
		return builder.ToString();
	}
	/// <summary>
	/// Base-class state goes through cnhm before the three fields are copied. The strings are
	/// shared between the original and the copy.
	/// </summary>
	public override object Clone()
	{
		var copy = new NamedRefPtg();
		cnhm(copy);
		copy.externalIndex = externalIndex;
		copy.workbookName = workbookName;
		copy.name = name;
		return copy;
	}
	[SpecialName]
	public override int EncodedSize() => 1;
	/// <summary>
	/// This token cannot be written as binary and always throws.
	/// </summary>
	public override void Serialize(BiffWriter writer)
	{
		throw new InvalidOperationException(StringTable.GetLabel(-535691579));
	}
}
#pragma warning restore 540, 612, 618, 628
