/*
 * Node deriving from jcq that adds one key, rsg, and carries it through copying, hashing and
 * equality. The private constructor sets the key and the copy constructor takes it from the
 * original. Two instances are equal only when the base comparison and the default comparer on rsg
 * both agree.
 */
using System.Collections.Generic;

internal sealed partial class ClipKeyBlock : jcq
{
    private ClipKeyBlock(itx owner, uint id, apy key)
      : base(owner, id)
    {
      this.rsg = key;
    }

    protected ClipKeyBlock(ClipKeyBlock original)
      : base((jcq) original)
    {
      this.rsg = original.rsg;
    }

    public override string ToString()
    {
      System.Text.StringBuilder builder = new System.Text.StringBuilder(StringResources.bkga(-985140460));
      builder.Append(StringResources.bkga(-985139775));
      if (this.__n9f1c764d253d84fa8de8907d(builder))
        builder.Append(' ');
      builder.Append('}');
      return builder.ToString();
    }

    public static bool operator !=(ClipKeyBlock left, ClipKeyBlock right) => !(left == right);

    public static bool operator ==(ClipKeyBlock left, ClipKeyBlock right)
    {
      if ((object) left == (object) right)
        return true;
      return (object) left != null && left.Equals(right);
    }

    /// <summary>
    /// Base hash times a fixed constant, plus the key's hash from the default comparer.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode() * -1521134295 + EqualityComparer<apy>.Default.GetHashCode(this.rsg);

    public override bool Equals(object other) => this.Equals(other as ClipKeyBlock);

    /// <summary>
    /// Goes through Equals(object), so any jcq that is not a ClipKeyBlock arrives in the typed
    /// overload as null.
    /// </summary>
    public sealed override bool Equals(jcq other) => ((object) this).Equals((object) other);

    public bool Equals(ClipKeyBlock other) => (object) this == (object) other || base.Equals((jcq) other) && EqualityComparer<apy>.Default.Equals(this.rsg, other.rsg);
}
