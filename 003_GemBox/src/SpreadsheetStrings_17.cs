/*
 * Formats a numeric duration, split into hour, minute, second and fraction-of-second amounts,
 * through a template built from a format string; keeps a dependency-graph node that registers with
 * parent nodes and detaches when a change condition hits; and supplies an exception type, a fixed
 * unsigned value and a pivot ratio reader. For the formatter, the constructor has ParseFormat call
 * TokenEvaluator, which records each unit token. The constructor then rewrites those tokens into
 * placeholders, and AppendValue fills the placeholders with amounts computed per token, in parse
 * order.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;

internal sealed class DurationFormatter : ValueFormatter2
{
	/// <summary>
	/// Filled in parse order. AppendValue relies on that order to match amounts to template
	/// placeholders.
	/// </summary>
	private System.Collections.Generic.List<DurationFormatter.DurationToken> tokens;
	/// <summary>
	/// The single bracketed token, such as "[h]". It keeps a zero modulus, so its amount grows past
	/// its usual wrap-around.
	/// </summary>
	private DurationFormatter.DurationToken elapsedToken;
	private string template;
	
	public DurationFormatter(string format)
		: base(format)
	{
		this.tokens = new System.Collections.Generic.List<DurationFormatter.DurationToken>();
		System.Text.StringBuilder builder = NumberSection.ParseFormat(format, CharSetMatcher.Secondary, new DurationFormatter.TokenEvaluator(this));
		// Replaces tokens from last to first so that each earlier token's Start offset still
		// points at its own text after later text changes length.
		for (int index = this.tokens.Count - 1; index >= 0; index--)
		{
			DurationFormatter.DurationToken token = this.tokens[index];
			builder.Remove(token.Start, token.Length);
			builder.Insert(token.Start, StringTable.GetLabel(-535600462) + token.Length);
			if (token.Unit != this.elapsedToken.Unit)
			{
				token.Modulus = GetModulus(token.Unit, token.Length);
			}
		}
		this.template = builder.ToString();
	}
	
	private static readonly System.Text.RegularExpressions.Regex PieceRegex = new System.Text.RegularExpressions.Regex(StringTable.GetLabel(-535705217));
	
	private DurationFormatter.DurationToken AddToken(char unit, int start, int length)
	{
		// UnitSize fixes how many of this unit make up one input unit. For example, 'h' is 1/24,
		// so an input of 1.25 gives 30 hours.
		DurationFormatter.DurationToken token = new DurationFormatter.DurationToken(unit, start, length, GetUnitSize(unit, length));
		this.tokens.Add(token);
		return token;
	}
	
	private static double GetUnitSize(char unit, int length)
	{
		switch (unit)
		{
			case 'h':
				// The sizes are 1/24, 1/1440 and 1/86400 of an input unit. '0' divides the second
				// size by 10^length, so two zeros count hundredths of a second.
				return 0.041666666666666664;
			case 'm':
				return 0.0006944444444444444;
			case 's':
				return 1.1574074074074073E-05;
			case '0':
				return 1.1574074074074073E-05 / System.Math.Pow(10.0, length);
			default:
				throw new System.ArgumentException(StringTable.GetLabel(-535705225) + unit);
		}
	}
	
	private static double GetModulus(char unit, int length)
	{
		switch (unit)
		{
			case 'h':
				return 24.0;
			case 'm':
				return 60.0;
			case 's':
				return 60.0;
			case '0':
				// Fraction digits wrap at 10^length. For example, a length of 3 wraps at 1000.
				return System.Math.Pow(10.0, length);
			default:
				throw new System.ArgumentException(StringTable.GetLabel(-535705225) + unit);
		}
	}
	
	public override void AppendValue(System.Text.StringBuilder builder, object value)
	{
		double duration = (double)value;
		// A negative value gets a leading minus sign and is then formatted by its absolute value,
		// so every amount is non-negative.
		if (duration < 0.0)
		{
			builder.Append('-');
			duration = -duration;
		}
		
		long[] amounts = new long[this.tokens.Count];
		for (int index = 0; index < this.tokens.Count; index++)
		{
			amounts[index] = this.tokens[index].ComputeValue(duration);
		}
		
		// Splits the template at its delimiter characters. The delimiter after each part is then
		// read back from the template by tracking the running position.
		string[] parts = this.template.Split(StringTable.GetLabel(-535705464).ToCharArray());
		string separator = string.Empty;
		int position = 0;
		int amountIndex = 0;
		System.Text.RegularExpressions.Regex amountRegex = new System.Text.RegularExpressions.Regex(StringTable.GetLabel(-535705468));
		foreach (string part in parts)
		{
			position += part.Length;
			if (position < this.template.Length)
			{
				separator = this.template[position].ToString();
				position++;
			}
			else
			{
				separator = string.Empty;
			}
			
			// A part that matches the amount pattern takes the next computed amount and formats it
			// with the part itself as the numeric format string. Any other part is copied
			// literally.
			if (amountRegex.IsMatch(part))
			{
				builder.Append((amounts[amountIndex]).ToString(part)).Append(separator);
				amountIndex++;
			}
			else
			{
				builder.Append(part).Append(separator);
			}
		}
	}
	
	public override void AppendText(System.Text.StringBuilder builder, object value)
	{
		this.AppendValue(builder, value);
	}
	
	private sealed class TokenEvaluator : NumberSection.MatchEvaluatorBase
	{
		private DurationFormatter owner;
		
		public TokenEvaluator(DurationFormatter owner)
		{
			this.owner = owner;
		}
		
		public string EvaluateToken(System.Text.RegularExpressions.Match match, string text, CharSetMatcher matcher, System.Text.StringBuilder result)
		{
			// The current length of the result becomes the token's start offset. The constructor
			// later replaces the token's text at that offset.
			int start = result.Length;
			switch (text[0])
			{
				case '[':
					// Only text of at least three characters counts as a bracketed unit, and only
					// one may occur in a format. Shorter bracket text falls through and is
					// returned unchanged.
					if (text.Length >= 3)
					{
						if (this.owner.elapsedToken != null)
						{
							throw new System.ArgumentException(StringTable.GetLabel(-535705310));
						}
						text = text.ToLower();
						int length = text.Length - 2;
						this.owner.elapsedToken = this.owner.AddToken(text[1], start, length);
						return text.Substring(1, length);
					}
					break;
				case '0':
				case 'h':
				case 'm':
				case 's':
					text = text.ToLower();
					this.owner.AddToken(text[0], start, text.Length);
					return text;
				case '\n':
					return StringTable.GetLabel(-535705274);
				// Quoted literals lose their quotes, and escaped characters lose their backslash.
				// Repeat markers longer than one character are expanded. An underscore yields
				// null.
				case '"':
					text = text.Substring(1, text.Length - 2);
					break;
				case '\\':
					text = text.Substring(1);
					break;
				case '*':
					if (text.Length > 1)
					{
						text = NumberSection.ExpandRepeat(text);
					}
					break;
				case '_':
					return null;
			}
			
			return text;
		}
	}
	
	private sealed class DurationToken
	{
		internal char Unit;
		internal int Start;
		internal int Length;
		internal double UnitSize;
		internal double Modulus;
		
		public DurationToken(char unit, int start, int length, double unitSize)
		{
			this.Unit = unit;
			this.Start = start;
			this.Length = length;
			this.UnitSize = unitSize;
			this.Modulus = 0.0;
		}
		
		public long ComputeValue(double value)
		{
			double amount;
			if (this.Modulus == 0.0)
			{
				amount = value / this.UnitSize;
			}
			else
			{
				// Without a modulus, the full amount is kept, as for the elapsed token. Otherwise
				// it wraps. For example, 90 minutes with modulus 60 gives 30.
				amount = value / this.UnitSize % this.Modulus;
			}
			
			// Fraction digits are rounded and all other units are truncated. So 59.7 seconds shows
			// as 59, while the fraction digits round up.
			if (this.Unit == '0')
			{
				return (long)System.Math.Round(amount);
			}
			return (long)amount;
		}
	}
}

internal sealed class ChildGroupNode : DependencyNode
{
	private DependencyNode[] parents;
	private ChangeCondition condition;
	
	public ChildGroupNode() {}
	
	public static ChildGroupNode[] EmptyNodes = new ChildGroupNode[0];
	
	/// <summary>
	/// Active when the node has at least one parent, or when it has a condition that is not
	/// inactive.
	/// </summary>
	public bool IsActive()
	{
		if (this.parents != null && this.parents.Length > 0)
		{
			return true;
		}
		return !(this.condition == null || this.condition.IsInactive());
	}
	
	public void SetChildren(DependencyNode[] newParents)
	{
		// Registers with NoNodes when given null, yet stores null in the field. So the parents
		// field may be null or empty.
		this.UpdateParents((newParents == null) ? DependencyNode.NoNodes : newParents);
		this.parents = newParents;
	}
	
	public void Detach()
	{
		DependencyNode[] oldParents = this.parents;
		if (oldParents != null)
		{
			for (int index = oldParents.Length - 1; index >= 0; index--)
			{
				oldParents[index].RemoveDependent(this);
			}
		}
		this.parents = null;
		this.OnDetached();
	}
	
	private void UpdateParents(DependencyNode[] newParents)
	{
		DependencyNode[] oldParents = this.parents;
		
		int newCount = newParents.Length;
		// Adds this node to the new parents before removing it from old parents that are missing
		// from the new set.
		for (int index = 0; index < newCount; index++)
		{
			newParents[index].AddDependent(this);
		}
		
		if (oldParents == null)
		{
			return;
		}
		
		System.Collections.ArrayList newList;
		int oldCount = oldParents.Length;
		if (oldCount < 1)
		{
			return;
		}
		
		if (newCount >= 1)
		{
			// Capacity is 1.5 times the new count, so 4 parents give room for 6.
			newList = new System.Collections.ArrayList(newCount * 3 / 2); // 150%
			for (int index = 0; index < newCount; index++)
			{
				newList.Add(newParents[index]);
			}
		}
		else
		{
			newList = new System.Collections.ArrayList();
		}
		
		for (int index = 0; index < oldCount; index++)
		{
			DependencyNode parent = oldParents[index];
			if (!newList.Contains(parent))
			{
				parent.RemoveDependent(this);
			}
		}
	}
	
	public void Initialize(Expression expression, DependencyNode[] newParents, ChangeCondition changeCondition)
	{
		// Sets the expression, then the parents, then the condition, in that order.
		this.SetExpression(expression);
		this.SetChildren(newParents);
		this.condition = changeCondition;
	}
	
	public void HandleChange(GridKey key, int first, int last, IDrawingCommandSink sink)
	{
		if (this.condition != null)
		{
			// Only a condition that covers the key and the first..last range detaches the node and
			// then notifies the sink.
			if (this.condition.Affects(key, first, last))
			{
				this.Detach();
				this.Notify(sink);
			}
		}
	}
}

[System.Serializable]
internal sealed class CacheException2 : CacheExceptionBase
{
	public CacheException2() {}
	protected CacheException2(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		: base(info, context)
	{}
	public CacheException2(string message)
		: base(message, (System.Exception)null)
	{}
	public CacheException2(string message, System.Exception innerException)
		: base(message, innerException)
	{}
}

internal sealed class FixedUintValue : VersionedBlock
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint value;
	
	/// <summary>
	/// Holds a constant. GetValue always returns it, with a base value of 0 and an upper bound
	/// reported.
	/// </summary>
	internal FixedUintValue(uint value)
	{
		this.value = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public override uint GetValue()
	{
		return this.value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected override bool HasUpperBound()
	{
		return true;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected override uint GetBaseValue()
	{
		return 0u;
	}
}

internal sealed class RatioExpression : CachedValueReader
{
	public RatioExpression(IPivotItemCollection items)
		: base(items)
	{}
	
	public override object ConvertValue(ValuePair pair)
	{
		object referenceValue = this.ReadValue(pair);
		// A missing value for the given pair yields boxed integer 0, not null.
		if (referenceValue == null)
		{
			return 0;
		}
		
		// The denominator is read for the same pair after ClearAll is applied to both sequences.
		// If that value is missing, the result is null.
		object currentValue = this.ReadValue(new ValuePair(SequenceExtensions2.ClearAll(pair.First()), SequenceExtensions2.ClearAll(pair.Second())));
		if (currentValue == null)
		{
			return null;
		}
		// Both values are converted with the invariant culture. A zero denominator gives infinity
		// or NaN under double arithmetic rather than throwing.
		return Convert.ToDouble(referenceValue, System.Globalization.CultureInfo.InvariantCulture) / Convert.ToDouble(currentValue, System.Globalization.CultureInfo.InvariantCulture);
	}
}
