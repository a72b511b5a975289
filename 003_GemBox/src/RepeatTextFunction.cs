/*
 * Formula function that repeats a text a given number of times and returns the result as a string
 * token.
 */
using System.Text;

internal sealed class RepeatTextFunction : FormulaFunctionBase
{
	public override Expression Evaluate(int rowIndex, int columnIndex, Expression text, Expression count)
	{
		Expression result;
		Expression textValue;
		try
		{
			textValue = ValueConverter3.acfb(text, rowIndex, columnIndex);
		}
		catch (CodedException ex)
		{
			result = ex.Error();
			return result;
		}
		string s = ValueConverter3.acfi(textValue);
		double num = 0.0;
		try
		{
			num = ValueConverter3.acfg(count);
		}
		catch (CodedException)
		{
			result = ErrorValue.umv;
			return result;
		}
		// The count is truncated toward zero, so 2.9 repeats twice; negative counts or results
		// over 32767 characters give ErrorValue.umv, e.g. 20000 copies of "ab" is 40000 characters
		// and fails before anything is built.
		int num2 = (int)num;
		if (num2 < 0 || (long)s.Length * num2 > 32767)
		{
			return ErrorValue.umv;
		}
		StringBuilder stringBuilder = new StringBuilder(s.Length * num2);
		for (int i = 0; i < num2; i++)
		{
			stringBuilder.Append(s);
		}
		if (stringBuilder.ToString().Length > 32767)
		{
			result = ErrorValue.umv;
		}
		else
		{
			result = new StringPtg(stringBuilder.ToString());
		}
		return result;
	}
}
