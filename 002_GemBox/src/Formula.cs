/*
 * Holds one operation and up to three CellValue operands as an immutable value. Parse turns
 * space-separated text into a formula by looking the first token up in OperationNames. FormatText
 * reverses this through NamesByOperation and OperandCounts, while ToString uses FormatStrings
 * instead. Evaluate asks each operand for its value in the given ExpressionContext and combines
 * the results for the operation. OperandCounts and FormatStrings are indexed by the operation's
 * integer value, so those tables must stay in the same order as the enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal readonly struct Formula : IEquatable<Formula>, IFormattable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ExpressionOperation operation;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly CellValue firstOperand;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly CellValue secondOperand;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly CellValue thirdOperand;

    /// <summary>
    /// Unused operands default to an empty CellValue. Equals and GetHashCode still include them, so
    /// two formulas must also agree on unused operands to be equal.
    /// </summary>
    public Formula(ExpressionOperation operation, CellValue first, CellValue second = new CellValue(), CellValue third = new CellValue())
    {
        this.operation = operation;
        firstOperand = first;
        secondOperand = second;
        thirdOperand = third;
    }

    #region Constants

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly char[] Separators = new char[] { ' ' };

    /// <summary>
    /// Keys are resolved strings. The collection initializer throws on a duplicate key during type
    /// initialization, and NamesByOperation needs each operation to appear once because
    /// ToDictionary also throws on duplicates.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly Dictionary<string, ExpressionOperation> OperationNames = new Dictionary<string, ExpressionOperation>()
    {
        { ResourceStrings.ResolveString(1898170381), ExpressionOperation.Unknown },
        { ResourceStrings.ResolveString(1898170375), ExpressionOperation.MultiplyDivide },
        { ResourceStrings.ResolveString(1898170424), ExpressionOperation.AddSubtract },
        { ResourceStrings.ResolveString(1898170417), ExpressionOperation.AddDivide },
        { ResourceStrings.ResolveString(1898170410), ExpressionOperation.IfElse },
        { ResourceStrings.ResolveString(1898170403), ExpressionOperation.AbsoluteValue },
        { ResourceStrings.ResolveString(1898170453), ExpressionOperation.ArcTan },
        { ResourceStrings.ResolveString(1898170447), ExpressionOperation.CosineArcTan },
        { ResourceStrings.ResolveString(1898170434), ExpressionOperation.Cosine },
        { ResourceStrings.ResolveString(1898170484), ExpressionOperation.MaximumValue },
        { ResourceStrings.ResolveString(1898411590), ExpressionOperation.MinimumValue },
        { ResourceStrings.ResolveString(1898170478), ExpressionOperation.Modulo },
        { ResourceStrings.ResolveString(1898170464), ExpressionOperation.PinTo },
        { ResourceStrings.ResolveString(1898170522), ExpressionOperation.SineArcTan },
        { ResourceStrings.ResolveString(1898170509), ExpressionOperation.Sine },
        { ResourceStrings.ResolveString(1898170503), ExpressionOperation.SquareRoot },
        { ResourceStrings.ResolveString(1898341528), ExpressionOperation.Tangent },
        { ResourceStrings.ResolveString(1898170554), ExpressionOperation.LiteralValue },
    };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly Dictionary<ExpressionOperation, string> NamesByOperation = OperationNames.ToDictionary(a => a.Value, a => a.Key);

    /// <summary>
    /// Gives the number of operands FormatText prints for each operation, indexed by the
    /// operation's integer value. The eighteen entries pair with OperationNames in listing order:
    /// for instance, the sixth entry, 1, goes with AbsoluteValue, and Evaluate also reads one
    /// operand for it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly int[] OperandCounts =
    {
        3, 3, 3, 3, 3, 1, 2, 3, 2, 2, 2, 3, 3, 3, 2, 1, 2, 1
    };

    /// <summary>
    /// Composite format strings for ToString, one per operation and indexed the same way as
    /// OperandCounts. Each receives the three operand strings as arguments 0 to 2.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly string[] FormatStrings = new string[]
    {
        ResourceStrings.ResolveString(1898170540),
        ResourceStrings.ResolveString(1898170586),
        ResourceStrings.ResolveString(1898170562),
        ResourceStrings.ResolveString(1898170602),
        ResourceStrings.ResolveString(1898170642),
        ResourceStrings.ResolveString(1898170676),
        ResourceStrings.ResolveString(1898170667),
        ResourceStrings.ResolveString(1898170707),
        ResourceStrings.ResolveString(1898170734),
        ResourceStrings.ResolveString(1898170779),
        ResourceStrings.ResolveString(1898170759),
        ResourceStrings.ResolveString(1898170803),
        ResourceStrings.ResolveString(1898170829),
        ResourceStrings.ResolveString(1898171933),
        ResourceStrings.ResolveString(1898171960),
        ResourceStrings.ResolveString(1898171941),
        ResourceStrings.ResolveString(1898171989),
        ResourceStrings.ResolveString(1898316815)
    };

    #endregion

    public ExpressionOperation GetOperation()
    {
        return operation;
    }

    public CellValue GetFirstOperand()
    {
        return firstOperand;
    }

    public CellValue GetSecondOperand()
    {
        return secondOperand;
    }

    public CellValue GetThirdOperand()
    {
        return thirdOperand;
    }

    public static Formula Parse(string text)
    {
        // Runs of spaces collapse because empty entries are removed, so "a  b" gives two tokens.
        // The first token must be a key of OperationNames or the lookup throws
        // KeyNotFoundException, and a second token must exist or the index throws. Tokens past the
        // fourth are ignored, and a missing third or fourth token reaches CellValue.Parse as null.
        string[] parts = text.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
        return new Formula(OperationNames[parts[0]], CellValue.Parse(parts[1]), CellValue.Parse(parts.Length > 2 ? parts[2] : null), CellValue.Parse(parts.Length > 3 ? parts[3] : null));
    }

    public string FormatText()
    {
        string name = NamesByOperation[GetOperation()];
        // The operand count picks how many operands follow the name, each preceded by the same
        // resolved separator. For example, a count of 2 writes name, separator, first, separator,
        // second, and the third operand is left out even if it is set.
        switch (OperandCounts[(int)GetOperation()])
        {
            case 1:
                return $"{name}{ResourceStrings.ResolveString(1898437289)}{GetFirstOperand()}";
            case 2:
                return $"{name}{ResourceStrings.ResolveString(1898437289)}{GetFirstOperand()}{ResourceStrings.ResolveString(1898437289)}{GetSecondOperand()}";
            case 3:
                return $"{name}{ResourceStrings.ResolveString(1898437289)}{GetFirstOperand()}{ResourceStrings.ResolveString(1898437289)}{GetSecondOperand()}{ResourceStrings.ResolveString(1898437289)}{GetThirdOperand()}";
            default:
                throw new System.InvalidOperationException();
        }
    }

    #region Compute

    public double Evaluate(ExpressionContext context)
    {
        // Every operand an operation uses is evaluated before the results are combined, in
        // first-to-third order, including the branch that IfElse discards. Division follows double
        // rules, so a zero divisor yields infinity or NaN rather than an exception.
        switch (GetOperation())
        {
            case ExpressionOperation.MultiplyDivide:
                {
                    double first = GetFirstOperand().Evaluate(context);
                    double second = GetSecondOperand().Evaluate(context);
                    double third = GetThirdOperand().Evaluate(context);
                    return first * second / third;
                }
            case ExpressionOperation.AddSubtract:
                {
                    double first = GetFirstOperand().Evaluate(context);
                    double second = GetSecondOperand().Evaluate(context);
                    double third = GetThirdOperand().Evaluate(context);
                    return first + second - third;
                }
            case ExpressionOperation.AddDivide:
                {
                    double first = GetFirstOperand().Evaluate(context);
                    double second = GetSecondOperand().Evaluate(context);
                    double third = GetThirdOperand().Evaluate(context);
                    return (first + second) / third;
                }
            case ExpressionOperation.IfElse:
                {
                    double condition = GetFirstOperand().Evaluate(context);
                    double whenTrue = GetSecondOperand().Evaluate(context);
                    double whenFalse = GetThirdOperand().Evaluate(context);
                    // Only a strictly positive condition picks whenTrue, while zero, negatives and
                    // NaN pick whenFalse.
                    return (condition > 0.0) ? whenTrue : whenFalse;
                }
            case ExpressionOperation.AbsoluteValue:
                {
                    double value = GetFirstOperand().Evaluate(context);
                    // Example: -2.5 gives 2.5, and NaN fails the comparison and comes back as NaN.
                    return (value >= 0.0) ? value : (0.0 - value);
                }
            case ExpressionOperation.ArcTan:
                {
                    // The first operand is x and the second is y, while Math.Atan2 takes y first.
                    // For example, x 0 and y 1 give π/2, which scales to about 5,400,000.
                    double x = GetFirstOperand().Evaluate(context);
                    double y = GetSecondOperand().Evaluate(context);
                    return ToScaledAngle(Math.Atan2(y, x));
                }
            case ExpressionOperation.CosineArcTan:
                {
                    // Example: value 10, x 3 and y 4 give 10 × 3/5 = 6, and SineArcTan with the
                    // same inputs gives 8.
                    double value = GetFirstOperand().Evaluate(context);
                    double x = GetSecondOperand().Evaluate(context);
                    double y = GetThirdOperand().Evaluate(context);
                    return value * Math.Cos(Math.Atan2(y, x));
                }
            case ExpressionOperation.Cosine:
                {
                    // The angle operand is in the scaled unit and is converted back to radians
                    // before Math.Cos.
                    double value = GetFirstOperand().Evaluate(context);
                    double angle = GetSecondOperand().Evaluate(context);
                    return value * Math.Cos(FromScaledAngle(angle));
                }
            case ExpressionOperation.MaximumValue:
                {
                    double first = GetFirstOperand().Evaluate(context);
                    double second = GetSecondOperand().Evaluate(context);
                    // When either operand is NaN the comparison is false and second is returned,
                    // and MinimumValue behaves the same way.
                    return (first > second) ? first : second;
                }
            case ExpressionOperation.MinimumValue:
                {
                    double first = GetFirstOperand().Evaluate(context);
                    double second = GetSecondOperand().Evaluate(context);
                    return (first < second) ? first : second;
                }
            case ExpressionOperation.Modulo:
                {
                    // Returns the length of the vector made of the three operands. For example, 2,
                    // 3 and 6 give √(4 + 9 + 36) = 7.
                    double first = GetFirstOperand().Evaluate(context);
                    double second = GetSecondOperand().Evaluate(context);
                    double third = GetThirdOperand().Evaluate(context);
                    return Math.Sqrt(first * first + second * second + third * third);
                }
            case ExpressionOperation.PinTo:
                {
                    // Minimum is tested first, so when minimum exceeds maximum, a value below
                    // minimum returns minimum and any other value above maximum returns maximum.
                    // For example, min 10, max 5 and value 7 give 5.
                    double minimum = GetFirstOperand().Evaluate(context);
                    double value = GetSecondOperand().Evaluate(context);
                    double maximum = GetThirdOperand().Evaluate(context);
                    if (value < minimum)
                    {
                        return minimum;
                    }
                    return (value > maximum) ? maximum : value;
                }
            case ExpressionOperation.SineArcTan:
                {
                    double value = GetFirstOperand().Evaluate(context);
                    double x = GetSecondOperand().Evaluate(context);
                    double y = GetThirdOperand().Evaluate(context);
                    return value * Math.Sin(Math.Atan2(y, x));
                }
            case ExpressionOperation.Sine:
                {
                    double value = GetFirstOperand().Evaluate(context);
                    double angle = GetSecondOperand().Evaluate(context);
                    return value * Math.Sin(FromScaledAngle(angle));
                }
            case ExpressionOperation.SquareRoot:
                {
                    // Negative input gives NaN from Math.Sqrt, not an exception.
                    double value = GetFirstOperand().Evaluate(context);
                    return Math.Sqrt(value);
                }
            case ExpressionOperation.Tangent:
                {
                    double value = GetFirstOperand().Evaluate(context);
                    double angle = GetSecondOperand().Evaluate(context);
                    return value * Math.Tan(FromScaledAngle(angle));
                }
            case ExpressionOperation.LiteralValue:
                {
                    double value = GetFirstOperand().Evaluate(context);
                    return value;
                }
            default:
                // Reached for Unknown and for any operation without a case.
                throw new System.InvalidOperationException();
        }
    }

    /// <summary>
    /// ToScaledAngle and FromScaledAngle multiply and divide by the same factor, so they invert
    /// each other up to rounding. One radian is about 3,437,746.77 units.
    /// </summary>
    private static double ToScaledAngle(double radians)
    {
        return 3437746.770784939 * radians;
    }

    internal static double FromScaledAngle(double angle)
    {
        return angle / 3437746.770784939;
    }

    /// <summary>
    /// Example: 72 points give 914,400, and EmuToPoints divides by the same 12700.
    /// </summary>
    internal static double PointsToEmu(double points)
    {
        return 12700.0 * points;
    }

    internal static double EmuToPoints(double emu)
    {
        return emu / 12700.0;
    }

    #endregion

    #region Object

    /// <summary>
    /// Hashes the same four parts that Equals compares, so equal formulas get equal hash codes.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(
            (int)GetOperation(),
            GetFirstOperand().GetHashCode(),
            GetSecondOperand().GetHashCode(),
            GetThirdOperand().GetHashCode());
    }

    public bool Equals(Formula other)
    {
        if (GetOperation() == other.GetOperation() && GetFirstOperand().Equals(other.GetFirstOperand()) && GetSecondOperand().Equals(other.GetSecondOperand()))
        {
            return GetThirdOperand().Equals(other.GetThirdOperand());
        }
        return false;
    }

    public override bool Equals(object obj)
    {
        if (obj is Formula)
        {
            Formula other = (Formula)obj;
            return Equals(other);
        }
        return false;
    }

    public override string ToString()
    {
        return ToString(null, null);
    }

    /// <summary>
    /// The format and provider are passed through to each operand, while the operation's
    /// FormatStrings entry, not NamesByOperation, sets the layout.
    /// </summary>
    public string ToString(string format, IFormatProvider formatProvider)
    {
        return string.Format(formatProvider, FormatStrings[(int)GetOperation()], GetFirstOperand().ToString(format, formatProvider), GetSecondOperand().ToString(format, formatProvider), GetThirdOperand().ToString(format, formatProvider));
    }

    /// <summary>
    /// Formula is a struct, so neither side can be null and == reduces to the field-by-field
    /// Equals.
    /// </summary>
    public static bool operator ==(Formula left, Formula right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(Formula left, Formula right)
    {
        return !(left == right);
    }

    #endregion
}
