using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// Both type parameters are covariant (out), so they may appear only as return types, never as
/// parameters. The class constraints are what allow the variance conversion.
/// </summary>
internal interface IDualSource<out TPrimary, out TSecondary> : IKeyedSource<TPrimary>, IStringList, IValidatable
    where TPrimary : class
    where TSecondary : class
{
    TSecondary GetSecondary();
}
