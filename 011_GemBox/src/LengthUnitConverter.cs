/// <summary>
/// Converts a length whose unit is given by name into a GemBox.Presentation.LengthUnit. An
/// unrecognised name returns false with a result of 0. Names are matched by exact ordinal equality
/// against six table strings.
/// </summary>
internal static class LengthUnitConverter {
	public static bool TryConvert(double value, string unitName, GemBox.Presentation.LengthUnit unit, out double result) {
		if (!TryParseUnit(unitName, out MeasureUnit sourceUnit)) {
			result = 0.0;
			return false;
		}
		// The cast maps the target unit to MeasureUnit by its numeric value, so the two enums must
		// keep matching numbers.
		result = ConvertValue(value, sourceUnit, (MeasureUnit) unit);
		return true;
	}
	private static bool TryParseUnit(string name, out MeasureUnit unit) {
		if (name == StringTable.bvwc(-1060872060)) {
			unit = MeasureUnit.Point;
			return true;
		}
		if (name == StringTable.bvwc(-1060886282)) {
			unit = MeasureUnit.Pixel;
			return true;
		}
		if (name == StringTable.bvwc(-1060862145)) {
			unit = MeasureUnit.Inch;
			return true;
		}
		if (name == StringTable.bvwc(-1060859734)) {
			unit = MeasureUnit.Centimeter;
			return true;
		}
		if (name == StringTable.bvwc(-1060886300)) {
			unit = MeasureUnit.Millimeter;
			return true;
		}
		if (name == StringTable.bvwc(-1060886311)) {
			unit = MeasureUnit.Pica;
			return true;
		}
		unit = MeasureUnit.Point;
		return false;
	}
	private static double ConvertValue(double value, MeasureUnit from, MeasureUnit to) {
		if (to == from) {
			return value;
		}
		// Identical units return the value untouched. Otherwise it makes a two-step conversion
		// through UnitConverter, using the int values of the two units.
		return UnitConverter.axbb(UnitConverter.axba(value, (int) from), (int) to);
	}
}
