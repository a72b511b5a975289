/*
 * Adapts an exg owner to the shape-element base, which is seeded with the owner's GetNullResult
 * value. The public get/set pairs forward to inherited members.
 */
#nullable disable
internal sealed class SourceAdapter : ShapeElementBase
{
  private readonly exg owner;

  internal SourceAdapter(exg a)
    : base(a.GetNullResult())
  {
    this.owner = a;
  }

  public double GetDouble() => this.mpk();

  public void SetDouble(double value) => this.mpl(value);

  public BorderStyle GetBpe()
  {
    return this.mpm();
  }

  public void SetBpe(BorderStyle value) => this.mpn(value);

  public CellValue GetErb() => this.mpo();

  public void SetErb(CellValue value) => this.mpp(value);

  public System.Nullable<ColorSpecification2> GetJsValue() => this.mol();

  public void SetJsValue(System.Nullable<ColorSpecification2> value) => this.mom(value);

  private protected override void CommitPending()
  {
    // Nothing happens while the owner's awrz collection is empty. Otherwise mrm runs, the owner
    // receives its own awsa value through bnfj, and then mrn(false) runs, in that order.
    if (this.owner.awrz().Count <= 0)
      return;
    this.mrm();
    this.owner.bnfj((BoundingBox3) this.owner.awsa());
    this.mrn(false);
  }
}
