using System;

/// <summary>
/// Expression exception.
/// </summary>
internal sealed class ExpressionException2 : Exception {
    /// <summary>
    /// Initializes a new instance of the <see cref="ExpressionException2"/> class.
    /// </summary>
    public ExpressionException2(string a) : base(a) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ExpressionException2"/> class.
    /// </summary>
    public ExpressionException2(string a, Exception ex) : base(a, ex) {
    }
}
