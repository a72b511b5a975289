/*
 * An Exception that carries only a message and adds no members.
 */
using System;

namespace GemBox.Document
{
    internal sealed class EncodingException : Exception
    {
        public EncodingException(string message) : base(message)
        {
        }
    }
}
