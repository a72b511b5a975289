/*
 * Represents a formula node that applies one operator to two operand nodes, and can render it back
 * to formula text, evaluate it, simplify it and compare it structurally. GetRawValue is where
 * evaluation starts: it checks the context's per-node cache, then evaluates the operands either as
 * scalars through the static Evaluate, or, when the context asks for it, element by element
 * through ArrayLifter. Evaluate handles comparisons through CompareTo and arithmetic through
 * numeric conversions, with an optional decimal path. Addition and subtraction go through
 * AddValues and SubtractValues, which handle dates.
 */
using System;
using System.Collections.Generic;
using System.Text;
internal sealed class BinaryExpression : DataValue {
/// <summary>
/// Operator and operands are set only by the constructor through private setters, so a node never
/// changes after creation, which the structural Equals and GetHashCode depend on.
/// </summary>
private BinaryOperator operation;
private DataValue left;
private DataValue right;
public BinaryExpression(BinaryOperator operation, DataValue left, DataValue right) {
SetOperation(operation);
SetLeft(left);
SetRight(right);
}
public BinaryOperator GetOperation() {
return operation;
}
private void SetOperation(BinaryOperator value) {
operation = value;
}
public DataValue GetLeft() {
return left;
}
private void SetLeft(DataValue value) {
left = value;
}
public DataValue GetRight() {
return right;
}
private void SetRight(DataValue value) {
right = value;
}
[System.Runtime.CompilerServices.SpecialName]
public override FormulaTokenKind __n515aeffa615272663cf5f324() {
return FormulaTokenKind.Binary;
}
/// <summary>
/// The left side keeps the caller's afterOperand flag, but the right side is always told it follows
/// an operand, so any space after the operator is left to the right operand; GroupExpression, for
/// example, then writes a space before its opening parenthesis when spaced is set.
/// </summary>
internal override void __n25117ecadde28658a781c3e4(StringBuilder builder, bool afterOperand, bool spaced, EvaluationContext2 context) {
GetLeft().__n25117ecadde28658a781c3e4(builder, afterOperand, spaced, context);
if (spaced) {
builder.Append(' ');
}
// Three operators take their text from resource strings instead of a single character; an operator
// not listed here appends nothing.
switch (GetOperation()) {
case BinaryOperator.Equal:
builder.Append('=');
break;
case BinaryOperator.NotEqual:
builder.Append(ResourceStrings.GetString(-1865300835));
break;
case BinaryOperator.Greater:
builder.Append('>');
break;
case BinaryOperator.GreaterOrEqual:
builder.Append(ResourceStrings.GetString(-1865300860));
break;
case BinaryOperator.Less:
builder.Append('<');
break;
case BinaryOperator.LessOrEqual:
builder.Append(ResourceStrings.GetString(-1865300853));
break;
case BinaryOperator.Add:
builder.Append('+');
break;
case BinaryOperator.Subtract:
builder.Append('-');
break;
case BinaryOperator.Multiply:
builder.Append('*');
break;
case BinaryOperator.Divide:
builder.Append('/');
break;
case BinaryOperator.Modulo:
builder.Append('%');
break;
case BinaryOperator.Power:
builder.Append('^');
break;
case BinaryOperator.Concat:
builder.Append('&');
break;
}
GetRight().__n25117ecadde28658a781c3e4(builder, true, spaced, context);
}
/// <summary>
/// A value already cached in the context for this node is returned directly; otherwise the result
/// is computed and stored, so later requests in the same context skip the subtree.
/// </summary>
public override object GetRawValue(EvaluationContext2 context) {
object cached;
if (context.__na98ee16210e8ce52129e36f4(this, out cached)) {
return cached;
}
object result;
// When this context flag is set, both operands are treated as sequences and combined element by
// element instead of as single values.
if (context.__n80dfe442987e0961ba3b96d5()) {
result = EvaluateLifted(context);
} else {
result = Evaluate(GetLeft(), GetRight(), GetOperation(), context);
}
context.__n2939cce1c1737c5a6d29334f(this, result);
return result;
}
/// <summary>
/// Each operand becomes a CompiledNode through AsEnumerable, and ArrayLifter pairs their elements,
/// calling Evaluate with this node's operator for each pair.
/// </summary>
public CompiledNode EvaluateLifted(EvaluationContext2 context) {
CompiledNode leftValues = GetLeft().AsEnumerable(context);
CompiledNode rightValues = GetRight().AsEnumerable(context);
return ArrayLifter.Lift(leftValues, rightValues, new Func<DataValue, DataValue, object>((x, y) => Evaluate(x, y, GetOperation(), context)));
}
public static object Evaluate(DataValue a, DataValue b, BinaryOperator operation, EvaluationContext2 context) {
int comparison = 0;
// CompareTo runs only for operators whose numeric value is below 10; operators at or above that
// value skip it, and the six comparison cases test the sign of the result.
if ((int)operation < 10) {
comparison = a.CompareTo(b, context);
}
double divisor;
switch (operation) {
case BinaryOperator.Equal:
return comparison == 0;
case BinaryOperator.NotEqual:
return comparison != 0;
case BinaryOperator.Greater:
return comparison > 0;
case BinaryOperator.GreaterOrEqual:
return comparison >= 0;
case BinaryOperator.Less:
return comparison < 0;
case BinaryOperator.LessOrEqual:
return comparison <= 0;
case BinaryOperator.Add:
return AddValues(a, b, context);
case BinaryOperator.Subtract:
return SubtractValues(a, b, context);
case BinaryOperator.Multiply:
// With the context's decimal flag set, operands are multiplied as decimal and converted back, so
// 0.1 times 3 gives exactly 0.3 instead of 0.30000000000000004; a value beyond decimal's range, or
// NaN, makes the cast throw OverflowException.
if (context.__n6a6f1ce9e8beb965c7fe13cd()) {
return (double)((decimal)a.__nb6a3bcf3c47260a944ceecfd(context) * (decimal)b.__nb6a3bcf3c47260a944ceecfd(context));
}
return a.__nb6a3bcf3c47260a944ceecfd(context) * b.__nb6a3bcf3c47260a944ceecfd(context);
case BinaryOperator.Divide:
divisor = b.__nb6a3bcf3c47260a944ceecfd(context);
// A zero divisor throws before any division, so even 0/0 raises DivideByZeroException instead of
// yielding NaN.
if (divisor == 0.0) {
throw new DivideByZeroException();
}
if (context.__n6a6f1ce9e8beb965c7fe13cd()) {
return (double)((decimal)a.__nb6a3bcf3c47260a944ceecfd(context) / (decimal)divisor);
}
return a.__nb6a3bcf3c47260a944ceecfd(context) / divisor;
case BinaryOperator.Modulo:
divisor = b.__nb6a3bcf3c47260a944ceecfd(context);
if (divisor == 0.0) {
throw new DivideByZeroException();
}
// The remainder keeps the sign of the dividend on both paths, for example -7 modulo 3 gives -1.
if (context.__n6a6f1ce9e8beb965c7fe13cd()) {
return (double)((decimal)a.__nb6a3bcf3c47260a944ceecfd(context) % (decimal)divisor);
}
return a.__nb6a3bcf3c47260a944ceecfd(context) % divisor;
case BinaryOperator.Power:
// Math.Pow follows IEEE rules, so a negative base with a fractional exponent, such as -8 to the
// power 1/3.0, yields NaN and not an error.
return Math.Pow(a.__nb6a3bcf3c47260a944ceecfd(context), b.__nb6a3bcf3c47260a944ceecfd(context));
case BinaryOperator.Concat:
return a.AsText(context) + b.AsText(context);
default:
// An operator not handled above throws InvalidOperationException.
throw new InvalidOperationException();
}
}
/// <summary>
/// When the left operand is date-like, a right operand accepted by IsExcelZeroDate is combined
/// through lwi and lwx, and a right operand that is not date-like is added as a number of days,
/// e.g. a date plus 1.5 lands 36 hours later, rounded to milliseconds. Two date-like operands
/// otherwise fall through to plain numeric addition.
/// </summary>
private static object AddValues(DataValue a, DataValue b, EvaluationContext2 context) {
object leftValue = a.GetScalarValue(context);
object rightValue = b.GetScalarValue(context);
double rightNumber = ValueConversions.lwh(rightValue, context);
if (ValueConversions.IsDateLike(leftValue, context)) {
if (ValueConversions.IsExcelZeroDate(rightValue, context)) {
return ValueConversions.lwi(leftValue, context) + ValueConversions.lwx(rightValue, context);
}
if (!ValueConversions.IsDateLike(rightValue, context)) {
return ValueConversions.RoundToMilliseconds(ValueConversions.lwi(leftValue, context).AddDays(rightNumber));
}
}
double leftNumber = ValueConversions.lwh(leftValue, context);
if (context.__n6a6f1ce9e8beb965c7fe13cd()) {
return (double)((decimal)leftNumber + (decimal)rightNumber);
}
return leftNumber + rightNumber;
}
/// <summary>
/// A date minus a non-date moves the date back by that many days, and a date minus a date gives the
/// difference in days, e.g. 2.5 for dates 60 hours apart. Any other pair is subtracted as numbers,
/// with the same optional decimal path as AddValues.
/// </summary>
private static object SubtractValues(DataValue a, DataValue b, EvaluationContext2 context) {
object leftValue = a.GetScalarValue(context);
object rightValue = b.GetScalarValue(context);
double rightNumber = ValueConversions.lwh(rightValue, context);
if (ValueConversions.IsDateLike(leftValue, context)) {
if (!ValueConversions.IsDateLike(rightValue, context)) {
return ValueConversions.RoundToMilliseconds(ValueConversions.lwi(leftValue, context).AddDays(0.0 - rightNumber));
}
return ValueConversions.lwi(leftValue, context).Subtract(ValueConversions.lwi(rightValue, context)).TotalDays;
}
double leftNumber = ValueConversions.lwh(leftValue, context);
if (context.__n6a6f1ce9e8beb965c7fe13cd()) {
return (double)((decimal)leftNumber - (decimal)rightNumber);
}
return leftNumber - rightNumber;
}
/// <summary>
/// Both children are simplified first. If either still reports a token kind other than 0, a new
/// node is built over the simplified children; otherwise this node is evaluated once and replaced
/// by a LiteralExpression holding the result.
/// </summary>
public override DataValue __n29df70754faffc281e533d15(EvaluationContext2 context) {
DataValue simplifiedLeft = GetLeft().__n29df70754faffc281e533d15(context);
DataValue simplifiedRight = GetRight().__n29df70754faffc281e533d15(context);
if ((int)simplifiedLeft.__n515aeffa615272663cf5f324() != 0 || (int)simplifiedRight.__n515aeffa615272663cf5f324() != 0) {
return new BinaryExpression(GetOperation(), simplifiedLeft, simplifiedRight);
}
return new LiteralExpression(GetRawValue(context));
}
public override IEnumerable<DataValue> GetChildren() {
yield return GetLeft();
yield return GetRight();
}
private bool EqualsCore(BinaryExpression other) {
// Operands are compared through object.Equals, so null operands compare without throwing.
if (GetOperation() == other.GetOperation() && object.Equals(GetLeft(), other.GetLeft())) {
return object.Equals(GetRight(), other.GetRight());
}
return false;
}
public override bool Equals(object obj) {
if (obj == null) {
return false;
}
if (this == obj) {
return true;
}
BinaryExpression other = obj as BinaryExpression;
if (other != null) {
return EqualsCore(other);
}
return false;
}
public override int GetHashCode() {
// The hash is built from the operator and both operand hashes, the same parts that EqualsCore
// compares.
return HashCombiner.Of((int)GetOperation(), GetLeft().GetHashCode(), GetRight().GetHashCode());
}
}
