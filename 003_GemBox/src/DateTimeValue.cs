/*
 * Wraps one DateTime as a CalcValue that reports CellValueType2.DateTime and returns the stored
 * date from both GetValue2 and GetValueCore. ToString formats it with a StringTable pattern in the
 * invariant culture, independent of the thread culture.
 */
using System;
using System.Globalization;

internal sealed class DateTimeValue : CalcValue
{
    private readonly DateTime value;

    internal DateTimeValue(DateTime value)
    {
        this.value = value;
    }

    public static DateTimeValue FromDateTime(DateTime value)
    {
        return new DateTimeValue(value);
    }

    public override CellValueType2 __ne8e41a373785c36deeb2fd86()
    {
        return CellValueType2.DateTime;
    }

    public DateTime GetValue2()
    {
        return this.value;
    }

    protected override object GetValueCore()
    {
        return this.GetValue2();
    }

    public override string ToString()
    {
        return this.GetValue2().ToString(StringTable.GetLabel(-535068352), CultureInfo.InvariantCulture);
    }
}
