using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

abstract class ProtectedBase {
    protected ProtectedBase()
    {
    }
}
