using System;

// This class is a partial implementation of the Excel WEEKDAY function.
// https://support.office.com/en-us/article/weekday-function-60E44483-2ED1-439F-8BD0-E404C190949A
//
internal sealed class WeekdayFunction : CalcFunctionBase {

	private WeekdayFunction() {
	}


	public static CalcFunctionBase Instance = new WeekdayFunction();


	/// <summary>
	/// Returns a number error value for bad arity, a non-date first argument, a blank second
	/// argument or an unknown return type, instead of throwing.
	/// </summary>
	public Expression Evaluate(Expression[] arguments, int columnIndex, int rowIndex) {
		try {
			if (arguments.Length < 1 || arguments.Length > 2)
				return ErrorValue.umv;

			var dateValue = ValueConverter3.acfg(ValueConverter3.acfb(arguments[0], columnIndex, rowIndex));
			if (!DateValueHelper.axgp(dateValue))
				return ErrorValue.umy;

			var dayOfWeek = (int) DateValueHelper.axge(dateValue, false).DayOfWeek;

			var returnType = 1;
			if (arguments.Length == 2) {
				var arg2 = ValueConverter3.acfb(arguments[1], columnIndex, rowIndex);
				if (ReferenceEquals(arg2, BlankValue.cgbg) || ReferenceEquals(arg2, BlankCellValue.bolx))
					return ErrorValue.umy;

				returnType = ValueConverter3.acff(arg2);
				// Return type 2 counts Monday as 1, the same as 11, so both share the range case
				// below.
				if (returnType == 2)
					returnType = 11;
			}

			double result;
			switch (returnType) {
			// Returns number from 1 to 7, where Sunday is 1.
			case 1:
				result = dayOfWeek + 1;
				break;
			// Returns number from 0 to 6, where Monday is 0.
			case 3:
				result = (dayOfWeek + 6) % 7;
				break;
			// Returns number from 1 to 7, where first day of the week (11: Monday, ..., 17: Sunday) is 1.
			case >= 11 and <= 17:
				// For 12 (Tuesday first) and a Tuesday, dayOfWeek 2 gives (2+7-2)%7+1 = 1.
				result = (dayOfWeek + 7 - (returnType - 10)) % 7 + 1;
				break;
			default:
				return ErrorValue.umy;
			}

			return new NumberValue(result);
		}
		catch (CodedException e) {
			return e.Error();
		}
	}

}
