/*
 * Message-only exception that only code in this assembly can construct.
 */
using System;

sealed class ResourceException : Exception
{
    internal ResourceException(string message)
        : base(message) { }
}
