/*
 * EnhancedMetafileRecord subtype carrying three uint fields, sne, snf and sng, that take part in
 * copying, hashing and equality. The class is not sealed and its typed Equals is virtual, so a
 * derived type can extend the comparison. The sealed base-typed overload still routes every
 * comparison through Equals(object).
 */
using System.Collections.Generic;

internal partial class RgbaKey : EnhancedMetafileRecord
{
    protected RgbaKey(RgbaKey original)
      : base((EnhancedMetafileRecord) original)
    {
      this.sne = original.sne;
      this.snf = original.snf;
      this.sng = original.sng;
    }

    public override string ToString()
    {
      // Writes the type prefix and the separator, then whatever the base member writer appends. A
      // trailing space follows only when that writer returns true, then the closing brace.
      System.Text.StringBuilder builder = new System.Text.StringBuilder(StringResources.bkga(-985149450));
      builder.Append(StringResources.bkga(-985139775));
      if (this.__n9f1c764d253d84fa8de8907d(builder))
        builder.Append(' ');
      builder.Append('}');
      return builder.ToString();
    }

    public static bool operator !=(RgbaKey left, RgbaKey right) => !(left == right);

    public static bool operator ==(RgbaKey left, RgbaKey right)
    {
      if ((object) left == (object) right)
        return true;
      return (object) left != null && left.Equals(right);
    }

    /// <summary>
    /// Folds in the base hash, then sne, snf and sng in that order, multiplying the running value
    /// by a fixed constant before each addition.
    /// </summary>
    public override int GetHashCode() => ((base.GetHashCode() * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.sne)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.snf)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.sng);

    public override bool Equals(object other) => this.Equals(other as RgbaKey);

    public sealed override bool Equals(EnhancedMetafileRecord other) => ((object) this).Equals((object) other);

    public virtual bool Equals(RgbaKey other) => (object) this == (object) other || base.Equals((EnhancedMetafileRecord) other) && EqualityComparer<uint>.Default.Equals(this.sne, other.sne) && EqualityComparer<uint>.Default.Equals(this.snf, other.snf) && EqualityComparer<uint>.Default.Equals(this.sng, other.sng);
}
