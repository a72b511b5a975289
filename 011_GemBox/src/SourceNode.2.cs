internal sealed partial class SourceNode : aqi {
public SourceNode(ayt scopeValue, eqc binderValue, cts layoutValue, un context = null) {
scope = scopeValue;
binder = binderValue;
layout = layoutValue;
// The three fields are set before the optional context, which defaults to null, is handed to acdg.
acdg(context);
}
public ayt GetScope() {
return scope;
}
public eqc GetBinder() {
return binder;
}
public cts GetLayout() {
return layout;
}
public bool IsActive() {
return activeFlag;
}
public void SetActive(bool value) {
activeFlag = value;
}
/// <summary>
/// Double dispatch: the visitor's fwy overload for this node type produces the result.
/// </summary>
public override aj.ar Accept(aj visitor) {
return visitor.fwy(this);
}
public override void Accept(aj visitor, cgu target) {
visitor.fwy(target, this);
}
/// <summary>
/// Always measures as zero, whatever the visitor.
/// </summary>
public override double Measure(aj visitor) {
return 0;
}
/// <summary>
/// Returns false for every argument.
/// </summary>
public override bool Accept(bpy other) {
return false;
}
}
