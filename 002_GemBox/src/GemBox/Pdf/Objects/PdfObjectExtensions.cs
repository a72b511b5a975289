/*
 * Provides extension methods that reach the dictionary or array behind a PDF object or collection,
 * creating it on demand. They also read and write role values stored as name entries in those
 * dictionaries. Getters on PdfObject pass through the TryGet methods and unwrap the result.
 * Setters check the requested role against the allowed ones, read the current value and write only
 * when it differs. Dictionaries created here store their owning object in State, and AssignOwner
 * refuses to bind one dictionary to two objects. The three static rules are alternatives to
 * PdfDictionary's TypeRule, SubtypeRule and AltNameRule, chosen by the boolean arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Objects
{
	public static class PdfObjectExtensions
	{
		/// <summary>
		/// Three Name-typed, required PDF 1.0 rules whose key strings are resolved once at type
		/// initialization; readers use them only when both relevant flags are true, and writers use
		/// them whenever their own flag asks for them.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfPropertyInfo FlagTypeRule = new(PdfResourceStrings.ResolveString(1898305750), PdfObjectType.Name, 27, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null), FlagSubtypeRule = new(PdfResourceStrings.ResolveString(1898128978), PdfObjectType.Name, 27, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null), FlagAltNameRule = new(PdfResourceStrings.ResolveString(1898417265), PdfObjectType.Name, 27, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);

		#region Public

		/// <summary>
		/// Throws for a null object; otherwise returns the object's current dictionary, which may
		/// be null.
		/// </summary>
		public static PdfDictionary GetDictionary(this PdfObject obj)
		{
			PdfArgumentChecks.ThrowIfNull(obj, PdfResourceStrings.ResolveString(1898132772));
			return obj.GetDictionary();
		}

		public static PdfDictionary GetOrAddDictionary(this PdfObject obj)
		{
			PdfDictionary dict = GetDictionary(obj);

			// A dictionary is created only when none exists and a Container can hold it; an object
			// without a Container returns null instead of throwing.
			return dict == null && obj.Container != null ? obj.CreateOwnedDictionary() : dict;
		}

		public static PdfArray GetArray(this PdfObject obj)
		{
			PdfArgumentChecks.ThrowIfNull(obj, PdfResourceStrings.ResolveString(1898132772));
			// Returns null when Source is not a PdfArray.
			return obj.Source as PdfArray;
		}

		public static PdfArray GetArray(this PdfCollection collection)
		{
			PdfArgumentChecks.ThrowIfNull(collection, PdfResourceStrings.ResolveString(1898439882));
			return collection.GetBackingArray();
		}

		public static PdfArray GetOrAddArray(this PdfCollection collection)
		{
			PdfArray array = GetArray(collection);

			// As with GetOrAddDictionary, creation needs existing storage; without it the null
			// array is returned.
			return array == null && collection.GetStorage() != null ? collection.GetOrAddCollectionArray() : array;
		}

		#endregion

		#region Internal

		/// <summary>
		/// Each getter passes true as the third argument and unwraps with Value, so an unmatched
		/// (null) result throws InvalidOperationException from Nullable.
		/// </summary>
		internal static PdfObjectRole GetFlagValue(this PdfObject a, bool b, PdfObjectRole c) => a.GetDictionary().TryGetFlagValue(b, true, c).Value;

		internal static PdfObjectRole GetFlagValue(this PdfObject a, bool b, PdfObjectRole[] c) => a.GetDictionary().TryGetFlagValue(b, true, c).Value;

		internal static PdfObjectRole GetOptionalFlagValue(this PdfObject a, bool b, bool c, PdfObjectRole d) => a.GetDictionary().TryGetOptionalFlagValue(b, c, true, d).Value;

		internal static PdfObjectRole GetOptionalFlagValue(this PdfObject a, bool b, bool c, PdfObjectRole[] d) => a.GetDictionary().TryGetOptionalFlagValue(b, c, true, d).Value;

		internal static void SetFlagValue(this PdfObject a, PdfObjectRole b, bool c, PdfObjectRole d)
		{
			a.GetDictionary().SetFlagEntry(b, c, d);
		}

		internal static void SetFlagValue(this PdfObject a, PdfObjectRole b, bool c, PdfObjectRole[] d)
		{
			a.GetDictionary().SetFlagEntry(b, c, d);
		}

		internal static void SetOptionalFlagValue(this PdfObject a, PdfObjectRole b, bool c, bool d, PdfObjectRole e)
		{
			a.GetDictionary().SetOptionalFlagEntry(b, c, d, e);
		}

		internal static void SetOptionalFlagValue(this PdfObject a, PdfObjectRole b, bool c, bool d, PdfObjectRole[] e)
		{
			a.GetDictionary().SetOptionalFlagEntry(b, c, d, e);
		}

		/// <summary>
		/// MatchValue yields null, true or false; these map to null, the role d, or None
		/// respectively.
		/// </summary>
		internal static PdfObjectRole? TryGetFlagValue(this PdfDictionary a, bool b, bool c, PdfObjectRole d)
		{
			bool? e = a.MatchValue(b && c ? FlagTypeRule : PdfDictionary.TypeRule, EnumHelper.ToPdfName(d), c);

			return e == null ? null : e.GetValueOrDefault() ? d : PdfObjectRole.None;
		}

		internal static PdfObjectRole? TryGetFlagValue(this PdfDictionary a, bool b, bool c, PdfObjectRole[] d)
		{
			// The index form: null stays null, -1 (present but not listed) maps to None, and any
			// other index selects from d, so index 1 in {X, Y} returns Y.
			int? e = a.MatchValue(b && c ? FlagTypeRule : PdfDictionary.TypeRule, d, c);

			return e == null ? null : e == -1 ? PdfObjectRole.None : d[e.GetValueOrDefault()];
		}

		internal static PdfObjectRole? TryGetOptionalFlagValue(this PdfDictionary a, bool b, bool c, bool d, PdfObjectRole e)
		{
			PdfName f = EnumHelper.ToPdfName(e);

			// With c set, the SubtypeRule entry is tried first and the alternate-name entry only
			// when it does not match.
			if (c)
			{
				bool? g = a.MatchValue(PdfDictionary.SubtypeRule, f, d);
				if (g == null)
					return null;
				if (g.GetValueOrDefault())
					return e;
				// When a dictionary created by this library has no Subtype match, the value is
				// read from the alternate-name entry, and a differing entry maps to None.
				if (b && d)
				{
					bool? k = a.MatchValue(FlagAltNameRule, f, d);
					return k == null ? null : k.GetValueOrDefault() ? e : PdfObjectRole.None;
				}
				bool? h = a.MatchValue(PdfDictionary.AltNameRule, f, d);

				return h == null ? null : h.GetValueOrDefault() ? e : PdfObjectRole.None;
			}
			else
			{
				// Without c only the subtype entry is consulted, switching to FlagSubtypeRule when
				// b and d are both true.
				bool? g = a.MatchValue(b && d ? FlagSubtypeRule : PdfDictionary.SubtypeRule, f, d);

				return g == null ? null : g.GetValueOrDefault() ? e : PdfObjectRole.None;
			}
		}

		internal static PdfObjectRole? TryGetOptionalFlagValue(this PdfDictionary a, bool b, bool c, bool d, PdfObjectRole[] e)
		{
			if (c)
			{
				int? f = a.MatchValue(PdfDictionary.SubtypeRule, e, d);
				// The lifted comparison is false for both null and -1, so unlike the single-role
				// overload a null Subtype result also falls through to the alternate-name lookup.
				if (f >= 0)
					return e[f.GetValueOrDefault()];
				// As in the single-role overload, a differing alternate-name entry maps to None.
				if (b && d)
				{
					int? k = a.MatchValue(FlagAltNameRule, e, d);
					return k == null ? (PdfObjectRole?) null : k == -1 ? PdfObjectRole.None : e[k.GetValueOrDefault()];
				}
				int? g = a.MatchValue(PdfDictionary.AltNameRule, e, d);

				return g == null ? (PdfObjectRole?) null : g == -1 ? PdfObjectRole.None : e[g.GetValueOrDefault()];
			}
			else
			{
				int? f = a.MatchValue(b && d ? FlagSubtypeRule : PdfDictionary.SubtypeRule, e, d);

				return f == null ? (PdfObjectRole?) null : f == -1 ? PdfObjectRole.None : e[f.GetValueOrDefault()];
			}
		}

		/// <summary>
		/// The role must equal d, or an exception names the rule that would have been written; the
		/// current value is then read with both flags false and the entry is written only on a
		/// change, with a zero role written as null.
		/// </summary>
		internal static void SetFlagEntry(this PdfDictionary a, PdfObjectRole b, bool c, PdfObjectRole d)
		{
			if (b != d)
				throw new InvalidPdfDictionaryEntryException(PdfResourceStrings.ResolveString(1898128855), c ? FlagTypeRule : PdfDictionary.TypeRule, a, EnumHelper.ToPdfName(b));
			else if (b != a.TryGetFlagValue(false, false, d))
				a.SetEntry(c ? FlagTypeRule : PdfDictionary.TypeRule, b == 0 ? null : EnumHelper.ToPdfName(b));
		}

		internal static void SetFlagEntry(this PdfDictionary a, PdfObjectRole b, bool c, PdfObjectRole[] d)
		{
			// Same as the single-role overload, but the role only has to appear somewhere in d.
			if (Array.IndexOf(d, b) < 0)
				throw new InvalidPdfDictionaryEntryException(PdfResourceStrings.ResolveString(1898128855), c ? FlagTypeRule : PdfDictionary.TypeRule, a, EnumHelper.ToPdfName(b));
			else if (b != a.TryGetFlagValue(false, false, d))
				a.SetEntry(c ? FlagTypeRule : PdfDictionary.TypeRule, b == 0 ? null : EnumHelper.ToPdfName(b));
		}

		/// <summary>
		/// Comparison reads the current value with b false and d passed as the subtype-first flag,
		/// matching how WriteOptionalFlagEntry chooses its target entry.
		/// </summary>
		internal static void SetOptionalFlagEntry(this PdfDictionary a, PdfObjectRole b, bool c, bool d, PdfObjectRole e)
		{
			if (b != e)
				throw new InvalidPdfDictionaryEntryException(PdfResourceStrings.ResolveString(1898128855), c ? FlagSubtypeRule : PdfDictionary.SubtypeRule, a, EnumHelper.ToPdfName(b));
			else if (b != a.TryGetOptionalFlagValue(false, d, false, e))
				a.WriteOptionalFlagEntry(b, c, d);
		}

		internal static void SetOptionalFlagEntry(this PdfDictionary a, PdfObjectRole b, bool c, bool d, PdfObjectRole[] e)
		{
			if (Array.IndexOf(e, b) < 0)
				throw new InvalidPdfDictionaryEntryException(PdfResourceStrings.ResolveString(1898128855), c ? FlagSubtypeRule : PdfDictionary.SubtypeRule, a, EnumHelper.ToPdfName(b));
			else if (b != a.TryGetOptionalFlagValue(false, d, false, e))
				a.WriteOptionalFlagEntry(b, c, d);
		}

		/// <summary>
		/// With d set, the subtype entry is updated if its key is present, otherwise the
		/// alternate-name entry is used; clearing the subtype also clears AltNameRule. Without d
		/// only the subtype entry is written.
		/// </summary>
		static void WriteOptionalFlagEntry(this PdfDictionary a, PdfObjectRole b, bool c, bool d)
		{
			if (d)
			{
				if (a.ContainsKey(PdfDictionary.SubtypeRule.GetPdfName()))
				{
					a.SetEntry(c ? FlagSubtypeRule : PdfDictionary.SubtypeRule, b == 0 ? null : EnumHelper.ToPdfName(b));
					if (b == 0)
						a.SetEntry(PdfDictionary.AltNameRule, null);
				}
				else
					a.SetEntry(c ? FlagAltNameRule : PdfDictionary.AltNameRule, b == 0 ? null : EnumHelper.ToPdfName(b));
			}
			else
				a.SetEntry(c ? FlagSubtypeRule : PdfDictionary.SubtypeRule, b == 0 ? null : EnumHelper.ToPdfName(b));
		}

		/// <summary>
		/// A null dictionary is ignored, an unowned one is claimed, and a repeat call by the same
		/// owner changes nothing; any other owner causes an exception.
		/// </summary>
		internal static void AssignOwner(this PdfObject a, PdfDictionary b)
		{
			if (b != null)
			{
				if (b.State == null)
					b.State = a;
				else if (!ReferenceEquals(b.State, a))
					throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898109457));
			}
		}

		internal static PdfDictionary GetOwnedDictionary(this PdfObject a)
		{
			// Every read claims ownership, so the first object that fetches a dictionary through
			// here becomes its owner.
			PdfDictionary dict = a.Container.GetDictionary();
			a.AssignOwner(dict);
			return dict;
		}

		internal static void SetDictionaryEntry(this PdfObject a, PdfPropertyInfo b, PdfBasicObject c)
		{
			// Clearing a value on an object with no dictionary returns without creating one.
			if (c == null && a.GetOwnedDictionary() == null)
				return;

			a.CreateOwnedDictionary().SetEntry(b, c);
		}

		internal static PdfDictionary CreateOwnedDictionary(this PdfObject a)
		{
			PdfDictionary dict = a.GetOwnedDictionary();

			if (dict == null)
			{
				PdfOutlineHolder reference = a.Container;
				// The container decides whether a stream's dictionary or a plain one is created;
				// Initialize runs only here, after the new dictionary is attached and owned, never
				// when one already exists.
				reference.SetDictionary((dict = a.Container.IsStream() ? PdfStream.Create().Dictionary : PdfDictionary.Create()));
				dict.State = a;
				a.Initialize();
			}
			return dict;
		}

		internal static void ClearContent(this PdfObject a)
		{
			// The container is reset only when it currently holds a dictionary.
			if (a.Container.GetDictionary() != null)
				a.Container.SetDictionary(null);
		}

		internal static PdfArray GetCollectionArray(this PdfCollection a)
		{
			return a.GetStorage().GetArray();
		}

		internal static PdfArray GetOrAddCollectionArray(this PdfCollection a)
		{
			PdfArray array = a.GetCollectionArray();

			// The array is created lazily and stored back so later calls find it.
			if (array == null)
				a.GetStorage().SetArray(array = PdfArray.Create());

			return array;
		}

		internal static PdfBasicCollection ResolveCollection(this PdfBasicCollection a, PdfDocument b)
		{
			// A null collection passes through; otherwise the document's object cache resolves it.
			return a == null ? null : b.ObjectCache.Resolve(a);
		}

		#endregion
	}
}
