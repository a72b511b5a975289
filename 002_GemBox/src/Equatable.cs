#pragma warning disable

using System;
using System.Collections.Generic;
using System.Linq;

internal abstract class Equatable : IEquatable<Equatable> {
    public abstract bool Equals(Equatable other);
}
