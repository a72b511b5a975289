/*
 * Concrete shared track that identifies itself with kind 1 and is built from three curves and
 * three fixed-point records handed to the base class.
 */
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class FormulaArea : SharedTrack
{
	protected internal FormulaArea(Curve first, Curve second, Curve third, FixedPointRecord firstRecord, FixedPointRecord secondRecord, FixedPointRecord thirdRecord)
		: base(first, second, third, firstRecord, secondRecord, thirdRecord)
	{ }

	[SpecialName]
	public override int Kind() { return 1; }

	/// <summary>
	/// Factory returning the new area typed as its base class.
	/// </summary>
	public static SharedTrack Create(Curve first, Curve second, Curve third, FixedPointRecord firstRecord, FixedPointRecord secondRecord, FixedPointRecord thirdRecord)
	{
		return new FormulaArea(first, second, third, firstRecord, secondRecord, thirdRecord);
	}
	public override string ToString()
	{
		// Builds a bracketed text of the curves and then the records at the primary, secondary and
		// first-column indexes, each preceded by a label and followed by the name separator,
		// closing with ']'.
		var buffer = new StringBuilder(StringTable.GetLabel(-535563294)).Append(OcxName);
		buffer.Append(StringTable.GetLabel(-535563469)).Append(OcxName).Append((object)Curves[PrimaryIndex]).Append(OcxName);
		buffer.Append(StringTable.GetLabel(-535563469)).Append(OcxName).Append((object)Curves[SecondaryIndex]).Append(OcxName);
		buffer.Append(StringTable.GetLabel(-535563469)).Append(OcxName).Append((object)Curves[FirstColumn]).Append(OcxName);
		buffer.Append(StringTable.GetLabel(-535563485)).Append((object)Records[PrimaryIndex]).Append(OcxName);
		buffer.Append(StringTable.GetLabel(-535563485)).Append((object)Records[SecondaryIndex]).Append(OcxName);
		buffer.Append(StringTable.GetLabel(-535563485)).Append((object)Records[FirstColumn]).Append(OcxName);
		return buffer.Append(']').ToString();
	}
}
