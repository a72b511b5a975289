using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GemBox.Document
{
    internal sealed class WrappedException : Exception
    {
        public WrappedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
