/*
 * Checks values against a named rule and reports failures as InvalidDataException. Validate calls
 * the subclass's IsValid; on failure it throws with a message built from the rule name, the value
 * and DescribeRule, and otherwise it returns the value, so a check can be written inline. The
 * nested subclasses implement single-bound, two-bound, equality, membership and predicate rules,
 * and the comparing ones go through IComparable<T0>.CompareTo rather than Equals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal abstract partial class Validator<T0> where T0 : IComparable<T0>
{
    private readonly string name;

    public Validator(string ruleName)
    {
        name = ruleName;
    }

    public string GetName()
    {
        return name;
    }
    public T0 Validate(T0 value)
    {
        if (!IsValid(value))
        {
            // DescribeRule is called only on failure, so its string is built only when the
            // exception is thrown.
            throw new InvalidDataException($"{GetName()}{ResourceStrings.GetString(-1864750382)}{value}{ResourceStrings.GetString(-1865244128)}{DescribeRule()}{ResourceStrings.GetString(-1865223385)}");
        }
        return value;
    }
    /// <summary>
    /// When T0 is a reference type, the comparison validators need a non-null value, because they
    /// call CompareTo on it.
    /// </summary>
    public abstract bool IsValid(T0 value);
    protected abstract string DescribeRule();

    internal sealed class AlwaysValid : Validator<T0>
    {
        /// <summary>
        /// Validate never throws for this rule, and its rule description is empty.
        /// </summary>
        public AlwaysValid(string ruleName) : base(ruleName)
        {
        }
        public override bool IsValid(T0 value)
        {
            return true;
        }
        protected override string DescribeRule()
        {
            return string.Empty;
        }
    }
    internal sealed class PredicateValidator : Validator<T0>
    {
        private readonly Func<T0, bool> predicate;
        public PredicateValidator(string ruleName, Func<T0, bool> test) : base(ruleName)
        {
            predicate = test;
        }
        public Func<T0, bool> GetPredicate()
        {
            return predicate;
        }
        public override bool IsValid(T0 value)
        {
            // The delegate alone decides validity; the rule description is empty, so failure
            // messages carry only the name and the value.
            return GetPredicate().Invoke(value);
        }
        protected override string DescribeRule()
        {
            return string.Empty;
        }
    }
    internal sealed class LessThanOrEqualValidator : Validator<T0>
    {
        private readonly T0 bound;
        public LessThanOrEqualValidator(string ruleName, T0 limit) : base(ruleName)
        {
            bound = limit;
        }

        public T0 GetBound()
        {
            return bound;
        }
        public override bool IsValid(T0 value)
        {
            // Inclusive bound: with bound 10, 10 passes and 11 fails.
            return value.CompareTo(GetBound()) <= 0;
        }
        protected override string DescribeRule()
        {
            return $"{ResourceStrings.GetString(-1864750348)}{GetBound()}";
        }
    }
    internal sealed class GreaterThanValidator : Validator<T0>
    {
        private readonly T0 bound;
        public GreaterThanValidator(string ruleName, T0 limit) : base(ruleName)
        {
            bound = limit;
        }
        public T0 GetBound()
        {
            return bound;
        }
        public override bool IsValid(T0 value)
        {
            // Exclusive bound: with bound 0, 1 passes and 0 fails.
            return value.CompareTo(GetBound()) > 0;
        }
        protected override string DescribeRule()
        {
            return $"{ResourceStrings.GetString(-1864750410)}{GetBound()}";
        }
    }
    internal sealed class RangeValidator : Validator<T0>
    {
        private readonly T0 lower;
        private readonly T0 upper;
        public RangeValidator(string ruleName, T0 min, T0 max) : base(ruleName)
        {
            lower = min;
            upper = max;
        }

        public T0 GetLower()
        {
            return lower;
        }
        public T0 GetUpper()
        {
            return upper;
        }
        public override bool IsValid(T0 value)
        {
            // Inclusive at both ends: with lower 1 and upper 10, both 1 and 10 pass while 0 and 11
            // fail. When lower exceeds upper, no value passes.
            return value.CompareTo(GetLower()) >= 0 && !(value.CompareTo(GetUpper()) > 0);
        }
        protected override string DescribeRule()
        {
            return $"{ResourceStrings.GetString(-1864750410)}{GetLower()}{ResourceStrings.GetString(-1864750405)}{GetUpper()}";
        }
    }
    internal sealed class GreaterOrEqualValidator : Validator<T0>
    {
        private readonly T0 bound;
        public GreaterOrEqualValidator(string ruleName, T0 limit) : base(ruleName)
        {
            bound = limit;
        }
        public T0 GetBound()
        {
            return bound;
        }
        public override bool IsValid(T0 value)
        {
            // Inclusive bound: with bound 0, 0 passes and -1 fails.
            return value.CompareTo(GetBound()) >= 0;
        }
        protected override string DescribeRule()
        {
            return $"{ResourceStrings.GetString(-1864750410)}{GetBound()}";
        }
    }
    internal sealed class LessThanValidator : Validator<T0>
    {
        private readonly T0 bound;
        public LessThanValidator(string ruleName, T0 limit) : base(ruleName)
        {
            bound = limit;
        }
        public T0 GetBound()
        {
            return bound;
        }
        public override bool IsValid(T0 value)
        {
            // Exclusive bound: with bound 10, 9 passes and 10 fails.
            return value.CompareTo(GetBound()) < 0;
        }
        protected override string DescribeRule()
        {
            return $"{ResourceStrings.GetString(-1864750348)}{GetBound()}";
        }
    }
    internal sealed class ExclusiveRangeValidator : Validator<T0>
    {
        private readonly T0 lower;
        private readonly T0 upper;
        public ExclusiveRangeValidator(string ruleName, T0 min, T0 max) : base(ruleName)
        {
            lower = min;
            upper = max;
        }
        public T0 GetLower()
        {
            return lower;
        }
        public T0 GetUpper()
        {
            return upper;
        }
        public override bool IsValid(T0 value)
        {
            // Exclusive at both ends: with lower 1 and upper 10, the integers 2 to 9 pass while 1
            // and 10 fail; adjacent integer bounds such as 1 and 2 admit no integer.
            return value.CompareTo(GetLower()) > 0 && value.CompareTo(GetUpper()) < 0;
        }
        protected override string DescribeRule()
        {
            return $"{ResourceStrings.GetString(-1864750410)}{GetLower()}{ResourceStrings.GetString(-1864750405)}{GetUpper()}";
        }
    }
    internal sealed partial class DescribedValidator : Validator<T0>
    {
        public DescribedValidator(string ruleName) : base(ruleName)
        {
        }
        protected override string DescribeRule()
        {
            // Returns the same resource text whatever the rule name.
            return ResourceStrings.GetString(-1864750434);
        }
    }
    internal sealed class EqualityValidator : Validator<T0>
    {
        private readonly T0 expected;
        public EqualityValidator(string ruleName, T0 value) : base(ruleName)
        {
            expected = value;
        }
        public T0 GetValue()
        {
            return expected;
        }
        public override bool IsValid(T0 value)
        {
            // Uses CompareTo rather than Equals, so equality follows the type's ordering; for
            // double, NaN compares equal to NaN here.
            return value.CompareTo(GetValue()) == 0;
        }
        protected override string DescribeRule()
        {
            return $"{ResourceStrings.GetString(-1864750418)}{GetValue()}";
        }
    }
    internal sealed class ListMembershipValidator : Validator<T0>
    {
        private readonly IList<T0> allowed;
        public ListMembershipValidator(string ruleName, params T0[] values) : base(ruleName)
        {
            // Keeps the params array as given, so a caller that passes its own array and later
            // changes it also changes the allowed set.
            allowed = values;
        }
        public IList<T0> GetAllowed()
        {
            return allowed;
        }
        public override bool IsValid(T0 value)
        {
            // A linear scan using CompareTo; an empty list rejects every value.
            return GetAllowed().Any<T0>(item => value.CompareTo(item) == 0);
        }
        protected override string DescribeRule()
        {
            // The message lists every allowed value, joined with the same separator resource that
            // Validate places between the value and the rule.
            return ResourceStrings.GetString(-1864750343) + StringFormatter.Join<T0>(GetAllowed(), ResourceStrings.GetString(-1865244128), default(bool?));
        }
    }
}
