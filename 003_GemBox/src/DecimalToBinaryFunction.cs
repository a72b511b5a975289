/*
 * Spreadsheet function that turns a whole number into binary text of at most ten digits, with an
 * optional count of places to pad to. The number and places arguments are converted in turn. A
 * failed conversion returns its own error, a non-number gives umv, and an out-of-range value or
 * places count gives umy. Negative numbers come out as ten-digit two's complement and ignore
 * places.
 */
using System;

internal sealed class DecimalToBinaryFunction : MultiArgFunction, IImageMixer {
	public DecimalToBinaryFunction() { }

	public static IImageMixer Instance = new DecimalToBinaryFunction();

	/// <summary>
	/// -512 to 511 is the span that ten digits of two's complement can hold.
	/// </summary>
	private static readonly long MinNumber = -512L;

	private static readonly long MaxNumber = 511L;

	private static readonly int MaxDigits = 10;

	public override Expression Evaluate(int row, int column, Expression number, Expression places) {
		Expression numberValue;
		try {
			numberValue = ValueConverter3.acfb(number, row, column);
		} catch (CodedException ex) {
			return ex.Error();
		}
		var value = ValueConverter3.acfh(ValueConverter3.acfi(numberValue));
		if (double.IsNaN(value)) {
			return ErrorValue.umv;
		}
		if (value < MinNumber || value > MaxNumber) {
			return ErrorValue.umy;
		}
		int digits;
		// With no places given, digits is 10, so a positive result (at most nine digits for 511)
		// always fits and is returned unpadded.
		if (value < 0.0 || places is null) {
			digits = MaxDigits;
		} else {
			Expression placesValue;
			try {
				placesValue = ValueConverter3.acfb(places, row, column);
			} catch (CodedException ex2) {
				return ex2.Error();
			}
			var placesNumber = ValueConverter3.acfh(ValueConverter3.acfi(placesValue));
			if (double.IsNaN(placesNumber)) {
				return ErrorValue.umv;
			}
			// Places are floored, so 2.9 becomes 2; zero or less is rejected.
			digits = (int)Math.Floor(placesNumber);
			if (digits < 0 || digits == 0) {
				return ErrorValue.umy;
			}
		}
		// Values are floored first, so 5.7 gives 101. For negatives Convert.ToString gives 32
		// two's complement digits, so -1 is cut to its last ten, 1111111111.
		var text = Convert.ToString((int)Math.Floor(value), 2);
		if (text.Length > MaxDigits) {
			text = text.Substring(text.Length - MaxDigits);
		}
		// The result is padded with leading zeros to the places count. Places rejects results that are
		// longer.
		return text.Length > digits ? ErrorValue.umy : new StringPtg(places is null ? text : text.PadLeft(digits, '0'));
	}

	public override Expression Evaluate(int row, int column, Expression number) => Evaluate(row, column, number, null);

	/// <summary>
	/// Dispatches by argument count; any count other than one or two gives umv.
	/// </summary>
	public Expression Evaluate(Expression[] arguments, EvalContext context) {
		if (arguments.Length == 1) {
			return Evaluate(context.annb(), context.annc(), arguments[0]);
		}
		return arguments.Length == 2 ? Evaluate(context.annb(), context.annc(), arguments[0], arguments[1]) : ErrorValue.umv;
	}
}
