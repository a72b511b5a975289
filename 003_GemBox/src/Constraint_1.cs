/*
 * Generic validators that judge a value only through CompareTo or a delegate. Each subclass
 * supplies IsSatisfied and DescribeExpected. Check runs the test and returns the value unchanged,
 * so a call can validate inline. On failure, Check throws InvalidDataException; the message joins
 * the constraint name, the rejected value and the subclass's expected-value text using table
 * labels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

internal abstract partial class Constraint<T0> where T0 : IComparable<T0>
{
	/// <summary>
	/// Used as the first part of the failure message built in Check.
	/// </summary>
	private readonly string name;

	public Constraint(string name)
	{
		this.name = name;
	}

	public abstract bool IsSatisfied(T0 value);

	protected abstract string DescribeExpected();

	public string GetName()
	{
		return this.name;
	}

	public T0 Check(T0 value)
	{
		if (!this.IsSatisfied(value))
		{
			// The handler arguments are size hints of 22 literal characters and 3 formatted holes;
			// the buffer grows if the labels are longer.
			DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new DefaultInterpolatedStringHandler(22, 3);
			defaultInterpolatedStringHandler.AppendFormatted(this.GetName());
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetLabel(-535149232));
			defaultInterpolatedStringHandler.AppendFormatted<T0>(value);
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetLabel(-535621664));
			defaultInterpolatedStringHandler.AppendFormatted(this.DescribeExpected());
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetLabel(-535607933));
			throw new InvalidDataException(defaultInterpolatedStringHandler.ToStringAndClear());
		}
		return value;
	}

	internal sealed partial class UnspecifiedConstraint : Constraint<T0>
	{
		public UnspecifiedConstraint(string name) : base(name)
		{
		}

		protected override string DescribeExpected()
		{
			return StringTable.GetLabel(-535149292);
		}
	}

	/// <summary>
	/// Strict lower bound: with threshold 5, the value 5 fails and 6 passes.
	/// </summary>
	internal sealed class GreaterThanConstraint : Constraint<T0>
	{
		private readonly T0 threshold;

		public GreaterThanConstraint(string name, T0 minimum) : base(name)
		{
			this.threshold = minimum;
		}

		public T0 GetThreshold()
		{
			return this.threshold;
		}

		public override bool IsSatisfied(T0 value)
		{
			return value.CompareTo(this.GetThreshold()) > 0;
		}

		protected override string DescribeExpected()
		{
			DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new DefaultInterpolatedStringHandler(4, 1);
			// Uses the same prefix label as AtLeastConstraint and the range constraints.
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetLabel(-535149060));
			defaultInterpolatedStringHandler.AppendFormatted<T0>(this.GetThreshold());
			return defaultInterpolatedStringHandler.ToStringAndClear();
		}
	}

	/// <summary>
	/// Strict upper bound: with threshold 5, the value 5 fails and 4 passes.
	/// </summary>
	internal sealed class LessThanConstraint : Constraint<T0>
	{
		private readonly T0 threshold;

		public LessThanConstraint(string name, T0 maximum) : base(name)
		{
			this.threshold = maximum;
		}

		public T0 GetThreshold()
		{
			return this.threshold;
		}

		public override bool IsSatisfied(T0 value)
		{
			return value.CompareTo(this.GetThreshold()) < 0;
		}

		protected override string DescribeExpected()
		{
			DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new DefaultInterpolatedStringHandler(4, 1);
			// Uses the same prefix label as AtMostConstraint.
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetLabel(-535149250));
			defaultInterpolatedStringHandler.AppendFormatted<T0>(this.GetThreshold());
			return defaultInterpolatedStringHandler.ToStringAndClear();
		}
	}

	/// <summary>
	/// Both ends are inclusive: with bounds 1 and 10, both 1 and 10 pass, while 0 and 11 fail. If
	/// lower exceeds upper, no value can pass.
	/// </summary>
	internal sealed class InRangeConstraint : Constraint<T0>
	{
		private readonly T0 lower;

		private readonly T0 upper;

		public InRangeConstraint(string name, T0 minimum, T0 maximum) : base(name)
		{
			this.lower = minimum;
			this.upper = maximum;
		}

		public T0 GetLower()
		{
			return this.lower;
		}

		public T0 GetUpper()
		{
			return this.upper;
		}

		public override bool IsSatisfied(T0 value)
		{
			// Values below the lower bound are rejected before the upper bound is looked at.
			if (value.CompareTo(this.GetLower()) < 0)
			{
				return false;
			}
			return value.CompareTo(this.GetUpper()) <= 0;
		}

		protected override string DescribeExpected()
		{
			DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new DefaultInterpolatedStringHandler(10, 2);
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetLabel(-535149060));
			defaultInterpolatedStringHandler.AppendFormatted<T0>(this.GetLower());
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetLabel(-535149065));
			defaultInterpolatedStringHandler.AppendFormatted<T0>(this.GetUpper());
			return defaultInterpolatedStringHandler.ToStringAndClear();
		}
	}

	/// <summary>
	/// Accepts every value, so Check on it never throws.
	/// </summary>
	internal sealed class AnyConstraint : Constraint<T0>
	{
		public AnyConstraint(string name) : base(name)
		{
		}

		public override bool IsSatisfied(T0 value)
		{
			return true;
		}

		protected override string DescribeExpected()
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Both ends are exclusive: with bounds 1 and 10, both 1 and 10 fail and 2 passes. If lower is
	/// not below upper by at least one step, nothing passes.
	/// </summary>
	internal sealed class ExclusiveRangeConstraint : Constraint<T0>
	{
		private readonly T0 lower;

		private readonly T0 upper;

		public ExclusiveRangeConstraint(string name, T0 minimum, T0 maximum) : base(name)
		{
			this.lower = minimum;
			this.upper = maximum;
		}

		public T0 GetLower()
		{
			return this.lower;
		}

		public T0 GetUpper()
		{
			return this.upper;
		}

		public override bool IsSatisfied(T0 value)
		{
			if (value.CompareTo(this.GetLower()) <= 0)
			{
				return false;
			}
			return value.CompareTo(this.GetUpper()) < 0;
		}

		protected override string DescribeExpected()
		{
			// Produces the same text as InRangeConstraint, because both use the same two labels.
			DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new DefaultInterpolatedStringHandler(10, 2);
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetLabel(-535149060));
			defaultInterpolatedStringHandler.AppendFormatted<T0>(this.GetLower());
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetLabel(-535149065));
			defaultInterpolatedStringHandler.AppendFormatted<T0>(this.GetUpper());
			return defaultInterpolatedStringHandler.ToStringAndClear();
		}
	}

	/// <summary>
	/// Equality is decided by CompareTo returning 0, not by Equals. For double, NaN therefore
	/// matches NaN, since double.CompareTo orders NaN equal to itself.
	/// </summary>
	internal sealed class EqualsConstraint : Constraint<T0>
	{
		private readonly T0 expected;

		public EqualsConstraint(string name, T0 value) : base(name)
		{
			this.expected = value;
		}

		public T0 GetValue()
		{
			return this.expected;
		}

		public override bool IsSatisfied(T0 value)
		{
			return value.CompareTo(this.GetValue()) == 0;
		}

		protected override string DescribeExpected()
		{
			DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new DefaultInterpolatedStringHandler(9, 1);
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetLabel(-535149084));
			defaultInterpolatedStringHandler.AppendFormatted<T0>(this.GetValue());
			return defaultInterpolatedStringHandler.ToStringAndClear();
		}
	}

	/// <summary>
	/// Inclusive upper bound: with threshold 5, the value 5 passes and 6 fails.
	/// </summary>
	internal sealed class AtMostConstraint : Constraint<T0>
	{
		private readonly T0 threshold;

		public AtMostConstraint(string name, T0 maximum) : base(name)
		{
			this.threshold = maximum;
		}

		public T0 GetThreshold()
		{
			return this.threshold;
		}

		public override bool IsSatisfied(T0 value)
		{
			return value.CompareTo(this.GetThreshold()) <= 0;
		}

		protected override string DescribeExpected()
		{
			DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new DefaultInterpolatedStringHandler(4, 1);
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetLabel(-535149250));
			defaultInterpolatedStringHandler.AppendFormatted<T0>(this.GetThreshold());
			return defaultInterpolatedStringHandler.ToStringAndClear();
		}
	}

	/// <summary>
	/// The whole test is the stored delegate. Its description is empty, so the failure message
	/// shows only the name and the value.
	/// </summary>
	internal sealed class PredicateConstraint : Constraint<T0>
	{
		private readonly Func<T0, bool> predicate;

		public PredicateConstraint(string name, Func<T0, bool> function) : base(name)
		{
			this.predicate = function;
		}

		public Func<T0, bool> GetPredicate()
		{
			return this.predicate;
		}

		public override bool IsSatisfied(T0 value)
		{
			return this.GetPredicate().Invoke(value);
		}

		protected override string DescribeExpected()
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// A linear scan that compares each allowed value with CompareTo; an empty list rejects every
	/// value.
	/// </summary>
	internal sealed class OneOfConstraint : Constraint<T0>
	{
		private readonly IList<T0> values;

		public OneOfConstraint(string name, params T0[] allowedValues) : base(name)
		{
			// A params array is stored as given, so if a caller passes its own array, later
			// changes to that array affect this constraint.
			this.values = allowedValues;
		}

		public IList<T0> GetValues()
		{
			return this.values;
		}

		public override bool IsSatisfied(T0 value)
		{
			return this.GetValues().Any<T0>(v => value.CompareTo(v) == 0);
		}

		protected override string DescribeExpected()
		{
			// Lists the allowed values, joined with the same separator label that Check places
			// after the rejected value.
			return StringTable.GetLabel(-535149271) + FormatHelper.JoinItems(this.GetValues(), StringTable.GetLabel(-535621664), new bool?());
		}
	}

	/// <summary>
	/// Inclusive lower bound: with threshold 5, the value 5 passes and 4 fails.
	/// </summary>
	internal sealed class AtLeastConstraint : Constraint<T0>
	{
		private readonly T0 threshold;

		public AtLeastConstraint(string name, T0 minimum) : base(name)
		{
			this.threshold = minimum;
		}

		public T0 GetThreshold()
		{
			return this.threshold;
		}

		public override bool IsSatisfied(T0 value)
		{
			return value.CompareTo(this.GetThreshold()) >= 0;
		}

		protected override string DescribeExpected()
		{
			DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new DefaultInterpolatedStringHandler(4, 1);
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetLabel(-535149060));
			defaultInterpolatedStringHandler.AppendFormatted<T0>(this.GetThreshold());
			return defaultInterpolatedStringHandler.ToStringAndClear();
		}
	}
}
