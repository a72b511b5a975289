using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// SpecialName on Current marks the method with the metadata special-name flag that compilers use
/// for accessor methods.
/// </summary>
internal interface IValueSource<T> : IIteratorCursor, IDisposableHandle
{
    [System.Runtime.CompilerServices.SpecialName]
    T Current();
}
