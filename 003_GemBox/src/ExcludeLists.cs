/*
 * Defines fixed static lists. The first holds two string labels, and most of the others pair one
 * FunctionDescriptors entry with one FunctionDescriptors2 entry. PairTable9 and PairTable21 hold a
 * single FunctionDescriptors entry, and PairTable22 pairs two StandardDescriptors values. Each
 * list is backed by an array, so its length is fixed: Add or Remove throw NotSupportedException,
 * but elements can still be replaced by index.
 */
using System.Collections.Generic;

internal sealed class ExcludeLists : AlgorithmPairTables
{
	/// <summary>
	/// The only list of strings; its labels are fetched from StringTable when the type is
	/// initialized.
	/// </summary>
	public static readonly IList<string> PairTable0 = new string[]
	{
		StringTable.GetLabel(-535071151),
		StringTable.GetLabel(-535059916)
	};

	/// <summary>
	/// Table numbers do not follow entry numbers. FunctionEntry09 and FunctionEntry22 appear in no
	/// table, PairTable20 holds FunctionEntry23 and PairTable21 holds FunctionEntry21. Find entries
	/// by their contents, not by index arithmetic.
	/// </summary>
	public static readonly IList<OutputFileName> PairTable1 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry01,
		FunctionDescriptors2.Descriptor01
	};

	public static readonly IList<OutputFileName> PairTable2 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry02,
		FunctionDescriptors2.Descriptor02
	};

	public static readonly IList<OutputFileName> PairTable3 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry03,
		FunctionDescriptors2.Descriptor03
	};

	public static readonly IList<OutputFileName> PairTable4 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry04,
		FunctionDescriptors2.Descriptor04
	};

	public static readonly IList<OutputFileName> PairTable5 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry05,
		FunctionDescriptors2.Descriptor05
	};

	public static readonly IList<OutputFileName> PairTable6 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry06,
		FunctionDescriptors2.Descriptor06
	};

	public static readonly IList<OutputFileName> PairTable7 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry07,
		FunctionDescriptors2.Descriptor07
	};

	public static readonly IList<OutputFileName> PairTable8 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry08,
		FunctionDescriptors2.Descriptor08
	};

	/// <summary>
	/// One of the two single-entry tables. From PairTable10 on, the FunctionDescriptors2 number is
	/// one less than the table number; for example, PairTable10 holds Descriptor09.
	/// </summary>
	public static readonly IList<OutputFileName> PairTable9 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry10
	};

	public static readonly IList<OutputFileName> PairTable10 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry11,
		FunctionDescriptors2.Descriptor09
	};

	public static readonly IList<OutputFileName> PairTable11 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry12,
		FunctionDescriptors2.Descriptor10
	};

	public static readonly IList<OutputFileName> PairTable12 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry13,
		FunctionDescriptors2.Descriptor11
	};

	public static readonly IList<OutputFileName> PairTable13 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry14,
		FunctionDescriptors2.Descriptor12
	};

	public static readonly IList<OutputFileName> PairTable14 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry15,
		FunctionDescriptors2.Descriptor13
	};

	public static readonly IList<OutputFileName> PairTable15 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry16,
		FunctionDescriptors2.Descriptor14
	};

	public static readonly IList<OutputFileName> PairTable16 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry17,
		FunctionDescriptors2.Descriptor15
	};

	public static readonly IList<OutputFileName> PairTable17 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry18,
		FunctionDescriptors2.Descriptor16
	};

	public static readonly IList<OutputFileName> PairTable18 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry19,
		FunctionDescriptors2.Descriptor17
	};

	public static readonly IList<OutputFileName> PairTable19 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry20,
		FunctionDescriptors2.Descriptor18
	};

	public static readonly IList<OutputFileName> PairTable20 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry23,
		FunctionDescriptors2.Descriptor19
	};

	public static readonly IList<OutputFileName> PairTable21 = new OutputFileName[]
	{
		FunctionDescriptors.FunctionEntry21
	};

	/// <summary>
	/// The only table that uses StandardDescriptors instead of the two FunctionDescriptors classes.
	/// </summary>
	public static readonly IList<OutputFileName> PairTable22 = new OutputFileName[]
	{
		StandardDescriptors.Artifact,
		StandardDescriptors.Nu
	};
}
