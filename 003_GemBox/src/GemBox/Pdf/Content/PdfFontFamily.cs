/*
 * Wraps a font family identifier together with a canonical font family, and exposes the family's
 * name, assembly name, location and faces. The constructors build the identifier in one of two
 * ways: from a bare name, or from a base URI produced by PdfFonts.GetUri with the name prefixed by
 * "./#". The canonical family and its null flag live in fields that the explicit IFontFamily
 * members hand out by reference or through get/set, so code working through the interface can fill
 * them in. GetFontFaces maps the canonical typefaces to PdfFontFace objects, and equality and
 * hashing go through EqualsCore and GetHashCodeCore.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using GemBox.Pdf.Content;
using GemBox.Drawing;
using GemBox.Drawing.Text;

namespace GemBox.Pdf.Content
{
	// Internal implementation of the IFontFamily.
	internal sealed class PdfFontFamily : IFontFamily, IEquatable<IFontFamily>, IEquatable<PdfFontFamily>
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private FontFamilyIdentifier id;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CanonicalFontFamily canonical;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool canonicalIsNull;

		#endregion

		#region Constructor

		public PdfFontFamily(string name)
		{
			// There is no base URI here, so Name returns the name exactly as given.
			this.id = FontFamilyIdentifier.Create(null, name);
		}

		public PdfFontFamily(string location, string name)
		{
			// The "./#" prefix makes the name relative to the directory URI, and Name strips it
			// again: "Arial" is stored as "./#Arial" and read back as "Arial".
			this.id = FontFamilyIdentifier.Create(PdfFonts.GetUri(location), "./#" + name);
		}

		public PdfFontFamily(string assemblyName, string location, string name)
		{
			this.id = FontFamilyIdentifier.Create(PdfFonts.GetUri(assemblyName, location), "./#" + name);
		}

		internal PdfFontFamily(FontFamilyIdentifier id, CanonicalFontFamily canonical)
		{
			this.id = id;
			// The canonical family is supplied directly, which is how FromCanonical and PdfFonts
			// build families without resolving them again.
			this.canonical = canonical;
		}

		internal static PdfFontFamily FromCanonical(CanonicalFontFamily canonical)
		{
			// A null canonical family gives a null result, not an empty wrapper.
			if (canonical == null)
				return null;

			return new PdfFontFamily(FontFamilyIdentifier.CreateFriendly(canonical.Id), canonical);
		}

		#endregion

		#region Properties

		public string Name
		{
			get
			{
				// Substring(3) removes the three characters of "./#" that the location-based
				// constructors add whenever they set a base URI.
				if (this.id.BaseUri != null)
					return this.id.FamilyName.Substring(3);

				return this.id.FamilyName;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string AssemblyName
		{
			get
			{
				GetAssemblyNameAndLocation(this.id.BaseUri, out var assemblyName, out _);
				return assemblyName;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string Location
		{
			get
			{
				GetAssemblyNameAndLocation(this.id.BaseUri, out _, out var location);

				// The trailing slash comes from the URI built as a directory, so a relative path
				// of "Fonts/" is returned as "Fonts".
				if (location != null && location.EndsWith("/", StringComparison.Ordinal))
					location = location.Substring(0, location.Length - 1);

				return location;
			}
		}

		/// <summary>
		/// Both outputs are null unless the URI is non-null and FontUriHelper reports it as
		/// enumerable. For the application assembly, only the relative path is returned. Otherwise
		/// the assembly identifier is parsed from the part component, and that parse also yields
		/// the location.
		/// </summary>
		private static void GetAssemblyNameAndLocation(Uri uri, out string assemblyName, out string location)
		{
			if (uri != null && FontUriHelper.IsEnumerable(uri, out var isApplicationAssembly, out var relativePath))
			{
				if (isApplicationAssembly)
				{
					assemblyName = null;
					location = relativePath;
				}
				else
				{
					var assemblyIdentifier = GemBox.Drawing.Text.Fonts.IO.AssemblyIdentifier.FromPartComponent(relativePath, out location);
					assemblyName = assemblyIdentifier.Name;
				}
			}
			else
			{
				assemblyName = null;
				location = null;
			}
		}

		#endregion 

		#region Methods

		/// <summary>
		/// Each call creates a new collection over the canonical typefaces, and the factory pairs
		/// every typeface with this family and that typeface's axes.
		/// </summary>
		[return: NotNull]
		internal ICollection<PdfFontFace> GetFontFaces()
			=> new TypefaceCollection<PdfFontFamily, PdfFontFace>(this.GetCanonical().Typefaces, this, (fontFamily, canonicalTypeface) => new PdfFontFace(fontFamily, canonicalTypeface.Axes, canonicalTypeface));

		#endregion

		#region Interface implementations

		// System.IEquatable
		public bool Equals(PdfFontFamily other)
			=> this.EqualsCore(other);

		public override bool Equals(object obj)
			=> (obj is PdfFontFamily other) && this.EqualsCore(other);

		public override int GetHashCode()
			=> this.GetHashCodeCore();

		public override string ToString()
			=> this.Name;

		bool IEquatable<IFontFamily>.Equals(IFontFamily other)
			=> this.EqualsCore(other);

		/// <summary>
		/// The identifier is returned by reference so that interface callers can update it in
		/// place.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		ref FontFamilyIdentifier IFontFamily._id
			=> ref this.id;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		CanonicalFontFamily IFontFamily._canonical
		{
			get => this.canonical;
			set => this.canonical = value;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IFontFamily._canonicalIsNull
		{
			get => this.canonicalIsNull;
			set => this.canonicalIsNull = value;
		}

		/// <summary>
		/// Always false, which separates this wrapper from canonical families.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IFontFamily.IsCanonical => false;

		#endregion
	}
}
