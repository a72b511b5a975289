
internal interface ICellValueProcessor
{
    BoundedGeometry Evaluate(bool flag, IEvaluator evaluator, ColorSpaceConverter converter, object state);
}
