/// <summary>
/// Adapts a numeric style value to Operand form. ReadValue maps NaN to null and other values to a
/// NumericObject, WriteValue stores the unwrapped number back, and equality and hashing compare
/// unwrapped numbers through StopMarker.Sentinel.
/// </summary>
internal sealed class NanAwareValueAdapter : ComparerBase
{
	public PdfKeyDescriptor DefaultValue()
	{
		return DefaultValueSource.cgws;
	}

	public void ApplyValue(CacheItem xsFontWidths, DefaultValueSource value)
	{
		ColorFactory.briv(xsFontWidths, value.cgyu().GetValueOrDefault(), true);
	}

	public Operand? ReadValue(ServiceHost obj)
	{
		double num = obj.GetStyles().axip();
		// NaN acts as the unset marker, so it never reaches a NumericObject.
		if (double.IsNaN(num))
		{
			return null;
		}
		return NumericObject.Create(num);
	}

	public void WriteValue(ServiceHost obj, Operand? value)
	{
		obj.GetStyles().axiq(((NumericObject)value).GetValue());
	}

	public bool ValuesEqual(Operand? x, Operand? y)
	{
		return StopMarker.Sentinel.Equals(((NumericObject)x).GetValue(), ((NumericObject)y).GetValue());
	}

	public int GetValueHashCode(Operand obj)
	{
		return StopMarker.Sentinel.GetHashCode(((NumericObject)obj).GetValue());
	}
}
