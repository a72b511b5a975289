using System;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Base implementation for tokens.
/// </summary>
internal abstract class ColorChoice : IEquatable<ColorChoice> {
    /// <summary>
    /// Null whenever there are no tokens, since the constructor maps an empty list to null. The
    /// list is stored as passed, not copied.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IList<ColorTransform> tokens;

    protected abstract ColorChoice CreateWithTokens(IList<ColorTransform> attributes);
    public abstract ColorCategory GetResultType();

    protected abstract Primitive Evaluate(IShapeSource options);

    public abstract BindingKey GetKind();

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorChoice"/> class.
    /// </summary>
    /// <param name="attributes">The attributes.</param>
    protected ColorChoice(IList<ColorTransform> attributes) {
        if (attributes != null && attributes.Count == 0) {
            // Use null instead of empty collection.
            attributes = null;
        }
        tokens = attributes;
    }

    /// <summary>
    /// Gets the attributes.
    /// </summary>
    /// <value>The attributes.</value>
    public IList<ColorTransform> GetTokens() {
        return tokens;
    }

    /// <summary>
    /// Gets the value defined by this element.
    /// </summary>
    /// <returns></returns>
    public Primitive Resolve(IShapeSource options) {
        // Null options fall back to DefaultColorProvider.dbms. Each token's wdy is then called on
        // the evaluated result in list order, and that same object is returned.
        Primitive result = Evaluate(options ?? DefaultColorProvider.dbms);
        if (tokens != null) {
            foreach (ColorTransform attribute in tokens) {
                attribute.wdy(result);
            }
        }
        return result;
    }

    /// <summary>
    /// Adds the specified attribute(s).
    /// </summary>
    /// <param name="attributes">The attributes.</param>
    /// <returns></returns>
    public ColorChoice Append(IEnumerable<ColorTransform> attributes) {
        // Existing tokens come first. With no current tokens, an IList is reused as is and other
        // sequences are copied; null returns this instance.
        IList<ColorTransform> list = null;
        if (tokens == null) {
            if (attributes is IList<ColorTransform> list2) {
                list = list2;
            } else if (attributes != null) {
                list = new List<ColorTransform>(attributes).ToArray();
            } else {
                return this;
            }
        } else if (attributes != null) {
            List<ColorTransform> list3 = new List<ColorTransform>(tokens);
            list3.AddRange(attributes);
            list = list3;
        } else {
            return this;
        }
        return CreateWithTokens(list);
    }

    protected bool TokensEqual(ColorChoice other) {
        // The same reference, including both null, is equal. Otherwise lists match only with equal
        // length and equal tokens in the same order.
        if (tokens == other.tokens) {
            return true;
        }
        if (tokens != null) {
            if (other.tokens == null) {
                return false;
            }
            if (tokens.Count != other.tokens.Count) {
                return false;
            }
            for (int i = 0; i < tokens.Count; i++) {
                if (!tokens[i].Equals(other.tokens[i])) {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares final results under the default provider, so differently built choices can be
    /// equal.
    /// </summary>
    protected virtual bool IsEquivalentTo(ColorChoice other) {
        return Resolve(null).Equals(other.Resolve(null));
    }

    protected virtual int ComputeHashCode() {
        // Hashes the resolved ARGB value, as the RGB subclasses do, so choices that resolve to
        // the same colour hash alike.
        return (int)DefaultColorProvider.dbmy(Resolve(null).umf());
    }

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <param name="other">An object to compare with this object.</param>
    /// <returns>
    /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
    /// </returns>
    public bool Equals(ColorChoice other) {
        if (other == null) {
            return false;
        }
        if (this == other) {
            return true;
        }
        return IsEquivalentTo(other);
    }

    /// <summary>
    /// Determines whether the specified <see cref="T:System.Object"/> is equal to this instance.
    /// </summary>
    /// <param name="obj">The <see cref="T:System.Object"/> to compare with this instance.</param>
    /// <returns>
    /// 	<c>true</c> if the specified <see cref="T:System.Object"/> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public sealed override bool Equals(object obj) {
        // Both overrides are sealed, so subclasses change equality through IsEquivalentTo and
        // ComputeHashCode, which must agree.
        return Equals(obj as ColorChoice);
    }

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
    /// </returns>
    public sealed override int GetHashCode() {
        return ComputeHashCode();
    }
}
