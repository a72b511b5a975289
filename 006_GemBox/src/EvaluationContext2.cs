/*
 * Abstract base that holds a required registry and culture for reading and writing cell values.
 * Both constructor arguments throw if null. Dates map to doubles through OLE Automation dates.
 * Reading and writing do nothing by default. ConvertValue uses Convert.ChangeType with the stored
 * culture, so number and date formats follow that culture.
 */
using System;
using System.Globalization;

internal abstract class EvaluationContext2
{
	private readonly LocalizedKeyRegistry source;
	private readonly CultureInfo culture;

	public EvaluationContext2(LocalizedKeyRegistry sheetData, CultureInfo culture)
	{
		this.source = sheetData ?? throw new ArgumentNullException(nameof(sheetData));
		this.culture = culture ?? throw new ArgumentNullException(nameof(culture));
	}

	public LocalizedKeyRegistry GetSource()
	{
		return source;
	}

	public CultureInfo GetCulture()
	{
		return culture;
	}

	public virtual double ConvertToDouble(DateTime date)
	{
		// OLE Automation dates count days from 1899-12-30, so 1899-12-31 becomes 1.0.
		return date.ToOADate();
	}

	public virtual DateTime ConvertFromDouble(double oaDate)
	{
		return DateTime.FromOADate(oaDate);
	}

	public abstract bool CanRead();

	public virtual bool TryReadValue(DataValue cell, out object value)
	{
		value = null;
		return false;
	}

	public virtual void WriteValue(DataValue cell, object value)
	{
	}

	public abstract bool CanWrite();

	public virtual void Reset()
	{
	}

	public virtual object ConvertValue(object value, Type targetType)
	{
		return Convert.ChangeType(value, targetType, GetCulture());
	}
}
