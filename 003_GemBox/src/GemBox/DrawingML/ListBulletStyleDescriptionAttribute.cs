/*
 * Attribute placed on a field, at most once, to describe a list bullet by its character and font.
 * The five-string constructor parses the font strings into a TextFontData with no script. Equality
 * needs an equal character and an equal TextFontData.
 */
using System;
namespace GemBox.DrawingML;
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
internal sealed class ListBulletStyleDescriptionAttribute : Attribute, IEquatable<ListBulletStyleDescriptionAttribute>
{
    // Description attribute name is used to avoid conflict with ComponentModel.DescriptionAttribute.
    #region Construction
    public ListBulletStyleDescriptionAttribute(string character, string typeface,
        string panose, string pitchFamily, string charset)
        : this(character, new TextFontData(typeface, panose, pitchFamily, charset, null)) { }
    /// <summary>
    /// Font is a struct, so it is never null. Character may be null, and the hash treats a null
    /// character as 0.
    /// </summary>
    public ListBulletStyleDescriptionAttribute(string character, TextFontData font)
    {
        Character = character;
        Font = font;
    }
    #endregion
    #region Properties
    public string Character { get; }
    public TextFontData Font { get; }
    #endregion
    #region IEquatable
    public override bool Equals(object obj)
    {
        return Equals(obj as ListBulletStyleDescriptionAttribute);
    }
    public bool Equals(ListBulletStyleDescriptionAttribute other)
    {
        // Attribute defines no == operator, so the first test is a reference check that returns
        // true at once for the same instance.
        return this == other || other is not null && Character == other.Character && Font == other.Font;
    }
    public override int GetHashCode()
    {
        return HashCode.Combine(Character?.GetHashCode() ?? 0, Font.GetHashCode());
    }
    #endregion
}
