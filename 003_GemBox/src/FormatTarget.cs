/// <summary>
/// Holder of one read-write Field whose type must implement ICloneable2.
/// </summary>
internal interface FormatTarget<T0> where T0 : ICloneable2
{
  T0 Field { get; set; }
}
