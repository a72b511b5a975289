/*
 * Holds several small internal helpers: a writer that turns number-format tokens into a format
 * string and builds a TextFormatter from it, an internal-rate-of-return solver, a named row list,
 * a VBA project writer, a pivot value reader that computes a ratio, and a binary record with a
 * header bit, settings body and label. FormatSectionWriter keeps state across AppendSection calls,
 * so tokens must be fed in order and Finish called last. IrrCalculator.Calculate validates the
 * cash flows, then tries bisection, Newton and a bracketed search in that order.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Tables;
using GemBox.Spreadsheet.Vba;
using GemBox.Spreadsheet.CalculationEngine;

/// <summary>
/// Appends one translated token per AppendSection call to the caller's builder; a false return
/// means the token could not be translated, and text appended before that point stays in the
/// builder.
/// </summary>
internal sealed class FormatSectionWriter
{
	/// <summary>
	/// Filled on the first read of JapaneseCulture and reused afterwards.
	/// </summary>
	private static Optional<CultureInfo> japaneseCulture;

	private readonly StringBuilder builder;

	private readonly bool formatFlag;

	/// <summary>
	/// Builder index where the last hour or minute translation began, or -1 when none is pending;
	/// later tokens may rewrite the two characters found there.
	/// </summary>
	private int minutePosition = -1;

	private int hourPosition = -1;

	/// <summary>
	/// Selects the alternative translation for minute tokens in TranslateToken.
	/// </summary>
	private bool afterHour;

	private bool hasElapsedTime;

	/// <summary>
	/// Holds the largest zero count seen in any single Number token, not the sum over tokens.
	/// </summary>
	private int fractionDigits;

	public FormatSectionWriter(StringBuilder builder, bool formatFlag)
	{
		this.builder = builder;
		this.formatFlag = formatFlag;
	}

	public bool AppendSection(TokenReference token)
	{
		if (token.GetSource() == CellDataType.Text)
		{
			this.builder.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetLabel(-535395233), token.GetLabel());
			return true;
		}
		// Each '0' becomes 'f', so "000" appends "fff" and raises fractionDigits to 3. Any other
		// character returns false, but the 'f's for earlier zeros are already appended.
		if (token.GetSource() == CellDataType.Number && token.GetLabel() != StringTable.GetLabel(-535599678))
		{
			int num = 0;
			string digits = token.GetLabel();
			for (int i = 0; i < digits.Length; i++)
			{
				if (digits[i] != '0')
				{
					return false;
				}
				this.builder.Append('f');
				num++;
			}
			if (num > this.fractionDigits)
			{
				this.fractionDigits = num;
			}
			return true;
		}
		if (token.GetSource() == CellDataType.DateTime)
		{
			string text = token.GetLabel();
			// The bracket content is compared case-insensitively and appended lowercased. Two
			// labels also set afterHour, four others only mark elapsed time, and any other
			// bracketed text is rejected. DateTime tokens without brackets fall through to the
			// general translation.
			if (StringHelper.StartsWithChar(text, '[') && StringHelper.EndsWithChar(text, ']'))
			{
				string text2 = text.Substring(1, text.Length - 2).ToUpperInvariant();
				if (text2 == StringTable.GetLabel(-535603895) || text2 == StringTable.GetLabel(-535814490))
				{
					this.builder.Append(text.ToLowerInvariant());
					this.hasElapsedTime = true;
					this.afterHour = true;
					return true;
				}
				if (text2 == StringTable.GetLabel(-535600398) || text2 == StringTable.GetLabel(-535099068) || text2 == StringTable.GetLabel(-535600630) || text2 == StringTable.GetLabel(-535627821))
				{
					this.builder.Append(text.ToLowerInvariant());
					this.hasElapsedTime = true;
					return true;
				}
				return false;
			}
		}
		// Translation runs before afterHour is reset, so the current token sees the flag left by
		// the previous token.
		string converted = this.TranslateToken(token.GetLabel());
		if (string.IsNullOrEmpty(converted))
		{
			return false;
		}
		this.afterHour = false;
		string label = token.GetLabel();
		if (label == "h" || label == StringTable.GetLabel(-535814456))
		{
			this.afterHour = true;
			// Recorded before appending, so the index points at the first character of the hour
			// translation.
			this.hourPosition = this.builder.Length;
		}
		else if (label == "m" || label == StringTable.GetLabel(-535800041))
		{
			this.minutePosition = this.builder.Length;
		}
		else if (label == StringTable.GetLabel(-535761682))
		{
			// The pending minute translation is rewritten in place: a leading '%' is kept,
			// otherwise 'm' is written there, and the next character becomes 'm'. This needs at
			// least two characters from minutePosition. The position is then cleared, so only one
			// rewrite happens.
			if (this.minutePosition != -1)
			{
				this.builder[this.minutePosition] = (this.builder[this.minutePosition] == '%') ? '%' : 'm';
				this.builder[this.minutePosition + 1] = 'm';
				this.minutePosition = -1;
			}
		}
		else
		{
			if (label == StringTable.GetLabel(-535814523) || label == StringTable.GetLabel(-535099011))
			{
				// Unlike minutePosition, hourPosition is not cleared, so each later matching token
				// rewrites the same two characters again.
				if (this.hourPosition != -1)
				{
					this.builder[this.hourPosition] = (this.builder[this.hourPosition] == '%') ? '%' : 'h';
					this.builder[this.hourPosition + 1] = 'h';
				}
			}
			// Any translated token in this branch drops a pending minute position. Text, Number
			// and bracketed tokens return earlier and leave it in place.
			this.minutePosition = -1;
		}
		this.builder.Append(converted);
		return true;
	}

	/// <summary>
	/// Maps single letters d, e, h, m and s, plus a fixed set of longer tokens, to their output
	/// form. Other tokens map to null, which makes AppendSection return false. Eight tokens are
	/// passed through unchanged.
	/// </summary>
	private string TranslateToken(string token)
	{
		if (token == null)
		{
			return null;
		}
		if (token.Length == 1)
		{
			switch (token[0])
			{
				case 'd':
					return StringTable.GetLabel(-535099174);
				case 'e':
					return StringTable.GetLabel(-535599806);
				case 'h':
					return StringTable.GetLabel(-535099188);
				case 'm':
					if (this.afterHour)
					{
						return StringTable.GetLabel(-535099204);
					}
					return StringTable.GetLabel(-535815870);
				case 's':
					return StringTable.GetLabel(-535099181);
			}
			return null;
		}
		if (token == StringTable.GetLabel(-535800041))
		{
			if (this.afterHour)
			{
				return StringTable.GetLabel(-535800041);
			}
			return StringTable.GetLabel(-535099068);
		}
		if (token == StringTable.GetLabel(-535814456))
		{
			return StringTable.GetLabel(-535814490);
		}
		if (token == StringTable.GetLabel(-535099011))
		{
			return StringTable.GetLabel(-535099195);
		}
		if (token == StringTable.GetLabel(-535099017) || token == StringTable.GetLabel(-535099243))
		{
			return StringTable.GetLabel(-535099211);
		}
		if (token == StringTable.GetLabel(-535814523))
		{
			return StringTable.GetLabel(-535705317);
		}
		if (token == StringTable.GetLabel(-535099263))
		{
			return StringTable.GetLabel(-535099217);
		}
		if (token == StringTable.GetLabel(-535373116) || token == StringTable.GetLabel(-535761682) || token == StringTable.GetLabel(-535705303) || token == StringTable.GetLabel(-535814510) || token == StringTable.GetLabel(-535099039) || token == StringTable.GetLabel(-535099237) || token == StringTable.GetLabel(-535814291) || token == StringTable.GetLabel(-535705097))
		{
			return token;
		}
		return null;
	}

	/// <summary>
	/// Clears the builder after reading it, so the same builder can take the next section.
	/// </summary>
	public IFormatter Finish(CultureInfo culture)
	{
		string text = builder.ToString();
		this.builder.Length = 0;
		// Only when the format contains 'g' and the culture equals the cached culture is its
		// calendar replaced; the culture passed in is changed directly and must be writable.
		if (culture != null && text.IndexOf('g') >= 0 && Equals(culture, JapaneseCulture))
		{
			culture.DateTimeFormat.Calendar = new JapaneseCalendar();
		}
		return new TextFormatter(text, culture, this.formatFlag, this.hasElapsedTime, this.fractionDigits);
	}

	private static CultureInfo JapaneseCulture
	{
		get
		{
			CultureInfo culture;
			if (!japaneseCulture.GetHasValue())
			{
				culture = CultureInfo.GetCultureInfo(StringTable.GetLabel(-535769013));
				japaneseCulture = (Optional<CultureInfo>)culture;
			}
			else
			{
				culture = japaneseCulture.GetValue();
			}
			return culture;
		}
	}
}

/// <summary>
/// Finds the rate r at which the sum of values[t]/(1+r)^t over all periods t is zero.
/// </summary>
internal static class IrrCalculator
{
	/// <summary>
	/// Iteration cap shared by all three searches.
	/// </summary>
	private static readonly int MaxIterations = 100;

	/// <summary>
	/// Needs at least two values with at least one positive and one negative, otherwise a Number
	/// error is thrown. Zeros are ignored, so {-100, 0} fails.
	/// </summary>
	private static void ValidateCashFlows(IList<double> values)
	{
		if (values.Count < 2)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535534378));
		}
		bool flag = false;
		bool flag2 = false;
		for (int i = 0; i < values.Count; i++)
		{
			double value = values[i];
			if (!flag && value > 0.0)
			{
				flag = true;
			}
			else if (!flag2 && value < 0.0)
			{
				flag2 = true;
			}
		}
		if (!flag || !flag2)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535534566));
		}
	}

	/// <summary>
	/// Uses the first two nonzero flows a and b to return -(1 + b/a). For {-100, 110} this gives
	/// -(1 - 1.1) = 0.1. Validation guarantees two nonzero flows exist.
	/// </summary>
	private static double EstimateGuess(IList<double> values)
	{
		double num = 0.0;
		double num2 = 0.0;
		foreach (double value in values)
		{
			if (value != 0.0)
			{
				if (num == 0.0)
				{
					num = value;
				}
				else
				{
					if (num2 != 0.0)
					{
						break;
					}
					num2 = value;
				}
			}
		}
		return -(1.0 + (num2 / num));
	}

	/// <summary>
	/// Each pass sums the NPV and the terms -t·v/(1+r)^t, then steps rate by NPV divided by that
	/// sum. A change of at most 1e-6 succeeds; otherwise rate keeps the last estimate after 100
	/// passes.
	/// </summary>
	private static bool TryNewton(IList<double> values, ref double rate)
	{
		int i = 0;
		double num = rate;
		while (i++ < MaxIterations)
		{
			double num2 = 0.0;
			double num3 = 0.0;
			double num4 = num + 1.0;
			for (int period = 0; period < values.Count; period++)
			{
				num2 += values[period] / Math.Pow(num4, period);
				num3 += (double)(-period) * values[period] / Math.Pow(num4, period);
			}
			rate = num - num2 / num3;
			if (Math.Abs(rate - num) <= 1E-06)
			{
				return true;
			}
			num = rate;
		}
		return false;
	}

	/// <summary>
	/// Fails at once when the first flow is zero. Starts at -step if all flows sum negative, else
	/// +step. It raises the rate while NPV is positive and halves step while lowering it when NPV
	/// is negative. It accepts |NPV| &lt; 0.01 or step ≤ 1e-6. For {-100, 110} with step 0.1, NPV
	/// at 0.1 is -100 + 110/1.1 = 0, so it returns 0.1.
	/// </summary>
	public static bool TryBisect(IList<double> values, double step, out double rate)
	{
		rate = double.NaN;
		if (values[0] != 0.0)
		{
			double num = (double)values.Count;
			double num2 = 0.0;
			for (int i = 0; i < num; i++)
			{
				num2 += values[i];
			}
			double num3 = (num2 < 0.0) ? (-step) : step;
			double num4 = values[0];
			bool flag = false;
			double num5 = 0.0;
			for (int j = 0; j <= MaxIterations; j++)
			{
				num5 = num4;
				for (int period = 1; period < num; period++)
				{
					num5 += values[period] / Math.Pow(1.0 + num3, period);
				}
				if (Math.Abs(num5) < 0.01)
				{
					rate = num3;
					break;
				}
				if (num5 > 0.0)
				{
					if (flag)
					{
						step /= 2.0;
					}
					num3 += step;
					if (flag)
					{
						step -= 1E-06;
						flag = false;
					}
				}
				else
				{
					step /= 2.0;
					num3 -= step;
					flag = true;
				}
				if (step <= 1E-06)
				{
					rate = num3;
					break;
				}
			}
		}
		return !double.IsNaN(rate);
	}

	private static bool TryBracketedSearch(IList<double> values, ref double rate)
	{
		int i = 0;
		double num = 0.0;
		// Bounds always include at least [-2.5, 2.5] and widen to include the starting rate.
		double num2 = Math.Min(rate, -2.5);
		double num3 = Math.Max(rate, 2.5);
		while (i++ < MaxIterations)
		{
			double num4 = 0.0;
			double num5 = rate + 1.0;
			for (int period = 0; period < values.Count; period++)
			{
				num4 += values[period] / Math.Pow(num5, period);
			}
			if (Math.Abs(num4) < 1E-06)
			{
				return true;
			}
			// i was already incremented, so this also runs on the first pass, comparing against a
			// previous NPV of 0.
			if (i > 0)
			{
				if (num < num4)
				{
					if (num < 0.0 && num4 < 0.0)
					{
						num3 = rate;
					}
					else
					{
						num2 = rate;
					}
				}
				else if (num > 0.0 && num4 > 0.0)
				{
					num2 = rate;
				}
				else
				{
					num3 = rate;
				}
			}
			num = num4;
			// The next trial rate is the midpoint of the updated bounds.
			rate = (num2 + num3) / 2.0;
		}
		return false;
	}

	public static double Calculate(IList<double> values, double? guess)
	{
		ValidateCashFlows(values);
		double rate;
		// Bisection is tried only without a guess or with a nonnegative one, using the guess
		// (default 0.1) as its step.
		if ((guess == null || guess.Value >= 0.0) && TryBisect(values, guess ?? 0.1, out rate))
		{
			return rate;
		}
		if (guess == null)
		{
			guess = EstimateGuess(values);
		}
		rate = guess.Value;
		if (TryNewton(values, ref rate))
		{
			return rate;
		}
		// Reset because TryNewton leaves its last estimate in rate.
		rate = guess.Value;
		if (TryBracketedSearch(values, ref rate))
		{
			return rate;
		}
		throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535534505));
	}
}

/// <summary>
/// A list of rows with a name. GetItems returns the stored list itself, so changes made through it
/// are kept; SetItems replaces it.
/// </summary>
internal sealed class NamedItemGroup
{
	private string name;

	private IList<RowModel> items = new List<RowModel>();

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public IList<RowModel> GetItems()
	{
		return items;
	}

	public void SetItems(IList<RowModel> value)
	{
		items = value;
	}
}

internal sealed class VbaProjectWriter
{
	private readonly VbaProject project;

	public VbaProjectWriter(VbaProject project)
	{
		this.project = project;
	}

	public void WriteProject(Stream stream)
	{
		// An unchanged project with original bytes is copied verbatim; a changed project, or one
		// without original bytes, is rebuilt from its storage.
		if (!this.project.GetHasChanges())
		{
			byte[] array = this.project.GetOriginalData();
			if (array != null)
			{
				stream.Write(array, 0, array.Length);
				return;
			}
		}
		VbaStorageWriter.Write(this.project.GetStorage(), stream);
	}
}

internal sealed class RatioFunction2 : CachedValueReader
{
	public RatioFunction2(IPivotItemCollection items) : base(items)
	{
	}

	/// <summary>
	/// A missing value gives boxed 0. Otherwise it also reads three totals: both sides cleared,
	/// only the second side cleared, and only the first side cleared. If any of these is missing it
	/// returns null. The result is value*total/(secondCleared*firstCleared), so 10, 100, 20, 25
	/// gives 10*100/(20*25) = 2. A zero denominator gives an infinite or NaN double rather than an
	/// exception.
	/// </summary>
	public override object ConvertValue(ValuePair pair)
	{
		object obj = this.ReadValue(pair);
		if (obj == null)
		{
			return 0;
		}
		object obj2 = this.ReadValue(new ValuePair(SequenceExtensions2.ClearAll(pair.First()), SequenceExtensions2.ClearAll(pair.Second())));
		object obj3 = this.ReadValue(new ValuePair(pair.First(), SequenceExtensions2.ClearAll(pair.Second())));
		object obj4 = this.ReadValue(new ValuePair(SequenceExtensions2.ClearAll(pair.First()), pair.Second()));
		if (obj2 == null || obj3 == null || obj4 == null)
		{
			return null;
		}
		return Convert.ToDouble(obj, CultureInfo.InvariantCulture) * Convert.ToDouble(obj2, CultureInfo.InvariantCulture) / (Convert.ToDouble(obj3, CultureInfo.InvariantCulture) * Convert.ToDouble(obj4, CultureInfo.InvariantCulture));
	}
}

/// <summary>
/// Record 651 holds a header bit, 15 unused bits, a settings body and a string label. Reading and
/// ProcessRecord must keep this field order.
/// </summary>
internal sealed class PersistedRecord : RecordBase4
{
	private bool hasHeader;

	private SheetSettingsRecord2 body;

	private string label;

	public PersistedRecord(BinaryRecordReader reader)
	{
		SetHasHeader(reader.ReadBit());
		// These bits are skipped on read and written back as zeros, so their values are lost on a
		// round trip.
		reader.SkipBits(15);
		this.SetBody(new SheetSettingsRecord2(reader));
		SetLabel(reader.ReadString());
	}

	/// <summary>
	/// Starts with the default body, no header and a null label.
	/// </summary>
	public PersistedRecord()
	{
		this.SetBody(SheetSettingsRecord2.Default);
	}

	public override int GetRecordId()
	{
		return 651;
	}

	public bool GetHasHeader()
	{
		return hasHeader;
	}

	public void SetHasHeader(bool value)
	{
		hasHeader = value;
	}

	public SheetSettingsRecord2 GetBody()
	{
		return body;
	}

	public void SetBody(SheetSettingsRecord2 value)
	{
		body = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.WriteBit(GetHasHeader());
		writer.WriteZeroBits(15);
		this.GetBody().Write(writer, false);
		writer.WriteString(this.GetLabel());
	}
}
