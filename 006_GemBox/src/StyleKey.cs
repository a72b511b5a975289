internal sealed partial class StyleKey : cww<StyleKey>
{
    public StyleKey()
    {
    }

    /// <summary>
    /// Beyond qzq, qyb and qyd must be the same references. qyf and qyg must each be the same
    /// reference or Equals-equal with a non-null left side. amjr() must return the same object.
    /// </summary>
    public override bool Equals(StyleKey other)
    {
      if (this.qzq(other) && (object) this.qyb == (object) other.qyb && (object) this.qyd == (object) other.qyd && ((object) this.qyf == (object) other.qyf || this.qyf != null && this.qyf.Equals(other.qyf)) && ((object) this.qyg == (object) other.qyg || this.qyg != null && this.qyg.Equals(other.qyg)))
        return (object) this.amjr() == (object) other.amjr();
      return false;
    }

    public override int GetHashCode()
    {
      // Hashes sixteen fields through gmj. blzq takes fields hashed directly, and blzr takes those
      // hashed through ?., where a null field contributes null. amjr() is compared in Equals but
      // not hashed.
      gmj h;
      h = new gmj();
      h.blzq(this.qxr.GetHashCode());
      h.blzq(this.qxu.GetHashCode());
      h.blzq(this.qxs.GetHashCode());
      h.blzq(this.qxx.GetHashCode());
      h.blzr(this.qya?.GetHashCode());
      h.blzr(this.qxy?.GetHashCode());
      h.blzq(this.qxt.GetHashCode());
      h.blzr(this.qyb?.GetHashCode());
      h.blzq(this.qxv.GetHashCode());
      h.blzq(this.qyc.GetHashCode());
      h.blzr(this.qxz?.GetHashCode());
      h.blzq(this.qxw.GetHashCode());
      h.blzr(this.qyd?.GetHashCode());
      h.blzq(this.qye.GetHashCode());
      h.blzr(this.qyf?.GetHashCode());
      h.blzr(this.qyg?.GetHashCode());
      return (int) h;
    }
}
