/*
 * An EMF record that carries a Payload on top of EventBase's type and size data. It extends the
 * base's member printing, equality, hashing and copying so that the payload takes part in each.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class PayloadEvent : EventBase
{
    private Payload payload;

    public PayloadEvent(EmfRecordType type, uint size, uint dataSize, Payload payload)
        : base(type, size, dataSize)
    {
        this.payload = payload;
    }

    /// <summary>
    /// Used by CreateCopy; it copies the base data and assigns the same payload field value.
    /// </summary>
    protected PayloadEvent(PayloadEvent source)
        : base(source)
    {
        payload = source.payload;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override Type GetEntityType()
    {
        return typeof(PayloadEvent);
    }

    public Payload GetPayload() => payload;

    public override string ToString()
    {
        // Output takes the form "&{\n" followed by the members, a space and "}". The members are
        // the base ones, then ",\n" and "\"Points\": " with the payload's text.
        var v = new StringBuilder("&");

        v.Append("{\n");
        // PrintMembers here always returns true, so the space before the closing brace is always
        // written.
        if (PrintMembers(v))
        {
            v.Append(' ');
        }

        v.Append('}');
        return v.ToString();
    }

    protected override bool PrintMembers(StringBuilder v)
    {
        if (base.PrintMembers(v))
        {
            // The separator is written only when the base printed something, so the output has no
            // leading comma.
            v.Append(",\n");
        }

        v.Append("\"Points\": ");
		v.Append(GetPayload().ToString());
        return true;
    }

   public static bool operator !=(PayloadEvent left, PayloadEvent right)
    {
        return !(left == right);
    }

    public static bool operator ==(PayloadEvent left, PayloadEvent right)
    {
        // Two nulls are equal by reference. A null left side with a non-null right side gives
        // false without calling Equals.
        return ReferenceEquals(left, right) || (object)left != null && left.Equals(right);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            var v1 = base.GetHashCode();
            // Combines the base hash with the payload hash. The unchecked block lets the
            // multiplication wrap on overflow instead of throwing.
            v1 = v1 * -1521134295 + EqualityComparer<Payload>.Default.GetHashCode(payload);
            return v1;
        }
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as PayloadEvent);
    }

    public sealed override bool Equals(EventBase other)
    {
        // Sealed so every EventBase comparison goes through Equals(object), and from there to the
        // PayloadEvent overload.
        return Equals((object)other);
    }

    public virtual bool Equals(PayloadEvent other)
    {
        return ReferenceEquals(this, other)
        || base.Equals(other)
            && EqualityComparer<Payload>.Default.Equals(payload, other.payload);
    }

    public override EmfRecord CreateCopy()
    {
        return new PayloadEvent(this);
    }
}
