/*
 * Implements identity, caching and WPF conversion for IFontFamily by reading and writing its _id,
 * _canonical and _canonicalIsNull fields directly. The identifier is canonicalized in place before
 * lookups, and the resolved family is cached in _canonical so later calls skip CanonicalFonts.
 * Equality and hashing go by the identifier, falling back to object identity when it is empty.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace GemBox.Drawing.Text {

	internal static class FontFamilyExtensions {

		/// <summary>
		/// The ref local makes Canonicalize change the identifier stored in the family, not a copy.
		/// </summary>
		internal static FontFamilyIdentifier GetCanonicalizedId(this IFontFamily @this) {

			ref FontFamilyIdentifier id = ref @this._id;
			id.Canonicalize();
			return id;
		}

		public static CanonicalFontFamily GetCanonical(this IFontFamily @this) {

			CanonicalFontFamily? canonical = @this._canonical;
			if (canonical != null) {
				return canonical;
			}

			// A failed lookup caches NullFontFamily so it isn't repeated; the exception is thrown
			// only if that fallback is null too.
			return (@this._canonical = CanonicalFonts.GetCanonicalFontFamily(@this.GetCanonicalizedId()) ?? CanonicalFonts.NullFontFamily)
				?? throw new InvalidOperationException("System doesn't have '" + @this._id.FamilyName + "' font installed, add it as a private or embedded font." +
					"\nSee: https://www.vendor.example/spreadsheet/examples/private-fonts/115");
		}

		/// <summary>
		/// Yields a family only for a canonical instance, for the cached value of an empty
		/// identifier, or for a single-name identifier whose lookup didn't set _canonicalIsNull;
		/// multi-name identifiers give null.
		/// </summary>
		internal static CanonicalFontFamily? GetSingleCanonicalOrNull(this IFontFamily @this) {

			if (@this.IsCanonical) {
				return (CanonicalFontFamily)@this;
			}

			ref FontFamilyIdentifier id = ref @this._id;

			if (id.IsEmpty) {
				return @this._canonical;

			} else if (id.Count == 1) {
				CanonicalFontFamily canonical = @this.GetCanonical();
				if (!@this._canonicalIsNull) {
					return canonical;
				}
			}

			return null;
		}

		public static bool EqualsCore(this IFontFamily @this, IFontFamily? other) {

			if (other == null) {
				return false;
			} else if (ReferenceEquals(@this, other)) {
				return true;
			}

			ref FontFamilyIdentifier id = ref @this._id, otherId = ref other._id;

			// Identity was already checked above, so an empty identifier never equals another
			// instance.
			return id.IsEmpty ? ReferenceEquals(@this, other) : id.Equals(ref otherId);
		}

		public static int GetHashCodeCore(this IFontFamily @this) {

			ref FontFamilyIdentifier id = ref @this._id;

			// Uses identity hashing for empty identifiers, matching EqualsCore.
			return id.IsEmpty ? RuntimeHelpers.GetHashCode(@this) : id.GetHashCode();
		}

		public static string ToStringCore(this IFontFamily @this) {

			ref FontFamilyIdentifier id = ref @this._id;

			return !id.IsEmpty ? id.FamilyName : string.Empty;
		}

		public static System.Windows.Media.FontFamily ToWpf(this IFontFamily @this) {

			if (@this.IsCanonical) {
				return ((CanonicalFontFamily)@this).GetWpf();
			}

			CanonicalFontFamily? canonical = @this.GetSingleCanonicalOrNull();
			if (canonical != null) {
				return canonical.GetWpf();
			}

			var id = @this.ToWpfId(TypefaceAxes.Normal, false);
			return WpfFontFamilyFactory.Create(id.BaseUri, id.FamilyName);
		}

		/// <summary>
		/// Joins with commas the WPF family names of the names that resolve, keeping only those
		/// whose base URI matches the first one found, then cuts the trailing comma. For names A
		/// and B on the same URI the result is "A,B"; when nothing matches it is Empty.
		/// isForTypeface picks the typeface's font directory index instead of the family's.
		/// </summary>
		internal static FontFamilyIdentifier ToWpfId(this IFontFamily @this, TypefaceAxes typefaceAxes, bool isForTypeface) {

			var canonicalizedId = @this.GetCanonicalizedId();
			Uri? baseUri = null;

			var familyNames = new StringBuilder();
			for (int i = 0, count = canonicalizedId.Count; i < count; i++) {

				CanonicalTypeface? canonicalTypeface = CanonicalFonts.FindCanonicalTypeface(canonicalizedId[i], typefaceAxes);

				if (canonicalTypeface != null) {
					CanonicalFontFamily canonicalFontFamily = canonicalTypeface.FontFamily;
					FontFamilyIdentifier wpfId = canonicalFontFamily.GetWpfId(isForTypeface ? canonicalTypeface.FontDirectoryUriIndex : canonicalFontFamily.FontDirectoryUriIndex);
					if (!wpfId.IsEmpty) {
						if (familyNames.Length == 0) {
							baseUri = wpfId.BaseUri;
							familyNames.Append(wpfId.FamilyName).Append(',');
						} else if (wpfId.BaseUri == baseUri) {
							familyNames.Append(wpfId.FamilyName).Append(',');
						}
					}
				}
			}

			return familyNames.Length > 0 ? FontFamilyIdentifier.Create(baseUri, familyNames.ToString(0, familyNames.Length - 1)) : FontFamilyIdentifier.Empty;
		}
	}
}
