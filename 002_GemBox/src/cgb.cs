using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;
using GemBox.Pdf.Objects;

/// <summary>
/// Holds how many times a layout repeats and in what step, taken from a graphics state at
/// construction.
/// </summary>
internal readonly struct Occurrence
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly BoxLayout Target;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly bool IsFixed;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly bool IsRequired;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly bool IsAbsent;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly bool IsMultiple;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly bool IsAtLeast;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly bool HasStep;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly double Minimum;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly double Step;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly double Maximum;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly DoubleRange Slot;

	public Occurrence(BoxLayout layout, GraphicsState state)
	{
		IsFixed = false;
		IsRequired = false;
		IsAbsent = false;
		IsMultiple = false;
		IsAtLeast = false;
		HasStep = false;
		Minimum = 0d;
		Step = 0d;
		Maximum = 0d;
		Slot = default(DoubleRange);
		Target = layout;

		switch (state.GetScaleUnit())
		{
			case CountRule.Exactly:
				Minimum = state.GetScale();
				if (Minimum > 0d)
				{
					IsFixed = true;
					// The assignment sets IsRequired; a slot is computed only for a fixed count
					// whose target has the width flag set.
					if (IsRequired = Target.GetWidthFlag())
					{
						BoundsTracker bounds = default(BoundsTracker);
						Slot = Target.ComputeSlot(in this, in bounds);
					}
				}
				else
				{
					IsAbsent = true;
				}
				break;
			case CountRule.AtLeast:
				Minimum = state.GetScale();
				IsAtLeast = true;
				break;
			case CountRule.Multiple:
				Minimum = state.GetScale();
				// A multiple of exactly 1 is treated as no repetition; otherwise Minimum is stored
				// one lower.
				if (Minimum == 1d)
				{
					IsAbsent = true;
				}
				else
				{
					IsMultiple = true;
					Minimum--;
				}
				break;
		}

		Step = state.GetAlphaValue();
		// A nonzero step replaces the count flags with HasStep and turns Minimum and Maximum into
		// lengths.
		if (!IsFixed && Step != 0d)
		{
			HasStep = true;
			if (IsAtLeast)
			{
				IsAtLeast = false;
				if (Minimum <= Step)
				{
					Maximum = Step;
					Minimum = Step;
					return;
				}
				// Rounds down to whole steps: a minimum of 10 with step 3 gives a maximum of 9.
				Maximum = (int)(Minimum / Step) * Step;
				return;
			}
			if (IsMultiple)
			{
				IsMultiple = false;
				if (Minimum < 0d)
				{
					Maximum = Step;
					Minimum = Step;
					return;
				}
				// Undoes the earlier decrement: a multiple of 3 with step 2 gives Minimum and
				// Maximum of 6.
				Minimum = Minimum + 1d;
				Maximum = (int)Minimum * Step;
				Minimum *= Step;
				return;
			}
			// With no count rule, a nonzero step alone sets both bounds to one step.
			IsAbsent = false;
			Maximum = Step;
			Minimum = Step;
		}
	}
}

internal abstract class MessageFormatter : FormatHelpers
{
	protected MessageFormatter()
	{
	}

	/// <summary>
	/// Places the value between two resource strings; a null value adds nothing between them.
	/// </summary>
	public static string WrapValue(object value)
	{
		return ResourceStrings.ResolveString(1898119926) + value?.ToString() + ResourceStrings.ResolveString(1898119965);
	}

	/// <summary>
	/// Positive, negative and zero counts each use their own text; negative counts are shown as
	/// their magnitude.
	/// </summary>
	public static string DescribeCount(int count, bool alternative)
	{
		if (count > 0)
			return ResourceStrings.ResolveString(1898120124) + count.ToString();
		if (count < 0)
			return ResourceStrings.ResolveString(1898119190) + (-count).ToString();
		if (!alternative)
			return ResourceStrings.ResolveString(1898119287);
		return ResourceStrings.ResolveString(1898119379);
	}

