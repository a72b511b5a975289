using System;
using System.Globalization;

/// <summary>
/// Represents a length.
/// </summary>
sealed class CellLength
{
    /// <summary>
    /// Array of conversion ratios.
    /// </summary>
    static readonly double[] ratios = new[] {
        96d,
        3.77952756,
        37.7952756,
        1d,
        1.33333333,
        16d,
        0.0666667,
        13.3344,
        0.028125,
        0.00011015642211940956
    };

    /// <summary>
    /// Stored in the base unit, the one whose ratio is 1 (index 3), so values given in different
    /// units compare equal.
    /// </summary>
    readonly double value;

    public CellLength()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CellLength" /> class.
    /// </summary>
    /// <param name="length">Length in format: value followed by unit.</param>
    public CellLength(string length)
    {
        // The last two characters are the unit; the rest is parsed as an invariant-culture number.
        this.value = ToBaseUnit(ParseNumber(length), ParseUnit(length));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CellLength" /> class.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="unitLocation">The unit location.</param>
    public CellLength(double value, int unitLocation)
    {
        this.value = ToBaseUnit(value, unitLocation);
    }

    #region Methods

    /// <summary>
    /// Tries to parse length.
    /// </summary>
    /// <param name="length">The length.</param>
    /// <param name="result">The result.</param>
    public static bool TryParseLength(string length, out CellLength result)
    {
        //If empty length, return false.
        if (string.IsNullOrEmpty(length) || length.Length < 2)
        {
            result = null;
            return false;
        }

        double value;
        if (double.TryParse(length.Substring(0, length.Length - 2), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            // ParseUnit throws on an unknown suffix, which is reported here as false.
            try
            {
                result = new CellLength(value, ParseUnit(length));
            }
            catch (SpreadsheetException)
            {
                result = null;
                return false;
            }
            return true;
        }
        else
        {
            result = null;
            return false;
        }
    }

    private static double ParseNumber(string length)
    {
        //Remove unit.
        return Convert.ToDouble(length.Substring(0, length.Length - 2), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Only the six units 0 to 5 can be parsed. Indices 6 to 9 are reachable only through the
    /// numeric constructor.
    /// </summary>
    private static int ParseUnit(string length)
    {
        string unit = length.Substring(length.Length - 2, 2);
        if (unit == StringTable.GetLabel(-535810334))
        {
            return 0;
        }

        if (unit == StringTable.GetLabel(-535800041))
        {
            return 1;
        }

        if (unit == StringTable.GetLabel(-535805265))
        {
            return 2;
        }

        if (unit == StringTable.GetLabel(-535800007))
        {
            return 3;
        }

        if (unit == StringTable.GetLabel(-535810400))
        {
            return 4;
        }

        if (unit == StringTable.GetLabel(-535800021))
        {
            return 5;
        }

        throw new SpreadsheetException(StringTable.GetLabel(-535090711) + length + StringTable.GetLabel(-535729637));
    }

    /// <summary>
    /// Takes the specific value and unit location and returns the value converted to the base unit.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="unitLocation">The unit location.</param>
    /// <returns></returns>
    static double ToBaseUnit(double value, int unitLocation)
    {
        // For example, 2 in unit 0 gives 2 × 96 = 192 base units.
        return value * ratios[unitLocation];
    }

    /// <summary>
    /// Divides out the ratio, so a value round-trips in its own unit. Units 6 and 7 are rounded to
    /// whole numbers, and unit 7 is capped at 15.
    /// </summary>
    public double GetValue(int unitLocation)
    {
        double value = this.value / ratios[unitLocation];

        if (unitLocation == 6 || unitLocation == 7)
        {
            value = Math.Round(value);
        }

        //Set lengths that go past 15 to be equal to 15.
        if (unitLocation == 7 && value > 15)
        {
            value = 15;
        }

        return value;
    }

    /// <summary>
    /// Gets the value as string using specified unit location.
    /// </summary>
    /// <param name="unitLocation">The unit location.</param>
    public string ToUnitString(int unitLocation)
    {
        string unit = null;

        switch (unitLocation)
        {
            case 2:
                unit = StringTable.GetLabel(-535805265);
                break;
            case 0:
                unit = StringTable.GetLabel(-535810334);
                break;
            case 1:
                unit = StringTable.GetLabel(-535800041);
                break;
            case 5:
                unit = StringTable.GetLabel(-535800021);
                break;
            case 3:
                unit = StringTable.GetLabel(-535800007);
                break;
            case 4:
                unit = StringTable.GetLabel(-535810400);
                break;
            default:
                throw new SpreadsheetException(StringTable.GetLabel(-535090884));
        }

        return this.GetValue(unitLocation).ToString(StringTable.GetLabel(-535090850), CultureInfo.InvariantCulture) + unit;
    }

    public override int GetHashCode()
    {
        return value.GetHashCode();
    }

    /// <summary>
    /// Equality is exact on the base-unit double, so values that differ only by conversion rounding
    /// are not equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        CellLength other = obj as CellLength;

        return (other != null && value == other.value);
    }

    #endregion
}
