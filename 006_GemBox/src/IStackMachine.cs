using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

/// <summary>Interface for working with type 4 functions (i.e. PostScript functions).</summary>
internal interface IStackMachine
{
    /// <summary>
    /// These three take the raw token, while every other member works only on values already on the
    /// stack.
    /// </summary>
    void Unknown(ContentItem simpleNameString);
    void Number(ContentItem numberNameString);
    void Expression(ContentItem expressionNameString);

    void Add();
    void Subtract();
    void Multiply();
    void Divide();
    void IntegerDivide();
    void Modulo();

    void Negate();
    void Absolute();
    void ceiling();
    void floor();
    void round();
    void truncate();
    void SquareRoot();
    void Sine();
    void Cosine();
    void ArcTangent();
    void Exponent();
    void NaturalLog();
    void Log();
    void ConvertToInteger();
    void ConvertToReal();

    void Equal();
    void NotEqual();
    void GreaterThan();
    void GreaterOrEqual();
    void LessThan();
    void LessOrEqual();

    void And();
    void Or();
    void Xor();
    void Not();
    void bitshift();

    void True();
    void @false();

    /// <summary>
    /// If and ifelse pop the condition and the procedure or procedures from the stack before one
    /// branch runs.
    /// </summary>
    void If();
    void ifelse();

    void Pop();
    void Exchange();
    void Duplicate();
    void Copy();
    /// <summary>
    /// Index, Copy and Roll take their counts from the stack, so the count operand must be pushed
    /// before calling them.
    /// </summary>
    void index();
    void Roll();
}
