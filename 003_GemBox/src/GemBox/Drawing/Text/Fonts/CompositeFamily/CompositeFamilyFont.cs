/*
 * Holds the parsed contents of a composite font family: baseline, line spacing, localized family
 * names, typefaces and family maps, along with the file it came from. All values are set once by
 * the internal constructor and only read afterwards. Saving writes the font back out through
 * CompositeFamilyFontSerializer, which reads these same properties.
 */
#nullable enable

using System.Collections.Generic;
using System.IO;
using GemBox.Drawing.Text.Fonts.CompositeFamily.IO;
using GemBox.Drawing.Text.Fonts.IO;

namespace GemBox.Drawing.Text.Fonts.CompositeFamily
{
    sealed class CompositeFamilyFont : Font
    {
        public double Baseline { get; }

        public double LineSpacing { get; }

        public LanguageSpecificStringDictionary FamilyNames { get; }

        public IList<CanonicalTypeface> FamilyTypefaces { get; }

        public IList<FontFamilyMap> FamilyMaps { get; }

        /// <summary>
        /// Backs the base Font's file access. It holds the FontFile given to the constructor and
        /// never changes after that.
        /// </summary>
        protected override FontFile FileCore { get; }

        /// <summary>
        /// Stores each argument as passed, without validation, so null names, lists or file are
        /// kept as they are.
        /// </summary>
        internal CompositeFamilyFont(
            double baseline,
            double lineSpacing,
            LanguageSpecificStringDictionary familyNames,
            IList<CanonicalTypeface> familyTypefaces,
            IList<FontFamilyMap> familyMaps,
            FontFile file)
        {
            this.Baseline = baseline;
            this.LineSpacing = lineSpacing;
            this.FamilyNames = familyNames;
            this.FamilyTypefaces = familyTypefaces;
            this.FamilyMaps = familyMaps;
            this.FileCore = file;
        }

        public override FontFormat Format => FontFormat.CompositeFamily;

        public override void Save(Stream fileStream)
        {
            // Writes to the caller's stream. Closing or disposing that stream is left to the
            // caller.
            CompositeFamilyFontSerializer.Serialize(fileStream, this);
        }
    }
}
