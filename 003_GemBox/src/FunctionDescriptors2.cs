/// <summary>
/// A fixed set of nineteen static descriptors. The static initializer builds each one by passing
/// seven string-table labels or nulls, plus a FunctionFlags value, to CorePartNames.Define. The
/// class has no behaviour of its own; callers read the fields directly. Ten descriptors are flagged
/// Standard, seven InternalOnly and two None. Most entries share the same third argument and an
/// empty sixth argument; the ones that depart from this are noted at their fields.
/// </summary>
internal sealed class FunctionDescriptors2 : DescriptorSetBase
{
    /// <summary>
    /// Standard entry with an empty sixth argument. Descriptor02 to Descriptor04 pass exactly the
    /// same third to eighth arguments and differ only in their first two labels.
    /// </summary>
    public static readonly OutputFileName Descriptor01 = CorePartNames.Define(StringTable.GetLabel(-535631816), StringTable.GetLabel(-535064956), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535059848), StringTable.GetLabel(-535626116), string.Empty, StringTable.GetLabel(-535059019), FunctionFlags.Standard);
    public static readonly OutputFileName Descriptor02 = CorePartNames.Define(StringTable.GetLabel(-535058980), StringTable.GetLabel(-535064843), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535059848), StringTable.GetLabel(-535626116), string.Empty, StringTable.GetLabel(-535059019), FunctionFlags.Standard);
    public static readonly OutputFileName Descriptor03 = CorePartNames.Define(StringTable.GetLabel(-535059005), StringTable.GetLabel(-535064999), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535059848), StringTable.GetLabel(-535626116), string.Empty, StringTable.GetLabel(-535059019), FunctionFlags.Standard);
    public static readonly OutputFileName Descriptor04 = CorePartNames.Define(StringTable.GetLabel(-535058962), StringTable.GetLabel(-535064988), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535059848), StringTable.GetLabel(-535626116), string.Empty, StringTable.GetLabel(-535059019), FunctionFlags.Standard);
    /// <summary>
    /// InternalOnly entry that keeps the common third argument and empty sixth argument but has its
    /// own fourth, fifth and seventh labels.
    /// </summary>
    public static readonly OutputFileName Descriptor05 = CorePartNames.Define(StringTable.GetLabel(-535059199), StringTable.GetLabel(-535059151), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535059103), StringTable.GetLabel(-535626133), string.Empty, StringTable.GetLabel(-535059239), FunctionFlags.InternalOnly);
    public static readonly OutputFileName Descriptor06 = CorePartNames.Define(StringTable.GetLabel(-535059208), StringTable.GetLabel(-535059223), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535059366), StringTable.GetLabel(-535058541), string.Empty, StringTable.GetLabel(-535058556), FunctionFlags.InternalOnly);
    public static readonly OutputFileName Descriptor07 = CorePartNames.Define(StringTable.GetLabel(-535058524), StringTable.GetLabel(-535058485), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535058629), StringTable.GetLabel(-535058573), string.Empty, StringTable.GetLabel(-535058589), FunctionFlags.Standard);
    public static readonly OutputFileName Descriptor08 = CorePartNames.Define(StringTable.GetLabel(-535058805), StringTable.GetLabel(-535058758), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535058711), StringTable.GetLabel(-535058912), string.Empty, StringTable.GetLabel(-535058849), FunctionFlags.InternalOnly);
    /// <summary>
    /// Among the descriptors that pass no null argument, this is the only one whose third argument
    /// differs from the shared one and whose sixth argument is a label instead of an empty string.
    /// </summary>
    public static readonly OutputFileName Descriptor09 = CorePartNames.Define(StringTable.GetLabel(-535058874), StringTable.GetLabel(-535058827), StringTable.GetLabel(-535057995), StringTable.GetLabel(-535057933), StringTable.GetLabel(-535080015), StringTable.GetLabel(-535078704), StringTable.GetLabel(-535058135), FunctionFlags.InternalOnly);
    public static readonly OutputFileName Descriptor10 = CorePartNames.Define(StringTable.GetLabel(-535058104), StringTable.GetLabel(-535058063), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535058268), StringTable.GetLabel(-535507298), string.Empty, StringTable.GetLabel(-535058401), FunctionFlags.InternalOnly);
    public static readonly OutputFileName Descriptor11 = CorePartNames.Define(StringTable.GetLabel(-535058392), StringTable.GetLabel(-535058352), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535057532), StringTable.GetLabel(-535057424), string.Empty, StringTable.GetLabel(-535057430), FunctionFlags.Standard);
    public static readonly OutputFileName Descriptor12 = CorePartNames.Define(StringTable.GetLabel(-535057642), StringTable.GetLabel(-535057661), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535057552), StringTable.GetLabel(-535057739), string.Empty, StringTable.GetLabel(-535057754), FunctionFlags.Standard);
    /// <summary>
    /// Passes null as the second, fourth, fifth and seventh arguments, so it supplies only a name,
    /// a third label and a sixth label, flagged None.
    /// </summary>
    public static readonly OutputFileName Descriptor13 = CorePartNames.Define(StringTable.GetLabel(-535057717), null, StringTable.GetLabel(-535057679), null, null, StringTable.GetLabel(-535606028), null, FunctionFlags.None);
    public static readonly OutputFileName Descriptor14 = CorePartNames.Define(StringTable.GetLabel(-535057906), StringTable.GetLabel(-535057857), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535057824), StringTable.GetLabel(-535056935), string.Empty, StringTable.GetLabel(-535056956), FunctionFlags.Standard);
    public static readonly OutputFileName Descriptor15 = CorePartNames.Define(StringTable.GetLabel(-535057127), StringTable.GetLabel(-535057148), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535057041), StringTable.GetLabel(-535057198), string.Empty, StringTable.GetLabel(-535057155), FunctionFlags.Standard);
    public static readonly OutputFileName Descriptor16 = CorePartNames.Define(StringTable.GetLabel(-535057397), StringTable.GetLabel(-535057357), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535056485), StringTable.GetLabel(-535056437), string.Empty, StringTable.GetLabel(-535056397), FunctionFlags.Standard);
    public static readonly OutputFileName Descriptor17 = CorePartNames.Define(StringTable.GetLabel(-535056626), StringTable.GetLabel(-535056582), StringTable.GetLabel(-535059916), StringTable.GetLabel(-535056522), StringTable.GetLabel(-535819772), string.Empty, StringTable.GetLabel(-535056726), FunctionFlags.InternalOnly);
    /// <summary>
    /// The sparsest entry: only the first and fourth arguments are set, every other argument is
    /// null, and the flag is None.
    /// </summary>
    public static readonly OutputFileName Descriptor18 = CorePartNames.Define(StringTable.GetLabel(-535056683), null, null, StringTable.GetLabel(-535056643), null, null, null, FunctionFlags.None);
    /// <summary>
    /// InternalOnly entry with a null third, fifth and sixth argument, unlike the other
    /// InternalOnly entries, which pass no nulls.
    /// </summary>
    public static readonly OutputFileName Descriptor19 = CorePartNames.Define(StringTable.GetLabel(-535056852), StringTable.GetLabel(-535056814), null, StringTable.GetLabel(-535055996), null, null, StringTable.GetLabel(-535055886), FunctionFlags.InternalOnly);
}
