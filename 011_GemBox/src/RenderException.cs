/*
 * An Exception subclass whose only constructor takes a message.
 */
using System;

internal sealed class RenderException : Exception {
    public RenderException(string message) : base(message) { }
}
