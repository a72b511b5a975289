/*
 * Keeps the process-wide PDF font families and faces, built on top of CanonicalFonts. The system
 * and standard family lists, the null family and face, and the default fallback family are
 * computed in static initializers and rebuilt by Reset. The fields are volatile, so readers see
 * the new references once they are replaced. The public GetFontFamilies and GetFontFaces overloads
 * turn a file-system location, or an assembly and location pair, into a base URI, then enumerate
 * families through the private overload, which wraps each canonical family in a PdfFontFamily.
 * Single faces can also be looked up from raw font data, a standard font name or a PostScript
 * name.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using System.Reflection;
using GemBox.Pdf.Content;
using GemBox.Drawing;
using GemBox.Drawing.Text;
using GemBox.Drawing.Text.Fonts.IO;

namespace GemBox.Pdf.Content
{
	internal static class PdfFonts
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static volatile ReadOnlyCollection<PdfFontFamily> systemFontFamilies = GetFontFamilies(null, null, true);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static volatile ReadOnlyCollection<PdfFontFamily> standardFontFamilies = GetStandardFontFamilies();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static volatile PdfFontFamily nullFontFamily = PdfFontFamily.FromCanonical(CanonicalFonts.NullFontFamily);

		/// <summary>
		/// This relies on nullFontFamily being initialized on the line above; moving this line
		/// earlier would pass null as the family.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static volatile PdfFontFace nullFontFace = new PdfFontFace(nullFontFamily, PdfFontStyle.Normal, PdfFontWeight.Normal, PdfFontStretch.Normal);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static volatile PdfFontFamily defaultFallbackFontFamily = PdfFontFamily.FromCanonical(CanonicalFonts.DefaultFallbackFontFamily);

		#endregion

		#region Properties

		/// <summary>
		/// The value is a ReadOnlyCollection, so Add or Remove through ICollection throws
		/// NotSupportedException.
		/// </summary>
		[return: NotNull]
		public static ICollection<PdfFontFamily> SystemFontFamilies
			=> systemFontFamilies;

		[return: NotNull]
		public static ICollection<PdfFontFamily> StandardFontFamilies
			=> standardFontFamilies;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static PdfFontFamily NullFontFamily
			=> nullFontFamily;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static PdfFontFace NullFontFace
			=> nullFontFace;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static PdfFontFamily DefaultFallbackFontFamily
			=> defaultFallbackFontFamily;

		#endregion

		#region

		// CMP6 - CS1105 - fake error - extension methods cannot be combined in an expression tree
#pragma warning disable 1105
		[return: NotNull]
		public static ICollection<PdfFontFace> SystemFontFaces => new FontsTypefaceCollection<PdfFontFamily, PdfFontFace>(systemFontFamilies, ff => ff.GetFontFaces());

		/// <summary>
		/// Each access builds a new flattening collection over the current field value, so after
		/// Reset a fresh access reflects the rebuilt lists.
		/// </summary>
		[return: NotNull]
		public static ICollection<PdfFontFace> StandardFontFaces => new FontsTypefaceCollection<PdfFontFamily, PdfFontFace>(standardFontFamilies, ff => ff.GetFontFaces());
#pragma warning restore 1105
		#endregion

		#region GetFontFamilies

		[return: NotNull]
		public static ICollection<PdfFontFamily> GetFontFamilies(string location)
			=> GetFontFamilies(GetUri(location));

		/// <summary>
		/// A null or empty location falls back to the current directory, and a relative one is
		/// resolved against it. The appended separator makes the URI a directory, so "./#Name"
		/// resolves inside it: "C:\Fonts" becomes "C:\Fonts\".
		/// </summary>
		internal static Uri GetUri(string location)
		{
			if (string.IsNullOrEmpty(location))
				location = Directory.GetCurrentDirectory();

			else if (!Path.IsPathRooted(location))
				location = Path.GetFullPath(location);

			return UriHelper.CreateFileUri(location + Path.DirectorySeparatorChar);
		}

		[return: NotNull]
		public static ICollection<PdfFontFamily> GetFontFamilies(string assemblyName, string location)
			=> GetFontFamilies(GetUri(assemblyName, location));

		/// <summary>
		/// The pack path is built from the optional parts. For example, assembly "Lib" with
		/// location "Fonts" gives "/Lib;Component/Fonts/", while both parts empty give "/".
		/// </summary>
		internal static Uri GetUri(string assemblyName, string location)
		{
			// The builder comes from StringBuilderCache and goes back to it through
			// ReleaseAndToString; 16 is only its starting capacity.
			var sb = StringBuilderCache.Acquire(16).Append('/');

			if (!string.IsNullOrEmpty(assemblyName))
				sb.Append(assemblyName).Append(";Component/");

			if (!string.IsNullOrEmpty(location))
				sb.Append(location).Append('/');

			return FontUriHelper.CreatePackApplicationUri(StringBuilderCache.ReleaseAndToString(sb));
		}
		#endregion

		#region GetFontFacesSystem

		[return: NotNull]
		internal static ICollection<PdfFontFamily> GetFontFamilies(Uri baseUri)
		{
			// Null is rejected here, whereas the system list passes a null URI with isSystem set
			// to true.
			if (baseUri == null)
				throw new ArgumentNullException(nameof(baseUri));

			return GetFontFamilies(baseUri, null);
		}

		

		[return: NotNull]
		internal static ICollection<PdfFontFamily> GetFontFamilies(Uri baseUri, string location)
			=> GetFontFamilies(baseUri, location, false);
		#endregion

		[return: NotNull]
		public static ICollection<PdfFontFace> GetFontFaces(string location)
			=> new FontsTypefaceCollection<PdfFontFamily, PdfFontFace>(GetFontFamilies(location), ff => ff.GetFontFaces());

		[return: NotNull]
		public static ICollection<PdfFontFace> GetFontFaces(string assemblyName, string location)
			=> new FontsTypefaceCollection<PdfFontFamily, PdfFontFace>(GetFontFamilies(assemblyName, location), ff => ff.GetFontFaces());

		[return: MaybeNull]
		internal static PdfFontFace CreateFontFace(byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException(nameof(data));

			var file = new PackFontUri(data);

			// Ignoring rest of obtained faces (if collection).
			var face = file.File[StyleSimulations.None];

			// This returns null when the data yields no face, or a face without a family.
			// Otherwise the face is wrapped together with its family.
			if (face is not { FontFamily: not null })
				return null;

			return new PdfFontFace(PdfFontFamily.FromCanonical(face.FontFamily), face.Axes, face);
		}

		[return: NotNull]
		internal static ICollection<PdfFontFace> GetFontFaces(Uri baseUri)
		{
			if (baseUri == null)
				throw new ArgumentNullException(nameof(baseUri));

			return new FontsTypefaceCollection<PdfFontFamily, PdfFontFace>(GetFontFamilies(baseUri, null), ff => ff.GetFontFaces());
		}

		[return: NotNull]
		internal static ICollection<PdfFontFace> GetFontFaces(Uri baseUri, string location)
			=> new FontsTypefaceCollection<PdfFontFamily, PdfFontFace>(GetFontFamilies(baseUri, location), ff => ff.GetFontFaces());

		#region Operations

		/// <summary>
		/// CanonicalFonts is reset first so that the lists rebuilt below read fresh canonical data.
		/// The null face is rebuilt after the null family because it is constructed from it.
		/// </summary>
		internal static void Reset()
		{
			CanonicalFonts.Reset();

			systemFontFamilies = GetFontFamilies(null, null, true);
			standardFontFamilies = GetStandardFontFamilies();

			nullFontFamily = PdfFontFamily.FromCanonical(CanonicalFonts.NullFontFamily);
			nullFontFace = new PdfFontFace(nullFontFamily, PdfFontStyle.Normal, PdfFontWeight.Normal, PdfFontStretch.Normal);
			defaultFallbackFontFamily = PdfFontFamily.FromCanonical(CanonicalFonts.DefaultFallbackFontFamily);
		}

		/// <summary>
		/// The factory receives each identifier and canonical family and wraps them in a
		/// PdfFontFamily.
		/// </summary>
		[return: NotNull]
		private static ReadOnlyCollection<PdfFontFamily> GetFontFamilies(Uri baseUri, string location, bool isSystem)
			=> Array.AsReadOnly(CanonicalFonts.GetFontFamilies(baseUri, location, isSystem, (id, canonical) => new PdfFontFamily(id, canonical)));

		[return: NotNull]
		private static ReadOnlyCollection<PdfFontFamily> GetStandardFontFamilies()
		{
			var canonicalFonts = CanonicalFonts.CanonicalSystemStandardDeviceFontFamilies;

			// Each standard family gets a friendly identifier with no base URI, so its Name is the
			// canonical family name unchanged.
			return standardFontFamilies = Array.AsReadOnly(Array.ConvertAll(canonicalFonts, canonicalFontFamily => new PdfFontFamily(FontFamilyIdentifier.CreateFriendly(null, canonicalFontFamily.Id.FamilyName, null), canonicalFontFamily)));
		}

		[return: MaybeNull]
		internal static PdfFontFace GetStandardFontFace(string standardFontName)
		{
			// This returns null when the name is not a standard device font.
			var canonical = CanonicalFonts.GetCanonicalSystemStandardDeviceFont(standardFontName);

			if (canonical == null)
				return null;

			return new PdfFontFace(PdfFontFamily.FromCanonical(canonical.FontFamily), canonical.Axes, canonical);
		}

		[return: MaybeNull]
		internal static PdfFontFace GetSystemFontFace(string postScriptName, StyleSimulations styleSimulations)
		{
			// This returns null when no system typeface matches the PostScript name with the
			// requested simulations.
			var canonical = CanonicalFonts.GetCanonicalSystemTypefaceByPostScriptName(postScriptName, styleSimulations);

			if (canonical == null)
				return null;

			return new PdfFontFace(PdfFontFamily.FromCanonical(canonical.FontFamily), canonical.Axes, canonical);
		}

		/// <summary>
		/// This only forwards the call; the assembly is held by PackApplicationFontFileContainer.
		/// </summary>
		[Obfuscation]
		internal static void SetApplicationAssembly(System.Reflection.Assembly value) => PackApplicationFontFileContainer.SetApplicationAssembly(value);
		#endregion
	}
}
