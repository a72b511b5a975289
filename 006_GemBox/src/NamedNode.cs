internal sealed partial class NamedNode : ati
{
    /// <summary>
    /// Keeps name in rvf and hands the flag and the optional parent to rvn and bcww.
    /// </summary>
    public NamedNode(string name, bool flag, its parent = null)
    {
      this.rvf = name;
      this.rvn(flag);
      this.bcww(parent);
    }

    public override string ToString() => this.rvz();
}
