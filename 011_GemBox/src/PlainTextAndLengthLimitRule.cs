/*
 * Defines a text element that keeps its string, hands itself to visitors, weighs zero and matches
 * every predicate, plus a rule whose validation passes only when a count taken from the report is
 * positive.
 */
#pragma warning disable 1591

internal sealed partial class PlainText : ElementBase {
    public PlainText(string a, FormatOptions b = null) {
        text = a;
        acko(b);
    }
    public string GetText() {
        return text;
    }
    public override ElementVisitor.VisitResult Accept(ElementVisitor a) {
        return a.fyi(this);
    }
    public override void Accept(ElementVisitor a, Expression b) {
        a.fyi(b, this);
    }
    public override double GetWeight(ElementVisitor a) {
        return 0d;
    }
    public override bool Matches(ElementPredicate a) {
        return true;
    }
}
internal sealed class LengthLimitRule : ChoiceNode {
    public LengthLimitRule() {
    }
    protected override string Validate(bool a, Report b, ValidationScope c, ref ValidationError d, ref string e, ref string f, ref int g) {
        // g is set before the test, so the caller gets the count on both outcomes; null means
        // valid, and zero or a negative count returns a resource message.
        g = b.yql;
        if(g > 0) {
            return null;
        }
        return ResourceStrings.pcv(1154691592);
    }
}
#pragma warning restore 1591
