/*
 * Identifies a WPF glyph typeface by a MaskBuffer and a FontFamily2, and is itself a Uri built
 * from both. Equality requires the same mask instance and an equal family, while hashing is left
 * to the Uri. The WPF GlyphTypeface is stored by SetGlyphTypeface and read back by the other
 * members. GetTypeface derives a WPF Typeface from it once, using ReflectionCache to fill internal
 * WPF fields so that the Typeface and its FontFamily are bound to that glyph typeface.
 * GetOpenTypeTable chooses one of the family's two tables from the mask and family flags.
 */
using System;
using System.Diagnostics;
using System.Linq;

internal sealed class GlyphTypefaceKey : Uri, IEquatable<GlyphTypefaceKey> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly MaskBuffer mask;
    /// <summary>
    /// The base Uri comes from bkxs applied to mask.buxr and family.byue. The fields are assigned
    /// only after that base constructor has run.
    /// </summary>
    internal GlyphTypefaceKey(MaskBuffer mask, FontFamily2 family) : base(UriHelper2.bkxs(mask.buxr(), family.byue(), default)) {
        this.mask = mask;
        this.family = family;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontFamily2 family;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? featureFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private System.Windows.Media.Typeface typeface;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private System.Windows.Media.GlyphTypeface glyphTypeface;
    internal System.Windows.Media.GlyphTypeface GetGlyphTypeface() => glyphTypeface;
    private void StoreGlyphTypeface(System.Windows.Media.GlyphTypeface value) {
        glyphTypeface = value;
    }
    /// <summary>
    /// Reads one character from the static table bfq.yig. The index is not range-checked here.
    /// </summary>
    public static char GetCharAt(int index) {
        return bfq.yig[index];
    }
    /// <summary>
    /// Returns byui only when mask.buxs is false, family.byuf is true and byui's byuq includes the
    /// Kern flag. Every other case returns byuh.
    /// </summary>
    internal FontFamily2.jdt GetOpenTypeTable() {
        return !mask.buxs() &&
            family.byuf() && (family.byui().byuq() & DocumentPartKind.Kern) != 0
            ? family.byui() : family.byuh();
    }
    /// <summary>
    /// Built once from the glyph typeface current at the first call. A later SetGlyphTypeface does
    /// not refresh it, and calling this before any glyph typeface is set fails inside
    /// CreateTypeface.
    /// </summary>
    internal System.Windows.Media.Typeface GetTypeface() {
        return typeface ??= ReflectionCache.
            CreateTypeface(GetGlyphTypeface());
    }
    /// <summary>
    /// Passes the stored glyph typeface's StyleSimulations to the table chosen by GetOpenTypeTable.
    /// </summary>
    internal TextStyle GetSimulatedGlyphs() {
        return GetOpenTypeTable().byvc(GetGlyphTypeface().
            StyleSimulations);
    }
    internal void SetGlyphTypeface(System.Windows.Media.GlyphTypeface value) {
        StoreGlyphTypeface(value);
    }
    /// <summary>
    /// The hash comes from the Uri built in the constructor. Keys that Equals treats as equal must
    /// therefore produce the same URI for hashed lookups to find them.
    /// </summary>
    public override int GetHashCode() {
        return base.GetHashCode();
    }
    /// <summary>
    /// Any object other than a GlyphTypefaceKey falls back to Uri equality. Two keys are compared
    /// by mask reference and family equality, not by URI.
    /// </summary>
    public override bool Equals(object other) {
        return other is not GlyphTypefaceKey key ? base.Equals(other) :
            ReferenceEquals(mask, key.mask) &&
            family.Equals(key.family);
    }
    public bool Equals(GlyphTypefaceKey other) {
        // A null other gives false.
        return (Uri)other != default && ReferenceEquals(mask, other.mask) &&
            family.Equals(other.family);
    }
    /// <summary>
    /// Reflection handles into WPF internals, resolved once when the class is first used. If any
    /// member cannot be found, the static initializer throws and every later call fails.
    /// </summary>
    private static class ReflectionCache {
        private static readonly System.Reflection.MethodInfo getFamilyTypefaceMethod = typeof(
            System.Windows.Media.FontFamily)
            .Assembly.GetType("System.Windows.Media.FamilyTypefaceCollection")
            .GetMethod("GetFamilyTypefaceWithoutCompat",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        /// <summary>
        /// Picks the uint-indexed indexer on the collection type returned by
        /// GetFamilyTypefaceWithoutCompat. Single throws unless exactly one such property exists.
        /// </summary>
        private static readonly System.Reflection.PropertyInfo itemProperty = getFamilyTypefaceMethod
            .ReturnType.GetProperties(System.Reflection.BindingFlags.NonPublic | System
            .Reflection.BindingFlags.Instance).Single(property => property.Name == "Item" && property.GetIndexParameters()[0]
            .ParameterType == typeof(uint));
        private static readonly System.Reflection.ConstructorInfo typefaceConstructorCtor = typeof(System.Windows.Media
            .FontFamily).Assembly.GetType("System.Windows.Media.FamilyTypefaceConstructor")
            .GetConstructors(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags
            .Instance).Single()
            ;
        private static readonly System.Reflection.ConstructorInfo familyTypefaceCtor = typeof(System.Windows.Media
            .FontFamily)
            .Assembly.GetType("System.Windows.Media.FamilyTypeface").GetConstructors(System.Reflection
            .BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Single();
        private static readonly System.Reflection.FieldInfo familyTypefaceField = typeof(System.Windows.Media.Typeface)
            .GetField("_familyTypeface", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        private static readonly System.Reflection.FieldInfo typefaceConstructorField = typeof(System.Windows.Media
            .FontFamily).
        GetField("_typefaceConstructor", 
        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        /// <summary>
        /// Builds a FontFamily and Typeface matching the glyph typeface's URI, style, weight and
        /// stretch. It then takes item 0 of the internal family typeface collection for that URI,
        /// wraps it in a FamilyTypefaceConstructor and builds a FamilyTypeface around the glyph
        /// typeface. Finally it stores both objects in private fields so the Typeface and
        /// FontFamily use them.
        /// </summary>
        public static System.Windows.Media.Typeface CreateTypeface(System.Windows.Media.GlyphTypeface glyphTypeface) {
            // FirstOrDefault on an empty name dictionary yields a default pair whose Value is
            // null, so the family name becomes an empty string.
            System.Windows.Media.FontFamily fontFamily = new(glyphTypeface.FontUri, glyphTypeface.FamilyNames.FirstOrDefault().Value ?? string.Empty);
            System.Windows.Media.Typeface typeface = new(fontFamily, glyphTypeface.Style, glyphTypeface.Weight, glyphTypeface.Stretch);
            object familyTypefaces = getFamilyTypefaceMethod.Invoke(null, new object[] { glyphTypeface.FontUri });
            object typefaceConstructor = typefaceConstructorCtor.Invoke(new object[] { itemProperty.GetValue(familyTypefaces, new object[] { 0U }) });
            object familyTypeface = familyTypefaceCtor.Invoke(new object[] { typeface.Style, typeface.Weight, typeface.Stretch, typefaceConstructor, glyphTypeface, false });
            familyTypefaceField.SetValue(typeface, familyTypeface);
            typefaceConstructorField.SetValue(fontFamily, typefaceConstructor);
            return typeface;
        }
    }
}
