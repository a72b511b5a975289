/*
 * Caches a font's localized name lists and the primary-language name picked from each list,
 * filling each cache slot only when it is first read. Each list comes from font.GetStrings for one
 * FontStringId and is reduced to its non-empty entries, or to null when it has none. Each primary
 * name is the entry whose LCID matches PrimaryLanguage, which is taken from the Win32 family
 * names, so the primary getters depend on PrimaryLanguage and on the lists.
 * ExtractFamilyAndFaceNames chooses which pair of lists a caller should use and reports whether
 * that pair is incomplete.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace GemBox.Drawing.Text.Fonts
{
	/// <summary>
	/// Every cache field is a private Lazy struct whose default value has isValueCreated false, so
	/// an unset field means "not read yet", while a created value may still be null.
	/// </summary>
	internal sealed class GlyphFontFamilyAndFace
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly GlyphFont font;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Lazy<IEnumerable<KeyValuePair<CultureInfo, string>>> win32FamilyNames;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Lazy<IEnumerable<KeyValuePair<CultureInfo, string>>> win32FaceNames;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Lazy<IEnumerable<KeyValuePair<CultureInfo, string>>> familyNames;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Lazy<IEnumerable<KeyValuePair<CultureInfo, string>>> faceNames;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Lazy<IEnumerable<KeyValuePair<CultureInfo, string>>> wwsFamilyNames;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Lazy<IEnumerable<KeyValuePair<CultureInfo, string>>> wwsFaceNames;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Lazy<CultureInfo> primaryLanguage;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Lazy<string> primaryWin32FamilyName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Lazy<string> primaryWin32FaceName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Lazy<string> primaryFamilyName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Lazy<string> primaryFaceName;

		internal GlyphFontFamilyAndFace( GlyphFont font )
		{
			this.font = font;
		}

		public IEnumerable<KeyValuePair<CultureInfo, string>> Win32FamilyNames
		{
			get
			{
				if ( !win32FamilyNames.isValueCreated )
				{
					Initialize( ref win32FamilyNames, FontStringId.Win32FamilyName );
				}

				return win32FamilyNames.value;
			}
		}

		public IEnumerable<KeyValuePair<CultureInfo, string>> Win32FaceNames
		{
			get
			{
				if ( !win32FaceNames.isValueCreated )
				{
					Initialize( ref win32FaceNames, FontStringId.Win32FaceName );
				}

				return win32FaceNames.value;
			}
		}

		public IEnumerable<KeyValuePair<CultureInfo, string>> FamilyNames
		{
			get
			{
				if ( !familyNames.isValueCreated )
				{
					Initialize( ref familyNames, FontStringId.FamilyName );
				}

				return familyNames.value;
			}
		}

		public IEnumerable<KeyValuePair<CultureInfo, string>> FaceNames
		{
			get
			{
				if ( !faceNames.isValueCreated )
				{
					Initialize( ref faceNames, FontStringId.FaceName );
				}

				return faceNames.value;
			}
		}

		public IEnumerable<KeyValuePair<CultureInfo, string>> WWSFamilyNames
		{
			get
			{
				if ( !wwsFamilyNames.isValueCreated )
				{
					Initialize( ref wwsFamilyNames, FontStringId.WWSFamilyName );
				}

				return wwsFamilyNames.value;
			}
		}

		public IEnumerable<KeyValuePair<CultureInfo, string>> WWSFaceNames
		{
			get
			{
				if ( !wwsFaceNames.isValueCreated )
				{
					Initialize( ref wwsFaceNames, FontStringId.WWSFaceName );
				}

				return wwsFaceNames.value;
			}
		}

		/// <summary>
		/// Resolves the language and the primary Win32 family name together from one helper call,
		/// so PrimaryWin32FamilyName is already filled once this getter has run; both become null
		/// when the returned entry has no culture.
		/// </summary>
		public CultureInfo PrimaryLanguage
		{
			get
			{
				if ( !primaryLanguage.isValueCreated )
				{
					var primaryEntry = LocalizedStringsHelper.GetPrimaryEnglishEntry( Win32FamilyNames );
					if ( primaryEntry.Key != null )
					{
						primaryLanguage = new Lazy<CultureInfo>( primaryEntry.Key );
						primaryWin32FamilyName = new Lazy<string>( primaryEntry.Value );
					}
					else
					{
						primaryLanguage = new Lazy<CultureInfo>( null );
						primaryWin32FamilyName = new Lazy<string>( null );
					}
				}

				return primaryLanguage.value;
			}
		}

		public string PrimaryWin32FamilyName
		{
			get
			{
				if ( !primaryWin32FamilyName.isValueCreated )
				{
					Initialize( ref primaryWin32FamilyName, Win32FamilyNames );
				}

				return primaryWin32FamilyName.value;
			}
		}

		public string PrimaryWin32FaceName
		{
			get
			{
				if ( !primaryWin32FaceName.isValueCreated )
				{
					Initialize( ref primaryWin32FaceName, Win32FaceNames );
				}

				return primaryWin32FaceName.value;
			}
		}

		public string PrimaryFamilyName
		{
			get
			{
				if ( !primaryFamilyName.isValueCreated )
				{
					Initialize( ref primaryFamilyName, FamilyNames );
				}

				return primaryFamilyName.value;
			}
		}

		public string PrimaryFaceName
		{
			get
			{
				if ( !primaryFaceName.isValueCreated )
				{
					Initialize( ref primaryFaceName, FaceNames );
				}

				return primaryFaceName.value;
			}
		}

		/// <summary>
		/// With isWWSConformant set, the typographic lists are used, falling back to the Win32
		/// lists, and the differentiator is bypassed. Otherwise the WWS pair wins only when both
		/// WWS lists exist; a lone WWS list is discarded for the fallback pair, and the bypass then
		/// holds only when no primary language was found. isMalformed flags a missing family or
		/// face list in the chosen pair.
		/// </summary>
		public void ExtractFamilyAndFaceNames( bool isWWSConformant, out IEnumerable<KeyValuePair<CultureInfo, string>> fontFamily, out IEnumerable<KeyValuePair<CultureInfo, string>> faceName, out bool bypassFontDifferentiator, out bool isMalformed )
		{
			if ( isWWSConformant )
			{
				fontFamily = FamilyNames ?? Win32FamilyNames;
				faceName = FaceNames ?? Win32FaceNames;
				bypassFontDifferentiator = true;
			}
			else
			{
				fontFamily = WWSFamilyNames;
				faceName = WWSFaceNames;

				if ( fontFamily != null && faceName != null )
				{
					bypassFontDifferentiator = true;
				}
				else
				{
					fontFamily = FamilyNames ?? Win32FamilyNames;
					faceName = FaceNames ?? Win32FaceNames;
					bypassFontDifferentiator = PrimaryLanguage == null;
				}
			}

			isMalformed = fontFamily == null || faceName == null;
		}

		/// <summary>
		/// A null result from GetStrings sets every cache slot, including the one passed by ref, to
		/// a created null, so no later getter queries the font again.
		/// </summary>
		private void Initialize( ref Lazy<IEnumerable<KeyValuePair<CultureInfo, string>>> field, FontStringId stringId )
		{
			var fontStrings = font.GetStrings( stringId );
			if ( fontStrings == null )
			{
				SetNull();
				return;
			}

			var isNonEmptyStringPresent = false;
			var isEmptyStringPresent = false;

			// The scan stops once both an empty and a non-empty value have been seen, because
			// further entries cannot change the result.
			using ( var enumerator = fontStrings.GetEnumerator() )
			{
				while ( enumerator.MoveNext() && !( isNonEmptyStringPresent && isEmptyStringPresent ) )
				{
					if ( string.IsNullOrEmpty( enumerator.Current.Value ) )
					{
						isEmptyStringPresent = true;
					}
					else
					{
						isNonEmptyStringPresent = true;
					}
				}
			}

			IEnumerable<KeyValuePair<CultureInfo, string>> value;
			// An empty collection and one holding only empty strings both become null here, so
			// callers never receive a list with no usable name.
			if ( !isNonEmptyStringPresent )
			{
				value = null;
			}
			else if ( !isEmptyStringPresent )
			{
				value = fontStrings;
			}
			else
			{
				// The Where filter is deferred, so it re-reads fontStrings on every enumeration
				// instead of storing a filtered copy.
				value = fontStrings.Where( str => !string.IsNullOrEmpty( str.Value ) );
			}

			field = new Lazy<IEnumerable<KeyValuePair<CultureInfo, string>>>( value );
		}

		/// <summary>
		/// Picks the first entry whose culture has the same LCID as PrimaryLanguage, skipping
		/// entries with a null culture; the result is null when the list is null, there is no
		/// primary language, or no entry matches.
		/// </summary>
		private void Initialize( ref Lazy<string> field, IEnumerable<KeyValuePair<CultureInfo, string>> strings )
		{
			string value = null;

			if ( strings != null )
			{
				CultureInfo language;
				// Reading PrimaryLanguage can itself assign primaryWin32FamilyName; the assignment
				// at the end of this method still overwrites the slot passed by ref.
				if ( ( language = PrimaryLanguage ) != null )
				{
					var primaryLanguageLCID = language.LCID;

					foreach ( var entry in strings )
					{
						if ( entry.Key != null && entry.Key.LCID == primaryLanguageLCID )
						{
							value = entry.Value;
							break;
						}
					}
				}
			}

			field = new Lazy<string>( value );
		}

		// All colletions are set to null, as opposed to empty, so the caller may get GlyphFont.FamilyName / GlyphFont.FaceName values.
		private void SetNull()
		{
			win32FamilyNames = new Lazy<IEnumerable<KeyValuePair<CultureInfo, string>>>( null );
			win32FaceNames = new Lazy<IEnumerable<KeyValuePair<CultureInfo, string>>>( null );
			familyNames = new Lazy<IEnumerable<KeyValuePair<CultureInfo, string>>>( null );
			faceNames = new Lazy<IEnumerable<KeyValuePair<CultureInfo, string>>>( null );
			wwsFamilyNames = new Lazy<IEnumerable<KeyValuePair<CultureInfo, string>>>( null );
			wwsFaceNames = new Lazy<IEnumerable<KeyValuePair<CultureInfo, string>>>( null );
			primaryLanguage = new Lazy<CultureInfo>( null );
			primaryWin32FamilyName = new Lazy<string>( null );
			primaryWin32FaceName = new Lazy<string>( null );
			primaryFamilyName = new Lazy<string>( null );
			primaryFaceName = new Lazy<string>( null );
		}

		private readonly struct Lazy<T>
		{
			internal readonly bool isValueCreated;
			internal readonly T value;

			internal Lazy( T value )
			{
				isValueCreated = true;
				this.value = value;
			}
		}
	}
}