	public static string FormatArgs(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898119393), new object[] { value });
	}

	public static string FormatArgs(IEnumerable values)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898119393), new object[] { JoinItems(values, ResourceStrings.ResolveString(1898437567), false) });
	}

	public static string FormatSingle(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898119479), new object[] { value });
	}

	public static string FormatPair(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898119509), new object[] { first, second });
	}

	public static string FormatItem2(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898119667), new object[] { value });
	}

	public static string FormatNode(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120764), new object[] { value });
	}

	public static string FormatTarget(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120830), new object[] { value });
	}

	public static string FormatSource2(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120840), new object[] { value });
	}

	public static string FormatKey(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120869), new object[] { value });
	}

	public static string FormatName2(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120937), new object[] { value });
	}

	public static string FormatRange2(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120967), new object[] { first, second });
	}

	public static string FormatMismatch(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898121079), new object[] { first, second });
	}

	public static string FormatType(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898121141), new object[] { value });
	}

	public static string FormatTriple2(object first, object second, object third)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120374), new object[] { first, second, third });
	}

	public static string FormatOrder(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120428), new object[] { first, second });
	}

	public static string FormatState(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120490), new object[] { value });
	}

	public static string FormatLength(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120561), new object[] { value });
	}

	public static string FormatBounds(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120585), new object[] { first, second });
	}

	public static string FormatConflict(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120700), new object[] { first, second });
	}

	public static string FormatValueRef(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134043), new object[] { value });
	}

	public static string FormatComparison(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134019), new object[] { first, second });
	}

	public static string FormatOption(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134084), new object[] { value });
	}

	public static string FormatSymbol(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134181), new object[] { value });
	}

	public static string FormatLimit(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134288), new object[] { first, second });
	}

	public static string FormatIdentifier(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134429), new object[] { value });
	}

	public static string FormatAssignment(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134467), new object[] { first, second });
	}

	public static string FormatMissing(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898133508), new object[] { first, second });
	}

	public static string FormatSequence(object first, object second, object third)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898133599), new object[] { first, second, third });
	}

	public static string FormatCollection(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898133662), new object[] { first, second });
	}

	public static string FormatContext(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898133673), new object[] { value });
	}

	public static string FormatReference(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898133800), new object[] { value });
	}

	public static string FormatProperty(object first, object second, object third)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898135135), new object[] { first, second, third });
	}

	public static string FormatRelation(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898135320), new object[] { first, second });
	}

	public static string FormatDeclaration(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898135526), new object[] { value });
	}

	public static string FormatExpectation(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134585), new object[] { value });
	}

	public static string FormatLocation(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134631), new object[] { value });
	}

	public static string FormatFailure(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134697), new object[] { value });
	}

	public static string FormatDetail(object first, object second, object third)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134798), new object[] { first, second, third });
	}
}

/// <summary>
/// Caches object stream dictionaries by object number, loading each one on first access.
/// </summary>
[DebuggerTypeProxy(typeof(EnumerableDebugView<ObjectStreamDictionary>))]
internal sealed class ObjectStreamCache : IEnumerable<ObjectStreamDictionary>, IEnumerable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly XrefSection section;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<int, ObjectStreamDictionary> entries = new Dictionary<int, ObjectStreamDictionary>();

	internal ObjectStreamCache(XrefSection section)
	{
		this.section = section;
	}

	public XrefSection GetDocument()
	{
		return section;
	}

	public int Count
	{
		get
		{
			return entries.Count;
		}
	}

	internal void AddEntry(ObjectStreamDictionary entry)
	{
		// Keyed by the object number of the stream's indirect reference; Dictionary.Add throws if
		// that number is already cached.
		entries.Add(entry.GetDictionary().AsStream().GetIndirect().Entry.ObjectNumber(), entry);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ObjectStreamDictionary this[int objectNumber]
	{
		get
		{
			ObjectStreamDictionary entry;
			if (!entries.TryGetValue(objectNumber, out entry))
				entries.Add(objectNumber, entry = LoadEntry(objectNumber));
			return entry;
		}
	}

	private ObjectStreamDictionary LoadEntry(int objectNumber)
	{
		XrefEntry2 entry = GetDocument().Lookup(objectNumber);
		if (entry == null)
			return null;

		// An entry that belongs to another section is resolved through that section's own cache.
		if (!ReferenceEquals(entry.ReferencedObject, GetDocument()))
			return entry.ReferencedObject.GetStreamCache()[objectNumber];

		// In lenient mode anything that isn't an object stream gives null, not an exception.
		if (GetDocument().GetDocument().GetParser().GetOptions().IsLenient)
		{
			PdfBasicObject value = GetDocument().Entries.GetObjects()[new PdfIndirectObjectIdentifier(objectNumber, 0)].Value;
			if (value.ObjectType == PdfBasicObjectType.Stream)
			{
				PdfDictionary dictionary = ((PdfStream)value).Dictionary;
				if (PdfObjectExtensions.TryGetFlagValue(dictionary, true, false, PdfObjectType.ObjStm).GetValueOrDefault() == PdfObjectType.ObjStm)
					return new ObjectStreamDictionary(dictionary);
			}
			return null;
		}

		// Outside lenient mode the object is cast straight to a stream, so an object of another
		// type throws InvalidCastException.
		return new ObjectStreamDictionary(((PdfStream)GetDocument().Entries.GetObjects()[new PdfIndirectObjectIdentifier(objectNumber, 0)].Value).Dictionary);
	}

	public IEnumerator<ObjectStreamDictionary> GetEnumerator()
	{
		return entries.Values.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
