internal sealed class ActionSetFactory : bgl<ud, awj, gm> {
  public ActionSetFactory() { }
  public override avh CreateDefaultState() {
    avh state = new avh();
    state.mug((avf)(ppf().hdz() ? 1 : 2));
    return state;
  }
  public override void ConfigureState(acb source, gm context) {
    awj actionSet = new awj(ppf());
    actionSet.gvn().mug((avf)(ppf().hdz() ? 1 : 2));
    actionSet.gvn().mug((acb)new hc(source.dtz(), source.dtz(), (ie)0, (ie)0));
    ppi(actionSet);
  }
  public override void Reset() { }
}
