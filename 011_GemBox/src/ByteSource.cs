using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

internal abstract class ByteSource
{
    public abstract byte[] GetBytes();

    protected ByteSource()
    {
    }
}
