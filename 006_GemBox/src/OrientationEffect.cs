internal sealed partial class OrientationEffect<TPixel> : hrs<TPixel> where TPixel : unmanaged, IItemKey<TPixel>
{
    public OrientationEffect(fex configuration, sr<TPixel> source, bur bounds)
      : base(configuration, source, bounds)
    {
    }

    protected override void ApplyOrientation()
    {
      // taq maps cycs to a case number. Cases 2 to 8 each apply one or two transforms through
      // ccm.agju, and any other value applies none.
      switch (OrientationEffect<TPixel>.taq(this.cycs))
      {
        case 2:
          this.ccm.agju(new dfc(ewo.Horizontal), this.cyct, this.cycs, this.btxl());
          break;
        case 3:
          this.ccm.agju(new dfr(180f, this.btxl().aeez()), this.cyct, this.cycs, this.btxl());
          break;
        case 4:
          this.ccm.agju(new dfc(ewo.Vertical), this.cyct, this.cycs, this.btxl());
          break;
        // Cases 5 and 7 apply two steps in the order written: case 5 applies the 90 dfr and then a
        // horizontal dfc, and case 7 applies a vertical dfc and then the 270 dfr.
        case 5:
          aft center = this.btxl().aeez();
          this.ccm.agju(new dfr(90f, center), this.cyct, this.cycs, this.btxl());
          this.ccm.agju(new dfc(ewo.Horizontal), this.cyct, this.cycs, this.btxl());
          break;
        case 6:
          this.ccm.agju(new dfr(90f, this.btxl().aeez()), this.cyct, this.cycs, this.btxl());
          break;
        case 7:
          this.ccm.agju(new dfc(ewo.Vertical), this.cyct, this.cycs, this.btxl());
          this.ccm.agju(new dfr(270f, this.btxl().aeez()), this.cyct, this.cycs, this.btxl());
          break;
        case 8:
          this.ccm.agju(new dfr(270f, this.btxl().aeez()), this.cyct, this.cycs, this.btxl());
          break;
      }
      // Runs for every value, after any transforms from the switch.
      base.ApplyOrientation();
    }

    /// <summary>
    /// Empty override: nothing is done with target.
    /// </summary>
    protected override void ResetTarget(cqe<TPixel> target)
    {
    }
}
