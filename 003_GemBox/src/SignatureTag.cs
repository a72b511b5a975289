/*
 * Holds a required signature string for a signature tag. Equality asks for the base comparison
 * plus an ordinal, case-sensitive match of the strings, and the hash combines the tag kind with
 * the signature.
 */
using System;

/// <summary>
/// <para>Tag holding a signature value.</para>
/// </summary>
internal sealed class SignatureTag : ColorSpaceBase, IEquatable<SignatureTag> {

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string signature;

    // ------------------------------------------------------------------------------------------ //
    // ---------------------------------------- INITIALIZE -------------------------------------- //
    // ------------------------------------------------------------------------------------------ //

    public SignatureTag(string signature) : this(signature, ColorProfileKind.Unknown) {
    }

    public SignatureTag(string signature, ColorProfileKind kind) : base(ArrayKind.Signature, kind) {
        // Null is refused with ArgumentNullException; an empty string is accepted as a signature.
        this.signature = signature ?? throw new ArgumentNullException(StringTable.GetLabel(-535575174));
    }

    // ------------------------------------------------------------------------------------------ //
    // ------------------------------------- PUBLIC METHODS ------------------------------------- //
    // ------------------------------------------------------------------------------------------ //

    public string GetSignature() {
        // Strings are immutable, so handing out the stored string cannot change this tag.
        return signature;
    }

    // ------------------------------------------------------------------------------------------ //
    // ------------------------------------ OBJECT OVERRIDES ------------------------------------ //
    // ------------------------------------------------------------------------------------------ //

    public override bool Equals(ColorSpaceBase other) {
        return other is SignatureTag equatable && Equals(equatable);
    }

    public bool Equals(SignatureTag other) {
        if (other == null) {
            return false;
        }

        // Same instance: skip the string comparison.
        if (this == other) {
            return true;
        }

        // string.Equals on two strings compares ordinally, so "abcd" and "ABCD" count as different
        // signatures.
        return base.Equals(other) && string.Equals(GetSignature(), other.GetSignature());
    }

    public override bool Equals(object obj) {
        return obj is SignatureTag equatable && Equals(equatable);
    }

    public override int GetHashCode() {
        return HashBuilder.Combine(GetTagKind(), GetSignature());
    }
}
