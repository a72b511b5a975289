using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


internal interface IBrushTarget
{
    void BindStyle(Reader reader);

    void UnbindStyle(BinaryStringWriter writer);
}
