/*
 * Wraps one inner formula node in parentheses. Only rendering is affected: evaluation, enumeration
 * and simplification pass straight through to the inner node, so simplification drops the
 * parentheses.
 */
using System;
using System.Collections.Generic;
using System.Text;
internal sealed class GroupExpression : DataValue {
private DataValue inner;
public GroupExpression(DataValue inner) {
// A null inner node is rejected here, so the other members call into it without checks.
SetInner(inner ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865303256)));
}
public DataValue GetInner() {
return inner;
}
private void SetInner(DataValue value) {
inner = value;
}
[System.Runtime.CompilerServices.SpecialName]
public override FormulaTokenKind __n515aeffa615272663cf5f324() {
return FormulaTokenKind.Group;
}
internal override void __n25117ecadde28658a781c3e4(StringBuilder builder, bool afterOperand, bool spaced, EvaluationContext2 context) {
// A space goes before the opening parenthesis only when spacing is on and the group follows an
// operand. The inner node is told it follows none, so no space appears right after the
// parenthesis.
if (afterOperand & spaced) {
builder.Append(' ');
}
builder.Append('(');
GetInner().__n25117ecadde28658a781c3e4(builder, false, spaced, context);
builder.Append(')');
}
public override object GetRawValue(EvaluationContext2 context) {
return GetInner().GetRawValue(context);
}
public override CompiledNode AsEnumerable(EvaluationContext2 context) {
return GetInner().AsEnumerable(context);
}
public override DataValue __n29df70754faffc281e533d15(EvaluationContext2 context) {
return GetInner().__n29df70754faffc281e533d15(context);
}
public override IEnumerable<DataValue> GetChildren() {
yield return GetInner();
}
private bool EqualsCore(GroupExpression other) {
return object.Equals(GetInner(), other.GetInner());
}
public override bool Equals(object obj) {
if (obj == null) {
return false;
}
if (this == obj) {
return true;
}
GroupExpression other = obj as GroupExpression;
if (other != null) {
return EqualsCore(other);
}
return false;
}
public override int GetHashCode() {
return 37 * GetInner().GetHashCode();
}
}
