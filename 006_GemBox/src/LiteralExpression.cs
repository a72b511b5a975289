/*
 * Wraps one constant value as a formula node that reports itself as a literal token, has no
 * children and evaluates to itself or to its raw value. It can also write the value back as
 * formula text. Equality and hashing go by the wrapped value.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class LiteralExpression : DataValue, IValueProvider2
{
  private readonly object value;

  public LiteralExpression(object value)
  {
    this.value = value;
  }

  [SpecialName]
  public override FormulaTokenKind __n515aeffa615272663cf5f324()
  {
    return FormulaTokenKind.Literal;
  }

  internal override void __n25117ecadde28658a781c3e4(StringBuilder builder, bool needsSpace, bool addSpace, EvaluationContext2 context)
  {
    // The leading space is written only when both flags are set.
    if (needsSpace && addSpace)
      builder.Append(' ');

    // A null value adds no text beyond that optional space.
    if (value == null)
    {
      return;
    }
    else if (value is string)
    {
      builder.Append('"');
      string text1 = (string) value;
      for (int index = 0; index < text1.Length; ++index)
      {
        char ch = text1[index];
        // A double quote inside the text is doubled to escape it, so a"b is written as "a""b".
        if ((int) ch == 34)
          builder.Append('"');
        builder.Append(ch);
      }
      builder.Append('"');
    }
    else if (value is System.IFormattable)
    {
      // Numbers and other formattable values use the default culture, so the output does not
      // depend on the current thread's culture.
      builder.Append(((System.IFormattable) value).ToString((string) null, LocalizedKeyRegistry.DefaultCulture));
    }
    else
    {
      builder.Append(value.ToString());
    }
  }

  public override object GetRawValue(EvaluationContext2 context)
  {
    return value;
  }

  public override CompiledNode AsEnumerable(EvaluationContext2 context)
  {
    return new ObjectMatrix(value);
  }

  public override DataValue __n29df70754faffc281e533d15(EvaluationContext2 context)
  {
    // A literal needs no computing, so evaluation returns the node itself.
    return this;
  }

  public override IEnumerable<DataValue> GetChildren()
  {
    yield break;
  }

  private bool EqualsCore(LiteralExpression other)
  {
    return object.Equals(value, other.value);
  }

  public override bool Equals(object obj)
  {
    if (obj == null)
      return false;
    if ((object) this == obj)
      return true;
    LiteralExpression other = obj as LiteralExpression;
    if (other != null)
      return this.EqualsCore(other);
    return false;
  }

  public override int GetHashCode()
  {
    // Equal values give equal hashes, which keeps hashing in line with Equals.
    return 47 * HashExtensions.SafeHashCode<object>(this.value);
  }

  object IValueProvider2.__n7f35e8794a033acd99e1836d()
  {
    return this.value;
  }
}
