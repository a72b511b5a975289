/*
 * Computes a spreadsheet MODE result. Evaluate gathers numbers from all arguments and ComputeMode
 * picks the most frequent one. Any CodedException, whether from an error value or a non-number, is
 * returned as the function's error. Other argument types raise InvalidOperationException.
 */
using System;
using System.Collections;

internal sealed class ModeFunction : CalcFunctionBase
{
	public static double ComputeMode(double[] values)
	{
		// Fewer than two values can never repeat, so they fail with NotAvailable.
		if (values.Length < 2)
		{
			throw new CodedException(ErrorValue.NotAvailable);
		}
		// Each slot counts the matches from its own index onwards, so the first occurrence of a
		// value holds its full count. For example, {2,3,3,2} gives [2,2,1,1].
		int[] array = new int[values.Length];
		ArrayComparer2.Fill<int>(array, 1);
		for (int i = 0; i < values.Length; i++)
		{
			for (int j = i + 1; j < values.Length; j++)
			{
				if (values[i] == values[j])
				{
					array[i]++;
				}
			}
		}
		double result = 0.0;
		int num = 0;
		for (int k = 0; k < array.Length; k++)
		{
			// Strict > keeps the earliest-appearing value on a tie, so the example above returns
			// 2. If no count exceeds 1, NotAvailable is raised.
			if (array[k] > num)
			{
				result = values[k];
				num = array[k];
			}
		}
		if (num > 1)
		{
			return result;
		}
		throw new CodedException(ErrorValue.NotAvailable);
	}

	public Expression Evaluate(Expression[] args, int row, int column)
	{
		try
		{
			IList array = new ArrayList();
			for (int i = 0; i < args.Length; i++)
			{
				CollectValues(args[i], array);
			}
			double[] array2 = new double[array.Count];
			for (int j = 0; j < array2.Length; j++)
			{
				array2[j] = (double)array[j];
			}
			double mode = ComputeMode(array2);
			return new NumberValue(mode);
		}
		catch (CodedException ex)
		{
			return ex.Error();
		}
	}

	private static void CollectValues(Expression value, IList values)
	{
		if (value is IRange)
		{
			IRange range = (IRange)value;
			int num = range.GetWidth();
			int i = range.GetHeight();
			for (int j = 0; j < i; j++)
			{
				for (int k = 0; k < num; k++)
				{
					// Inside ranges, blanks, booleans and text are skipped.
					AddValue(range.GetValue(j, k), values, throwOnError: false);
				}
			}
		}
		else if (value is ReferenceValue)
		{
			ReferenceValue reference = (ReferenceValue)value;
			for (int l = reference.GetFirstIndex(); l <= reference.GetLastIndex(); l++)
			{
				// Items reached through a reference, or given directly, raise the default error if
				// they are blank, boolean or text.
				AddValue(reference.GetItem(l), values, throwOnError: true);
			}
		}
		else
		{
			AddValue(value, values, throwOnError: true);
		}
	}

	private static void AddValue(Expression value, IList values, bool throwOnError)
	{
		if (value is ErrorValue)
		{
			// An error value anywhere stops collection, and Evaluate returns that same error.
			throw new CodedException((ErrorValue)value);
		}
		if (value == BlankCellValue.Instance || value is BooleanOperand || value is StringPtg)
		{
			if (!throwOnError)
			{
				return;
			}
			throw CodedException.CreateDefault();
		}
		if (value is NumberValue)
		{
			values.Add((object)((NumberValue)value).ToDouble());
			return;
		}
		throw new InvalidOperationException(StringTable.GetLabel(-535701428) + value.GetType().Name + StringTable.GetLabel(-535621368));
	}
}
