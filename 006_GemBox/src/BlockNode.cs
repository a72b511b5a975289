/// <summary>
/// Node deriving from jcq with no fields of its own, so its text form and equality come entirely
/// from the base. ToString wraps the base member text in braces. Equality is reference identity or
/// the base Equals.
/// </summary>
internal sealed class BlockNode : jcq
{
    private BlockNode(itx owner, uint id)
      : base(owner, id)
    {
    }

    protected BlockNode(BlockNode original)
      : base((jcq) original)
    {
    }

    public override string ToString()
    {
      System.Text.StringBuilder builder = new System.Text.StringBuilder(StringResources.bkga(-985152837));
      builder.Append(StringResources.bkga(-985139775));
      // A space goes before the closing brace only when the base member writer returns true.
      if (this.__n9f1c764d253d84fa8de8907d(builder))
        builder.Append(' ');
      builder.Append('}');
      return builder.ToString();
    }

    public static bool operator !=(BlockNode left, BlockNode right) => !(left == right);

    public static bool operator ==(BlockNode left, BlockNode right)
    {
      // The same reference is equal, including two nulls; a null left with a non-null right is
      // unequal.
      if ((object) left == (object) right)
        return true;
      return (object) left != null && left.Equals(right);
    }

    public override int GetHashCode() => base.GetHashCode();

    public override bool Equals(object other) => this.Equals(other as BlockNode);

    /// <summary>
    /// Routes through the object overload, so a jcq that is not a BlockNode reaches the typed
    /// Equals as null.
    /// </summary>
    public sealed override bool Equals(jcq other) => ((object) this).Equals((object) other);

    public bool Equals(BlockNode other) => (object) this == (object) other || base.Equals((jcq) other);
}
