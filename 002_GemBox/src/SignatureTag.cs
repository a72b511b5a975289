/*
 * An ICC tag whose content is a signature string, which must not be null. Equality requires
 * equality in the base class and an ordinal match of the signatures, and the hash combines the tag
 * type with the signature.
 */
using System;

internal sealed class SignatureTag : ElementBase, IEquatable<SignatureTag>
{
    private readonly string _signature;

    public SignatureTag(string signature)
        : this(signature, CurveKind.Unknown)
    {
    }

    public SignatureTag(string signature, CurveKind kind)
        : base(IccTagType.Signature, kind)
    {
        _signature = signature ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898409412));
    }

    public string GetSignature()
    {
        return _signature;
    }

    /// <summary>
    /// Any element that is not a SignatureTag, including null, is unequal.
    /// </summary>
    public override bool Equals(ElementBase other)
    {
        SignatureTag tag = other as SignatureTag;
        return tag != null && Equals(tag);
    }

    public bool Equals(SignatureTag other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return base.Equals(other) && string.Equals(GetSignature(), other.GetSignature());
    }

    public override bool Equals(object obj)
    {
        SignatureTag tag = obj as SignatureTag;
        return tag != null && Equals(tag);
    }

    /// <summary>
    /// Equal tags share their signature string, which is part of this hash.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(GetTagType(), GetSignature());
    }
}
