/// <summary>
/// Holds a fixed set of shared OutputFileName descriptors, each built once in the static
/// constructor by CorePartNames.ahes from table labels, nulls and a FunctionFlags value. Callers
/// read the static fields directly, and EnumerateAll hands back the eight descriptors from Alpha to
/// Theta as a group. The class is abstract with a protected constructor, so it serves only as a
/// base for derived types and is never instantiated itself.
/// </summary>
internal abstract class StandardDescriptors : CorePartNames
{
	/// <summary>
	/// Like every field below, this is assigned only in the static constructor, so each field holds
	/// the same instance for the life of the process.
	/// </summary>
	public static readonly OutputFileName Unset;

	public static readonly OutputFileName Primary;

	public static readonly OutputFileName Secondary;

	public static readonly OutputFileName Tertiary;

	public static readonly OutputFileName Extended;

	public static readonly OutputFileName Compact;

	public static readonly OutputFileName Minimal;

	public static readonly OutputFileName Common;

	public static readonly OutputFileName Alpha;

	public static readonly OutputFileName Beta;

	public static readonly OutputFileName Gamma;

	public static readonly OutputFileName Delta;

	public static readonly OutputFileName Epsilon;

	public static readonly OutputFileName Zeta;

	public static readonly OutputFileName Eta;

	public static readonly OutputFileName Theta;

	public static readonly OutputFileName Iota;

	public static readonly OutputFileName Kappa;

	public static readonly OutputFileName Lambda;

	public static readonly OutputFileName Mu;

	public static readonly OutputFileName Nu;

