/// <summary>
/// Extends CalcFunctionBase with Merge, taking two integers and an Expression, returning an
/// Expression.
/// </summary>
internal interface IFunctionArgs : CalcFunctionBase {
  Expression Merge(global::System.Int32 p1, global::System.Int32 p2, Expression p3);
}
