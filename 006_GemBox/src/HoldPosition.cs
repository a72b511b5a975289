/// <summary>
/// On each update step where the owner is enabled and rwa().zwc() is exactly zero, passes akai a
/// vector whose third component is zero if atStart, else offset.aeym(), then finishes.
/// </summary>
sealed internal class HoldPosition : ActionBase<PageContext>
{
  public HoldPosition( PageContext context) : base(context){}
  
  override protected void UpdateStep(Timeline timeline, Snapshot snapshot, Tracker tracker, Vector offset, bool atStart)
  {
    if (GetOwner().IsEnabled())
    {
      if (GetOwner().rwa().zwc() == 0.0)
      {
        this.akai(new Vector(0.0, 0.0, atStart ? 0.0 : offset.aeym(), akba().aeyn()));
        Finish();
      }
    }
  }
  
  override protected void Finish(Sequence sequence, Timeline timeline, Snapshot snapshot)
  {
    afoe(sequence, true, true);
  }
}
