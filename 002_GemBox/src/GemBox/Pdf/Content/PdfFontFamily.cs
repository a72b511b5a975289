/*
 * Identifies a font family by a FamilyKey made of an optional location URI and a name. It caches
 * the FamilyRecord that FontFamilyOps resolves through the IFontFamilyHolder members. The location
 * constructors store a resolved prefix ahead of the caller's name, and Name strips three
 * characters whenever a location is set. The file name and directory are read back from a pack URI
 * location. Equality, hashing and record resolution are all left to FontFamilyOps.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Pdf.Content
{
    public sealed class PdfFontFamily : IFontFamilyHolder, IEquatable<IFontFamilyHolder>, IEquatable<PdfFontFamily>
    {
        private FamilyKey key;
        private FamilyRecord record;
        /// <summary>
        /// When set, ActiveRecord returns null even though the record is still resolved; GetFaces
        /// ignores this flag.
        /// </summary>
        private bool suppressed;

        public PdfFontFamily(string name)
        {
            // No location: the name is kept exactly as given and Name returns it unchanged.
            key = FamilyKey.Create(null, name);
        }

        public PdfFontFamily(string location, string name)
        {
            key = FamilyKey.Create(PdfFonts.ToDirectoryUri(location), StringTable.ResolveString(1898210842) + name);
        }

        public PdfFontFamily(string assemblyName, string location, string name)
        {
            key = FamilyKey.Create(PdfFonts.ToAssemblyLocationUri(assemblyName, location), StringTable.ResolveString(1898210842) + name);
        }

        /// <summary>
        /// Used with a record that is already known, so no later lookup is needed to supply one.
        /// </summary>
        internal PdfFontFamily(FamilyKey a, FamilyRecord b)
        {
            key = a;
            record = b;
        }

        internal static PdfFontFamily FromRecord(FamilyRecord? a)
        {
            // A missing record gives a null family instead of a family with no record.
            if (a == null)
                return null!;

            return new PdfFontFamily(FamilyKey.From(a.GetSource()), a);
        }

        internal FamilyRecord ActiveRecord
        {
            get
            {
                FamilyRecord a = FontFamilyOps.ResolveRecord(this);

                if (!suppressed)
                    return a;

                return null!;
            }
        }

        public string Name
        {
            get
            {
                // With a location, the stored name begins with the prefix added by the location
                // constructors, and the first three characters are dropped.
                if (key.GetLocation() == null)
                    return key.GetName();

                return key.GetName().Substring(3);
            }
        }

        internal string GetFileName()
        {
            SplitLocation(key.GetLocation(), out string? a, out string? b);

            return a!;
        }

        /// <summary>
        /// Removes one trailing '/'. When no directory is found, b is null and null is returned.
        /// </summary>
        internal string GetDirectory()
        {
            SplitLocation(key.GetLocation(), out string? a, out string? b);

            if (b != null && b.EndsWith('/'))
                b = b.Substring(0, b.Length - 1);

            return b!;
        }

        /// <summary>
        /// Splits a pack URI with parts into a file name (b) and a directory (c); when the flag is
        /// set the whole part is a directory and there is no file name, and any other URI or null
        /// gives both as null.
        /// </summary>
        private static void SplitLocation(Uri? a, out string? b, out string? c)
        {
            bool d;
            string? e;

            if (a != null && UriHelper.IsPackUriWithParts(a, out d, out e))
            {
                if (d)
                {
                    b = null;
                    c = e;
                }
                else
                {
                    b = PathParser.Parse(e, out c).GetName();
                }
            }
            else
            {
                b = null;
                c = null;
            }
        }

        internal ICollection<PdfFontFace> GetFaces()
        {
            // Each font program in the resolved record becomes a face of this family, using the
            // program's own traits and keeping the program so it need not be resolved again.
            return new FamilyFaceCollection<PdfFontFamily, PdfFontFace>(FontFamilyOps.ResolveRecord(this).GetFaces(), this,
                (PdfFontFamily a, FontProgram b) => new PdfFontFace(a, b.GetTraits(), b));
        }

        public bool Equals(PdfFontFamily other)
        {
            return FontFamilyOps.AreEqual(this, other);
        }

        public override bool Equals(object obj)
        {
            PdfFontFamily? a = obj as PdfFontFamily;

            return (a != null && FontFamilyOps.AreEqual(this, a));
        }

        public override int GetHashCode()
        {
            return FontFamilyOps.GetHash(this);
        }

        public override string ToString()
        {
            return Name;
        }

        bool IEquatable<IFontFamilyHolder>.Equals(IFontFamilyHolder? other)
        {
            return FontFamilyOps.AreEqual(this, other);
        }

        /// <summary>
        /// Returned by reference so FontFamilyOps can read or change the key in place.
        /// </summary>
        ref FamilyKey IFontFamilyHolder.GetKey()
        {
            return ref key;
        }

        FamilyRecord IFontFamilyHolder.GetRecord()
        {
            return record;
        }

        void IFontFamilyHolder.SetRecord(FamilyRecord? a)
        {
            record = a!;
        }

        bool IFontFamilyHolder.GetSuppressed()
        {
            return suppressed;
        }

        void IFontFamilyHolder.SetSuppressed(bool a)
        {
            suppressed = a;
        }

        bool IFontFamilyHolder.IsVirtual()
        {
            return false;
        }
    }
}
