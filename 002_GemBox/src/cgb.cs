/*
 * Holds two helpers for the PDF layer. Occurrence settles everything in its constructor: it reads
 * a count rule and scale from a graphics state, and it can ask its layout for a slot. A nonzero
 * alpha value can then rewrite its bounds in step units. ObjectStreamCache maps object numbers of
 * one xref section to ObjectStreamDictionary wrappers. It is filled through AddEntry or lazily
 * through its indexer, which forwards entries owned by another section to that section's cache.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;
using GemBox.Pdf.Objects;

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

	/// <summary>
	/// The switch sets flags from the count rule. A nonzero alpha value outside the fixed case then
	/// clears most of those flags and leaves Minimum and Maximum in Step units.
	/// </summary>
	public Occurrence(BoxLayout layout, GraphicsState state)
	{
		// Every field is assigned first because the struct passes itself by reference to
		// ComputeSlot below, which the language allows only once all fields are definitely
		// assigned.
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
					// The assignment in the condition stores the width flag in IsRequired. Only a
					// required value gets a slot, computed with a default BoundsTracker and this
					// partly built value.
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
				if (Minimum == 1d)
				{
					IsAbsent = true;
				}
				else
				{
					IsMultiple = true;
					// Minimum holds the scale minus one here; the stepped branch below adds the
					// one back.
					Minimum--;
				}
				break;
		}

		Step = state.GetAlphaValue();
		// Fixed counts ignore Step; every other outcome, including absent results and an unknown
		// unit, gets HasStep.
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
				// Rounds down to a whole number of steps for Maximum while Minimum keeps the raw
				// value: Minimum 10 and Step 3 give Maximum 9.
				Maximum = (int)(Minimum / Step) * Step;
				return;
			}
			if (IsMultiple)
			{
				IsMultiple = false;
				// A negative value here means the scale was below one.
				if (Minimum < 0d)
				{
					Maximum = Step;
					Minimum = Step;
					return;
				}
				// Restores the scale; Maximum uses its whole part and Minimum its exact value, so
				// scale 2.5 with Step 4 gives Maximum 8 and Minimum 10.
				Minimum = Minimum + 1d;
				Maximum = (int)Minimum * Step;
				Minimum *= Step;
				return;
			}
			// Reached for Exactly with a scale of zero or less, Multiple with scale one, and any
			// other unit; Step becomes both bounds.
			IsAbsent = false;
			Maximum = Step;
			Minimum = Step;
		}
	}
}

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

	/// <summary>
	/// Keys the entry by its stream's object number; Dictionary.Add throws if that number is
	/// already cached, including by an earlier indexer lookup.
	/// </summary>
	internal void AddEntry(ObjectStreamDictionary entry)
	{
		entries.Add(entry.GetDictionary().AsStream().GetIndirect().Entry.ObjectNumber(), entry);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ObjectStreamDictionary this[int objectNumber]
	{
		get
		{
			ObjectStreamDictionary entry;
			// A miss loads once and stores the result, even a null, so the same number is never
			// loaded again.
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

		// The entry belongs to another section, so that section's own cache resolves and keeps it.
		if (!ReferenceEquals(entry.ReferencedObject, GetDocument()))
			return entry.ReferencedObject.GetStreamCache()[objectNumber];

		// In lenient mode only a stream whose dictionary yields ObjStm from the flag lookup is
		// wrapped; anything else gives null rather than an exception.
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

		// Strict mode casts directly, so a non-stream object at generation 0 throws
		// InvalidCastException.
		return new ObjectStreamDictionary(((PdfStream)GetDocument().Entries.GetObjects()[new PdfIndirectObjectIdentifier(objectNumber, 0)].Value).Dictionary);
	}

	/// <summary>
	/// Yields only entries already added or loaded, not every object stream of the section.
	/// </summary>
	public IEnumerator<ObjectStreamDictionary> GetEnumerator()
	{
		return entries.Values.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
