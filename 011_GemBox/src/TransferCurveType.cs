/// <summary>
/// Curve kinds, formula-defined or sampled, identified by fixed 32-bit uint codes.
/// </summary>
internal enum TransferCurveType : uint
{
    FormulaCurve = 0x70617266,
    SampledCurve = 0x73616D66,
}
