/*
 * Equatable value keyed by a ResourceLink that can report whether it holds null.
 */
using System;
using System.Runtime.CompilerServices;

internal interface IKeyedValue : IEquatable<IKeyedValue>
{
    ResourceLink GetKey();

    bool IsNullValue();
}
