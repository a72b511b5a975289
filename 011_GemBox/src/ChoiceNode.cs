/// <summary>
/// Stores a text value limited to a fixed list, plus an unchecked title, and hands visitor,
/// evaluator and validator calls to the methods written for this node type. SetValue checks each
/// new value against the list filled once by the static constructor; a rejected value throws and
/// leaves the stored value unchanged.
/// </summary>
internal abstract class ChoiceNode : ElementBase {
    private static readonly string[] allowedValues;
    private string value;
    private string title;

    protected ChoiceNode() {
    }
    static ChoiceNode() {
        allowedValues = new string[]{string.Empty, ResourceStrings.pcv(1154691585), ResourceStrings.pcv(1154691645), ResourceStrings.pcv(1154691625), ResourceStrings.pcv(1154692058)};
    }
    /// <summary>
    /// Uses the default string equality, so matching is case-sensitive; the empty string counts as
    /// allowed.
    /// </summary>
    private static bool IsAllowedValue(string candidate) {
        return System.Array.IndexOf<string>(allowedValues, candidate) >= 0;
    }
    public string GetValue() {
        return value;
    }
    public void SetValue(string newValue) {
        if (IsAllowedValue(newValue)) {
            value = newValue;
            return;
        }
        // Formatted with the invariant culture, with the rejected value as its only argument.
        throw new System.ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.pcv(1154692043), new object[]{newValue}));
    }
    public string GetTitle() {
        return title;
    }
    public void SetTitle(string newTitle) {
        title = newTitle;
    }
    /// <summary>
    /// These overrides are sealed, so subclasses cannot change which visitor method handles this
    /// node.
    /// </summary>
    public sealed override ElementVisitor.VisitResult AcceptVisitor(ElementVisitor visitor) {
        return visitor.fyk(this);
    }
    public sealed override void AcceptVisitorWith(ElementVisitor visitor, Expression expression) {
        visitor.fyi(expression, this);
    }
    public sealed override double AcceptEvaluator(ElementVisitor visitor) {
        return visitor.fyl(this);
    }
    public sealed override bool AcceptValidator(ElementPredicate predicate) {
        return predicate.tau(this);
    }
}