	/// <summary>
	/// Runs once, before the first use of any static member, so every field is set before any
	/// caller or EnumerateAll reads it. Each ahes call takes seven string slots and then a
	/// FunctionFlags value.
	/// </summary>
	static StandardDescriptors()
	{
		// Unset and Minimal fill only the first, third and sixth slots, leave the rest null, and
		// carry no flags.
		Unset = CorePartNames.ahes(StringTable.GetLabel(-535468062), null, StringTable.GetLabel(-535468276), null, null, StringTable.GetLabel(-535606900), null, FunctionFlags.None);
		// Primary, Secondary, Tertiary and Compact are marked InternalOnly, while Extended, Iota
		// and Kappa are marked InternalHidden. Every other descriptor has no flags.
		Primary = CorePartNames.ahes(StringTable.GetLabel(-535468214), StringTable.GetLabel(-535468218), StringTable.GetLabel(-535468354), StringTable.GetLabel(-535468337), StringTable.GetLabel(-535468541), StringTable.GetLabel(-535599662), StringTable.GetLabel(-535468492), FunctionFlags.InternalOnly);
		// Secondary and Tertiary share their third, sixth and seventh labels and differ only in
		// the first, second, fourth and fifth.
		Secondary = CorePartNames.ahes(StringTable.GetLabel(-535468467), StringTable.GetLabel(-535468418), StringTable.GetLabel(-535467635), StringTable.GetLabel(-535467569), StringTable.GetLabel(-535467769), StringTable.GetLabel(-535813222), StringTable.GetLabel(-535467736), FunctionFlags.InternalOnly);
		Tertiary = CorePartNames.ahes(StringTable.GetLabel(-535467711), StringTable.GetLabel(-535467657), StringTable.GetLabel(-535467635), StringTable.GetLabel(-535467845), StringTable.GetLabel(-535467800), StringTable.GetLabel(-535813222), StringTable.GetLabel(-535467736), FunctionFlags.InternalOnly);
		Extended = CorePartNames.ahes(StringTable.GetLabel(-535468007), StringTable.GetLabel(-535468011), StringTable.GetLabel(-535467949), StringTable.GetLabel(-535467933), StringTable.GetLabel(-535467097), StringTable.GetLabel(-535599710), StringTable.GetLabel(-535467053), FunctionFlags.InternalHidden);
		Compact = CorePartNames.ahes(StringTable.GetLabel(-535467028), StringTable.GetLabel(-535467235), StringTable.GetLabel(-535467172), StringTable.GetLabel(-535467152), StringTable.GetLabel(-535795509), StringTable.GetLabel(-535599790), StringTable.GetLabel(-535467355), FunctionFlags.InternalOnly);
		Minimal = CorePartNames.ahes(StringTable.GetLabel(-535467275), null, StringTable.GetLabel(-535467492), null, null, StringTable.GetLabel(-535599814), null, FunctionFlags.None);
		// Common through Theta all pass the same fourth label and leave the third, fifth and sixth
		// slots null. From Alpha onward each also adds a second label, which Common omits.
		Common = CorePartNames.ahes(StringTable.GetLabel(-535467478), null, null, StringTable.GetLabel(-535467482), null, null, StringTable.GetLabel(-535466598), FunctionFlags.None);
		Alpha = CorePartNames.ahes(StringTable.GetLabel(-535466562), StringTable.GetLabel(-535588256), null, StringTable.GetLabel(-535467482), null, null, StringTable.GetLabel(-535466579), FunctionFlags.None);
		Beta = CorePartNames.ahes(StringTable.GetLabel(-535466555), StringTable.GetLabel(-535589410), null, StringTable.GetLabel(-535467482), null, null, StringTable.GetLabel(-535466507), FunctionFlags.None);
		Gamma = CorePartNames.ahes(StringTable.GetLabel(-535466739), StringTable.GetLabel(-535590709), null, StringTable.GetLabel(-535467482), null, null, StringTable.GetLabel(-535466692), FunctionFlags.None);
		Delta = CorePartNames.ahes(StringTable.GetLabel(-535466668), StringTable.GetLabel(-535585335), null, StringTable.GetLabel(-535467482), null, null, StringTable.GetLabel(-535466684), FunctionFlags.None);
		Epsilon = CorePartNames.ahes(StringTable.GetLabel(-535466852), StringTable.GetLabel(-535716390), null, StringTable.GetLabel(-535467482), null, null, StringTable.GetLabel(-535466869), FunctionFlags.None);
		Zeta = CorePartNames.ahes(StringTable.GetLabel(-535466845), StringTable.GetLabel(-535716404), null, StringTable.GetLabel(-535467482), null, null, StringTable.GetLabel(-535466798), FunctionFlags.None);
		Eta = CorePartNames.ahes(StringTable.GetLabel(-535466774), StringTable.GetLabel(-535591608), null, StringTable.GetLabel(-535467482), null, null, StringTable.GetLabel(-535466983), FunctionFlags.None);
		Theta = CorePartNames.ahes(StringTable.GetLabel(-535466959), StringTable.GetLabel(-535466975), null, StringTable.GetLabel(-535467482), null, null, StringTable.GetLabel(-535466924), FunctionFlags.None);
		// Iota and Kappa share the fifth label and pass an empty string, not null, as the sixth
		// slot, so ahes receives a value there.
		Iota = CorePartNames.ahes(StringTable.GetLabel(-535466900), StringTable.GetLabel(-535466089), StringTable.GetLabel(-535466047), StringTable.GetLabel(-535466238), StringTable.GetLabel(-535466127), string.Empty, StringTable.GetLabel(-535466142), FunctionFlags.InternalHidden);
		Kappa = CorePartNames.ahes(StringTable.GetLabel(-535466355), StringTable.GetLabel(-535466326), StringTable.GetLabel(-535466266), StringTable.GetLabel(-535466407), StringTable.GetLabel(-535466127), string.Empty, StringTable.GetLabel(-535465590), FunctionFlags.InternalHidden);
		// Lambda, Mu and Nu set the first and fourth slots, Mu also sets the second, and all three
		// leave the last three string slots null.
		Lambda = CorePartNames.ahes(StringTable.GetLabel(-535465550), null, null, StringTable.GetLabel(-535465566), null, null, null, FunctionFlags.None);
		Mu = CorePartNames.ahes(StringTable.GetLabel(-535465702), StringTable.GetLabel(-535465718), null, StringTable.GetLabel(-535465656), null, null, null, FunctionFlags.None);
		Nu = CorePartNames.ahes(StringTable.GetLabel(-535489043), null, null, StringTable.GetLabel(-535465796), null, null, null, FunctionFlags.None);
	}

	/// <summary>
	/// Protected so that derived types can call it; the class itself is abstract.
	/// </summary>
	protected StandardDescriptors()
	{
	}

	/// <summary>
	/// Yields only Alpha to Theta, in declaration order. Unset, Primary to Common, and Iota to Nu
	/// are not included, and each call restarts the sequence.
	/// </summary>
	public static System.Collections.Generic.IEnumerable<OutputFileName> EnumerateAll()
	{
		yield return Alpha;
		yield return Beta;
		yield return Gamma;
		yield return Delta;
		yield return Epsilon;
		yield return Zeta;
		yield return Eta;
		yield return Theta;
	}
}
