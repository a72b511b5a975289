/*
 * Describes one font face as a family plus style, weight and stretch traits, with an optional
 * fallback family and a font program that is filled in later. The family and traits are readonly.
 * The program and its suppressed flag can still change, through the explicit IFontFaceHolder
 * members that FontFaceOps uses. FontFaceOps.ResolveFont runs on every access to ActiveProgram,
 * EmbeddingRights, DeviceFontName, DeviceFontCharacters and HasCharacter. Equality and hashing are
 * also left to FontFaceOps. The With* methods return this when nothing changes; otherwise they
 * return a new face with no program and no fallback family.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Pdf.Content
{
    public sealed class PdfFontFace : IFontFaceHolder, IEquatable<IFontFaceHolder>, IEquatable<PdfFontFace>
    {
        /// <summary>
        /// Style, weight and stretch together; the name-only constructor leaves them at
        /// FontFaceTraits.Empty.
        /// </summary>
        internal readonly FontFaceTraits traits;
        /// <summary>
        /// Only the five-argument constructor sets this; every other constructor leaves it null,
        /// and GetFallbackFamily then returns null.
        /// </summary>
        private readonly PdfFontFamily fallbackFamily;
        /// <summary>
        /// Only the three-argument constructor presets this; otherwise it starts null and changes
        /// only through IFontFaceHolder.SetProgram.
        /// </summary>
        private FontProgram program;
        /// <summary>
        /// When true, ActiveProgram returns null even though the font was still resolved.
        /// </summary>
        private bool programSuppressed;
        private readonly PdfFontFamily family;

        /// <summary>
        /// The name becomes a new PdfFontFamily and the traits are Empty, so this face has no
        /// fallback family.
        /// </summary>
        public PdfFontFace(string name)
        {
            ArgumentChecks.ThrowIfNull(name, StringTable.ResolveString(1898439842));

            family = new PdfFontFamily(name);
            traits = FontFaceTraits.Empty;
        }

        /// <summary>
        /// Public callers always get the shared standard family from PdfFonts as the fallback.
        /// </summary>
        public PdfFontFace(PdfFontFamily family, PdfFontStyle style, PdfFontWeight weight, PdfFontStretch stretch)
            : this(family, style, weight, stretch, PdfFonts.GetStandardFamily())
        {
        }

        internal PdfFontFace(PdfFontFamily a, PdfFontStyle b, PdfFontWeight c, PdfFontStretch d, PdfFontFamily e)
        {
            // The family is checked here, but the fallback family e may be null.
            family = a ?? throw new ArgumentNullException(StringTable.ResolveString(1898138266));

            traits = new FontFaceTraits(new FontStyleValue((int)b), new FontWeightValue((int)c), new FontStretchValue((int)d));

            fallbackFamily = e;
        }

        /// <summary>
        /// Used where the font program is already known, such as the faces of a family and the
        /// PdfFonts lookups, so no later resolution is needed to supply it.
        /// </summary>
        internal PdfFontFace(PdfFontFamily a, FontFaceTraits b, FontProgram c)
        {
            family = a;
            traits = b;
            program = c;
        }

        /// <summary>
        /// Used only by the With* methods; the copy carries neither the program nor the fallback
        /// family of the original.
        /// </summary>
        private PdfFontFace(PdfFontFamily a, FontFaceTraits b)
        {
            family = a;
            traits = b;
        }

        public PdfFontFamily Family
        {
            get { return family; }
        }

        internal FontProgram ActiveProgram
        {
            get
            {
                // ResolveFont runs before the suppression check, so a suppressed face still pays
                // for resolution and then discards the result.
                FontProgram a = FontFaceOps.ResolveFont(this);

                if (!programSuppressed)
                    return a;

                return null;
            }
        }

        public PdfFontStyle Style
        {
            get { return (PdfFontStyle)traits.GetStyle().Value; }
        }

        public PdfFontWeight Weight
        {
            get { return (PdfFontWeight)traits.GetWeight().GetValue(); }
        }

        public PdfFontStretch Stretch
        {
            get { return (PdfFontStretch)traits.GetStretch().GetValue(); }
        }

        public PdfFontEmbeddingRights EmbeddingRights
        {
            get { return (PdfFontEmbeddingRights)FontFaceOps.ResolveFont(this).GetEmbeddingRights(); }
        }

        internal string DeviceFontName
        {
            get { return FontFaceOps.ResolveFont(this).GetDeviceFontName(); }
        }

        internal ICollection<int> DeviceFontCharacters
        {
            get { return FontFaceOps.ResolveFont(this).GetDeviceFontCharacters().Keys; }
        }

        internal PdfFontFace WithFamily(PdfFontFamily a)
        {
            // Returning the same instance keeps the cached program; a new face drops the program
            // and fallback and must resolve again.
            if (Family.Equals(a))
                return this;

            return new PdfFontFace(a, traits);
        }

        internal PdfFontFace WithStyle(PdfFontStyle a)
        {
            if (a == Style)
                return this;

            // Only the style is replaced; the weight and stretch value objects are reused from the
            // current traits.
            return new PdfFontFace(Family, new FontFaceTraits(new FontStyleValue((int)a), traits.GetWeight(), traits.GetStretch()));
        }

        internal PdfFontFace WithWeight(PdfFontWeight a)
        {
            if (a == Weight)
                return this;

            return new PdfFontFace(Family, new FontFaceTraits(traits.GetStyle(), new FontWeightValue((int)a), traits.GetStretch()));
        }

        internal PdfFontFace WithStretch(PdfFontStretch a)
        {
            if (a == Stretch)
                return this;

            return new PdfFontFace(Family, new FontFaceTraits(traits.GetStyle(), traits.GetWeight(), new FontStretchValue((int)a)));
        }

        public bool Equals(PdfFontFace other)
        {
            return FontFaceOps.SameFaceAs(this, other);
        }

        public override bool Equals(object obj)
        {
            // Null and objects of other types compare unequal without calling FontFaceOps.
            PdfFontFace? a = obj as PdfFontFace;

            return (a != null && FontFaceOps.SameFaceAs(this, a));
        }

        public override int GetHashCode()
        {
            return FontFaceOps.GetFaceHash(this);
        }

        public override string ToString()
        {
            // The family name is wrapped in the same resolved string on both sides; a face whose
            // traits are all Normal produces only this.
            string a = StringTable.ResolveString(1898420869) + Family.ToString() + StringTable.ResolveString(1898420869);

            // Non-Normal traits are appended in the order stretch, weight, style, each after the
            // same resolved separator.
            if (Stretch != PdfFontStretch.Normal)
                a += StringTable.ResolveString(1898437289) + Stretch.ToString();

            if (Weight != PdfFontWeight.Normal)
                a += StringTable.ResolveString(1898437289) + Weight.ToString();

            if (Style != PdfFontStyle.Normal)
                a += StringTable.ResolveString(1898437289) + Style.ToString();

            return a;
        }

        internal bool HasCharacter(int a)
        {
            return FontFaceOps.ResolveFont(this).HasCharacter(a);
        }

        /// <summary>
        /// Lets a face compare against any IFontFaceHolder through the same FontFaceOps.SameFaceAs
        /// rule used by the typed Equals.
        /// </summary>
        bool IEquatable<IFontFaceHolder>.Equals(IFontFaceHolder other)
        {
            return FontFaceOps.SameFaceAs(this, other);
        }

        IFontFamilyHolder IFontFaceHolder.GetFamily()
        {
            return Family;
        }

        FontFaceTraits IFontFaceHolder.GetTraits()
        {
            return traits;
        }

        IFontFamilyHolder IFontFaceHolder.GetFallbackFamily()
        {
            return fallbackFamily;
        }

        FontProgram IFontFaceHolder.GetProgram()
        {
            return program;
        }

        /// <summary>
        /// FontFaceOps can clear the cached program by passing null.
        /// </summary>
        void IFontFaceHolder.SetProgram(FontProgram? a)
        {
            program = a;
        }

        bool IFontFaceHolder.GetProgramSuppressed()
        {
            return programSuppressed;
        }

        void IFontFaceHolder.SetProgramSuppressed(bool a)
        {
            programSuppressed = a;
        }

        bool IFontFaceHolder.IsVirtual()
        {
            return false;
        }
    }
}
