/// <summary>
/// Two curve kinds stored as fixed unsigned 32-bit codes; keep the numeric values exactly.
/// </summary>
internal enum CurveKind : uint
{
  FormulaCurve = 1885434470, // 0x70617266
  SampledCurve = 1935764838, // 0x73616D66
}
