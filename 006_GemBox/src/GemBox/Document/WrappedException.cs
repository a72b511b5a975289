using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GemBox.Document
{
    internal sealed class WrappedException : Exception
    {
        public WrappedException(string a, Exception b)
            : base(a, b)
        {
        }
    }
}
