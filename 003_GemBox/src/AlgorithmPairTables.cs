/*
 * Holds nineteen fixed two-element tables, each pairing one member of
 * dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd with one member of
 * StandardDescriptors as OutputFileName values. Every table keeps the same order, with the
 * dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd member at index 0 and the
 * StandardDescriptors member at index 1, so either side can be read by position. The tables are
 * static field initializers, so they are built once when the type is first used, and every user
 * reads the same instances.
 */
using System.Collections.Generic;
internal class AlgorithmPairTables
{
	/// <summary>
	/// The constructor does nothing, and every member is static, so an instance carries no state of
	/// its own.
	/// </summary>
	public AlgorithmPairTables()
	{
	}

	/// <summary>
	/// Each table is an array seen through IList, so its length stays at two: Add, Insert and
	/// Remove throw NotSupportedException. This first table pairs with StandardDescriptors.Unset.
	/// </summary>
	public static readonly IList<OutputFileName> PairedAlgorithms01 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylf,
		StandardDescriptors.Unset
	};

	/// <summary>
	/// The tables are separate fields rather than one indexed collection, so code picks a pair by
	/// naming its field, not by a number.
	/// </summary>
	public static readonly IList<OutputFileName> PairedAlgorithms02 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylg,
		StandardDescriptors.dcug
	};

	public static readonly IList<OutputFileName> PairedAlgorithms03 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylh,
		StandardDescriptors.Secondary
	};

	public static readonly IList<OutputFileName> PairedAlgorithms04 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyli,
		StandardDescriptors.Tertiary
	};

	public static readonly IList<OutputFileName> PairedAlgorithms05 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyll,
		StandardDescriptors.Extended
	};

	public static readonly IList<OutputFileName> PairedAlgorithms06 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylm,
		StandardDescriptors.Compact
	};

	public static readonly IList<OutputFileName> PairedAlgorithms07 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyln,
		StandardDescriptors.dcul
	};

	public static readonly IList<OutputFileName> PairedAlgorithms08 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylo,
		StandardDescriptors.dcum
	};

	public static readonly IList<OutputFileName> PairedAlgorithms09 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylp,
		StandardDescriptors.dcun
	};

	public static readonly IList<OutputFileName> PairedAlgorithms10 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylq,
		StandardDescriptors.Beta
	};

	public static readonly IList<OutputFileName> PairedAlgorithms11 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylr,
		StandardDescriptors.dcup
	};

	public static readonly IList<OutputFileName> PairedAlgorithms12 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyls,
		StandardDescriptors.Delta
	};

	public static readonly IList<OutputFileName> PairedAlgorithms13 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylt,
		StandardDescriptors.dcur
	};

	public static readonly IList<OutputFileName> PairedAlgorithms14 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylu,
		StandardDescriptors.dcus
	};

	public static readonly IList<OutputFileName> PairedAlgorithms15 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylv,
		StandardDescriptors.dcut
	};

	public static readonly IList<OutputFileName> PairedAlgorithms16 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylw,
		StandardDescriptors.Theta
	};

	public static readonly IList<OutputFileName> PairedAlgorithms17 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylx,
		StandardDescriptors.Iota
	};

	public static readonly IList<OutputFileName> PairedAlgorithms18 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyly,
		StandardDescriptors.Kappa
	};

	public static readonly IList<OutputFileName> PairedAlgorithms19 = new OutputFileName[]
	{
		dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylz,
		StandardDescriptors.Lambda
	};
}
