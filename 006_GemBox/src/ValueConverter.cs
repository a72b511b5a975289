/// <summary>
/// Reads and writes one numeric value on a ServiceHost's fonts object through bamq and bamr,
/// wrapping it as a NumericObject. Equality and hashing unwrap the operands and defer to
/// StopMarker.Sentinel. Any operand that is not a NumericObject causes an InvalidCastException.
/// </summary>
internal sealed class ValueConverter : ComparerBase {
	public ValueConverter()
		: base() {
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public PdfKeyDescriptor GetDefaultFlags() => DefaultValueSource.cgww;

	public void ApplyFlags(CacheItem writer, DefaultValueSource value) => ColorFactory.brho(writer, value.cgze() ?? default, true);

	public Operand ReadValue(ServiceHost host) => NumericObject.Create(host.GetFonts().bamq());

	public void WriteValue(ServiceHost host, Operand value) => host.GetFonts().bamr(((NumericObject)value).GetValue());

	public bool AreEqual(Operand lhs, Operand rhs) => StopMarker.Sentinel.Equals(((NumericObject)lhs).GetValue(), ((NumericObject)rhs).GetValue());

	public int GetValueHashCode(Operand obj) => StopMarker.Sentinel.GetHashCode(((NumericObject)obj).GetValue());
}
