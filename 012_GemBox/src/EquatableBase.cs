using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

internal abstract class EquatableBase : IEquatable< EquatableBase>
{
    public abstract bool Equals(EquatableBase other);
}
