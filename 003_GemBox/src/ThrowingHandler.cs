/*
 * An IImageMixer whose evaluation always fails with a message fixed at construction.
 */
using System.Runtime.CompilerServices;

internal sealed class ThrowingHandler : IImageMixer {
    private string message;

    public ThrowingHandler(string message) {
        this.message = message;
    }

    public Expression Evaluate(Expression[] arguments, EvalContext context) {
        // Arguments and context are ignored, so every call throws with that same message.
        throw new NotImplementedFailure(message);
    }
}
