/*
 * Copies annotation data from one document object to another, turning indirect references into
 * objects for a target through an AttachMode, or cloning them when no mode is given. It also
 * writes a fixed set of settings values as XML elements, holds a value that is either a length or
 * an alignment keyword, and loads a PDF document from an embedded assembly resource once, when its
 * type is first used.
 */
using System;
using System.Diagnostics;

internal static class DestinationRemapper
{
    /// <summary>
    /// Leading items are copied only when mode is null; with a mode, the source's Appearance
    /// destination and its trailing dictionary are copied instead, and each go-to-page-view action
    /// in the target's entries gets its destination remapped.
    /// </summary>
    public static void RemapDestinations(this IDocumentAnnotations target, IDocumentAnnotations source, AttachMode mode, bool copyObjects)
	{
        PdfValue trailing = source.GetTrailingItems();
        // With no mode there is no reference mapping, so values are only turned into editable
        // versions; the go-to actions are left as they are.
        if (mode == null)
        {
            PdfValue leading = source.GetLeadingItems();
            if (leading != null)
            {
                // Only array-kind leading values are converted to an editable version; any other
                // kind is shared with the target unchanged.
                target.SetLeadingItems((leading.__nf4a2788f9aeacdc340dc7741() == ValueKind.Array) ? ((PdfArray)(object)leading).GetEditableVersion(true) : leading);
            }
            if (trailing != null)
            {
                // Trailing items are cast to a dictionary, so a trailing value of another type
                // raises InvalidCastException here.
                target.SetTrailingItems(((PdfDictionary)(object)trailing).GetEditableVersion(true));
                return;
            }
        }
        else
        {
            ExplicitDestination destination = source.Appearance;
            if (destination != null)
            {
                // With copyObjects, a new ImageContext.Writer built on the mode copies the
                // destination array; otherwise bbxw rebuilds it, with mode.kun supplying the
                // target-side value for each indirect reference.
                target.Appearance = ExplicitDestination.Wrap(copyObjects ? (PdfArray)(object)new ImageContext.Writer(mode).byzo((DataNode2)destination.Underlying) : destination.Underlying.bbxw(new Func<IndirectObject, PdfValue>(mode.kun)));
            }
            if (trailing != null)
            {
                // This follows the same copy-or-map choice as the Appearance, but on the trailing
                // dictionary, and the copied result is taken as an editable version with false.
                target.SetTrailingItems(copyObjects ? new ImageContext.Writer(mode).byzo((DataNode2)(PdfDictionary)(object)trailing).GetEditableVersion(false) : ((PdfDictionary)(object)trailing).bikr(new Func<IndirectObject, PdfValue>(mode.kun)));
                // The action scan runs only when the source has trailing items; with a mode but no
                // trailing items, the target's actions keep their old destinations.
                using (ContentList.ItemEnumerator enumerator = target.GetEntries().CreateEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        PdfDictionaryBase item = enumerator.Current;
                        if (item.__n08bdce013d31671d53f3dc1e() == LinkActionType.GoToPageView)
                        {
                            GoToAction action = (GoToAction)(object)item;
                            PdfValue value = action.sqv();
                            if (value != null)
                            {
                                // The destination variable is reused here: each action's raw value
                                // is resolved through mode.kuk(), and values that do not resolve
                                // leave cfcn unchanged.
                                destination = ExplicitDestination.Lookup(value, mode.kuk());
                                if (destination != null)
                                {
                                    action.cfcn = ExplicitDestination.Wrap(copyObjects ? (PdfArray)(object)new ImageContext.Writer(mode).byzo((DataNode2)destination.Underlying) : destination.Underlying.bbxw(new Func<IndirectObject, PdfValue>(mode.kun)));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
/// <summary>
/// Subclasses supply the settings through CreateDefaultSettings, and the override below writes
/// them.
/// </summary>
internal abstract class SettingsSerializerBase : GeometryContext
{
    protected abstract OptionSet CreateDefaultSettings();

    internal SettingsSerializerBase(NodeItem node)
        : base(node)
    {
    }

    protected override void __n4566adbcecd4dc6d93a4fb75(XmlWriter2 writer)
    {
        // A null result from CreateDefaultSettings falls back to a new OptionSet, so the writes
        // that follow are always given a settings object.
        OptionSet settings = CreateDefaultSettings() ?? new OptionSet();
        string elementName = StringTable.bvwc(-1060669479);
        string ns = StringTable.bvwc(-1060669654);
        using (XmlWriter2.WriteScope scope = writer.rkg(elementName, ns))
        {
            writer.rkn(StringTable.bvwc(-1060669618), StringTable.bvwc(-1060669625));
            // All values share the namespace ns and are written inside the scope in this fixed
            // order, each with its typed rkh call.
            writer.rkh<string>(StringTable.bvwc(-1060681574), ns, settings.GetText1());
            writer.rkh<string>(StringTable.bvwc(-1060681495), ns, settings.GetText2());
            writer.rkh<string>(StringTable.bvwc(-1060681473), ns, settings.GetText3());
            writer.rkh<int>(StringTable.bvwc(-1060923800), ns, settings.GetNumber1());
            writer.rkh<int>(StringTable.bvwc(-1060923780), ns, settings.GetNumber2());
            writer.rkh<int>(StringTable.bvwc(-1060923816), ns, settings.GetNumber3());
            writer.rkh<string>(StringTable.bvwc(-1060923509), ns, settings.GetText4());
            writer.rkh<int>(StringTable.bvwc(-1060923792), ns, settings.GetNumber4());
            writer.rkh<int>(StringTable.bvwc(-1060923479), ns, settings.GetNumber5());
            writer.rkh<int>(StringTable.bvwc(-1060923412), ns, settings.GetNumber6());
            writer.rkh<int>(StringTable.bvwc(-1060923836), ns, settings.GetNumber7());
            writer.rkh<int>(StringTable.bvwc(-1060923423), ns, settings.GetNumber8());
            writer.rkh<int>(StringTable.bvwc(-1060923439), ns, settings.GetNumber9());
            writer.rkh<int>(StringTable.bvwc(-1060923878), ns, settings.GetNumber10());
            writer.rkh<bool>(StringTable.bvwc(-1060923407), ns, settings.GetFlag1());
            writer.rkh<bool>(StringTable.bvwc(-1060923588), ns, settings.GetFlag2());
            writer.rkh<int>(StringTable.bvwc(-1060923628), ns, settings.GetNumber11());
            writer.rkh<bool>(StringTable.bvwc(-1060923455), ns, settings.GetFlag3());
            writer.rkh<string>(StringTable.bvwc(-1060923640), ns, settings.GetText5());
            writer.rkh<bool>(StringTable.bvwc(-1060923521), ns, settings.GetFlag4());
            writer.rkh<string>(StringTable.bvwc(-1060681523), ns, settings.GetText6());
            writer.rkh<string>(StringTable.bvwc(-1060923462), ns, settings.GetText7());
            writer.rkh<int>(StringTable.bvwc(-1060923577), ns, settings.GetNumber12());
        }
	}
}
/// <summary>
/// Holds either a length, with the anchor set to Undefined, or an anchor keyword, with the length
/// set to 0.0.
/// </summary>
internal struct LengthOrAlignment
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PositionAnchor anchor;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double length;

	public double GetLength()
	{
		return length;
	}

	public PositionAnchor GetKeyword()
	{
		return anchor;
	}

	public static implicit operator LengthOrAlignment(PositionAnchor value)
	{
		return new LengthOrAlignment(value);
	}

	public static implicit operator LengthOrAlignment(double value)
	{
		return new LengthOrAlignment(value);
	}

	private LengthOrAlignment(double value)
	{
		anchor = PositionAnchor.Undefined;
		length = value;
	}

	private LengthOrAlignment(PositionAnchor value)
	{
		// Only Bottom, Top, Center, Inside, Outside or the enum's default value are accepted; any
		// other anchor throws ArgumentException.
		if (!IsAlignment(value) && value != default(PositionAnchor))
		{
			throw new ArgumentException(StringTable.bvwc(-1060879876));
		}
		anchor = value;
		length = 0.0;
	}

	private static bool IsAlignment(PositionAnchor value)
	{
		if (value != PositionAnchor.Bottom && value != PositionAnchor.Top && value != PositionAnchor.Center && value != PositionAnchor.Inside)
		{
			return value == PositionAnchor.Outside;
		}
		return true;
	}
}
internal static class EmbeddedResources
{
    /// <summary>
    /// Opened once during type initialization and shared through this static field.
    /// </summary>
    public static readonly PdfDocument Data = PdfDocument.OpenStream(typeof(EmbeddedResources).Assembly.GetManifestResourceStream(StringTable.bvwc(-1061129347)));
}
