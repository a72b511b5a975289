/*
 * A DataValue whose literal value is never stored but produced by calling a delegate whenever it
 * is needed. The raw-value, formatting, matrix and interface accessors each invoke the factory
 * anew, and equality and hashing compare freshly computed results.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// Represents a literal value that is computed each time it is requested.
internal sealed class DeferredValue : DataValue, IValueProvider2
{
    /// <summary>
    /// Called on every read and never cached, so successive reads may yield different objects.
    /// </summary>
    private readonly Func<object> valueFactory;

    public DeferredValue(Func<object> valueFactory)
    {
        this.valueFactory = valueFactory;
    }

    public override FormulaTokenKind __n515aeffa615272663cf5f324()
    {
        return FormulaTokenKind.Literal;
    }

    internal override void __n25117ecadde28658a781c3e4(StringBuilder builder, bool option1, bool option2, EvaluationContext2 context)
    {
        // Formatting goes through a LiteralExpression built around the value computed at this
        // moment.
        new LiteralExpression(this.valueFactory()).__n25117ecadde28658a781c3e4(builder, option1, option2, context);
    }

    public override object GetRawValue(EvaluationContext2 context)
    {
        return this.valueFactory();
    }

    public override CompiledNode AsEnumerable(EvaluationContext2 context)
    {
        return new ObjectMatrix(this.valueFactory());
    }

    public override DataValue __n29df70754faffc281e533d15(EvaluationContext2 context)
    {
        return this;
    }

    public override System.Collections.Generic.IEnumerable<DataValue> GetChildren()
    {
        // Has no child values, so it is a leaf.
        yield break;
    }

    private bool ValueEquals(DeferredValue other)
    {
        // Instances are equal when both factories' current results match by object.Equals, even if
        // the delegates differ.
        return object.Equals(this.valueFactory(), other.valueFactory());
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        if (object.ReferenceEquals(this, obj))
            return true;

        var other = obj as DeferredValue;

        return other != null && this.ValueEquals(other);
    }

    public override int GetHashCode()
    {
        // Hashes the same freshly computed value that Equals compares, keeping equal instances'
        // hashes consistent at any given moment.
        return 47 * HashExtensions.SafeHashCode(this.valueFactory());
    }

    object IValueProvider2.__n7f35e8794a033acd99e1836d()
    {
        return this.valueFactory();
    }
}
