using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

abstract class Counted {
    public abstract int __nffa7d6a08ac3f1140580ec1b();
    protected Counted()
    {
    }
}
