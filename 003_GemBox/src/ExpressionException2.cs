using System;

/// <summary>
/// Expression exception.
/// </summary>
internal sealed class ExpressionException2 : Exception {
    /// <summary>
    /// Initializes a new instance of the <see cref="ExpressionException2"/> class.
    /// </summary>
    public ExpressionException2(string message) : base(message) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ExpressionException2"/> class.
    /// </summary>
    public ExpressionException2(string message, Exception ex) : base(message, ex) {
    }
}
