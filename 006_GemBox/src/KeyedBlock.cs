/*
 * Node deriving from jcq that holds a single dlr key in roc. The key is copied by the copy
 * constructor and folded into the hash. Two instances compare equal only when the base comparison
 * and the key comparison both succeed. ToString follows the same brace-wrapped layout as the other
 * jcq nodes.
 */
using System.Collections.Generic;

internal sealed partial class KeyedBlock : jcq
{
    private KeyedBlock(itx owner, uint id, dlr key)
      : base(owner, id)
    {
      this.roc = key;
    }

    protected KeyedBlock(KeyedBlock original)
      : base((jcq) original)
    {
      this.roc = original.roc;
    }

    public override string ToString()
    {
      System.Text.StringBuilder builder = new System.Text.StringBuilder(StringResources.bkga(-985153302));
      builder.Append(StringResources.bkga(-985139775));
      if (this.__n9f1c764d253d84fa8de8907d(builder))
        builder.Append(' ');
      builder.Append('}');
      return builder.ToString();
    }

    public static bool operator !=(KeyedBlock left, KeyedBlock right) => !(left == right);

    public static bool operator ==(KeyedBlock left, KeyedBlock right)
    {
      if ((object) left == (object) right)
        return true;
      return (object) left != null && left.Equals(right);
    }

    /// <summary>
    /// Multiplies the base hash by a fixed constant and adds the key's hash from the default
    /// comparer.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode() * -1521134295 + EqualityComparer<dlr>.Default.GetHashCode(this.roc);

    public override bool Equals(object other) => this.Equals(other as KeyedBlock);

    public sealed override bool Equals(jcq other) => ((object) this).Equals((object) other);

    /// <summary>
    /// The same reference returns true at once; otherwise base equality and key equality must both
    /// hold.
    /// </summary>
    public bool Equals(KeyedBlock other) => (object) this == (object) other || base.Equals((jcq) other) && EqualityComparer<dlr>.Default.Equals(this.roc, other.roc);
}
