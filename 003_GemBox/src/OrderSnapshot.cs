using System;
using System.Diagnostics;

/// <summary>
/// Holds an info handle plus an account, venue and status, and compares snapshots field by field,
/// with the account matched by reference identity.
/// </summary>
internal sealed class OrderSnapshot : IEquatable<OrderSnapshot>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FontHandle info;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Account account;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Brush3 venue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TextDirection4 status;

    internal OrderSnapshot()
    {
        // A fresh FontHandle is set so that Info() is not null, since Update and Equals call
        // methods on it; the other three fields keep their defaults.
        this.SetInfo(new FontHandle());
    }

    internal OrderSnapshot(FontHandle info, Account account, Brush3 venue, TextDirection4 status)
    {
        this.SetInfo(info);
        this.SetAccount(account);
        this.SetVenue(venue);
        this.SetStatus(status);
    }

    public FontHandle Info()
    {
        return this.info;
    }

    private void SetInfo(FontHandle value)
    {
        this.info = value;
    }

    public Account Account()
    {
        return this.account;
    }

    private void SetAccount(Account value)
    {
        this.account = value;
    }

    public Brush3 Venue()
    {
        return this.venue;
    }

    private void SetVenue(Brush3 value)
    {
        this.venue = value;
    }

    public TextDirection4 Status()
    {
        return this.status;
    }

    private void SetStatus(TextDirection4 value)
    {
        this.status = value;
    }

    internal void Update(FontDescriptor descriptor, Side2 side, string name, double size, Account account, Brush3 venue, TextDirection4 status)
    {
        // Calls ceaq on the info object already held instead of setting a new one, whereas the
        // other overload replaces the instance.
        this.Info().ceaq(descriptor, side, name, size);
        this.SetAccount(account);
        this.SetVenue(venue);
        this.SetStatus(status);
    }

    internal void Update(FontHandle info, Account account, Brush3 venue, TextDirection4 status)
    {
        this.SetInfo(info);
        this.SetAccount(account);
        this.SetVenue(venue);
        this.SetStatus(status);
    }

    public override bool Equals(object obj)
    {
        OrderSnapshot other = obj as OrderSnapshot;
        return other != null && Equals(other);
    }

    public bool Equals(OrderSnapshot other)
    {
        // Info must be non-null here. The object casts make Account match only when both refer to
        // the same instance (or both are null), bypassing any overloaded operator or Equals.
        return other != null && this.Info().Equals(other.Info()) && (object)this.Account() == (object)other.Account() && this.Venue() == other.Venue() && this.Status() == other.Status();
    }

    public override int GetHashCode()
    {
        int num = this.Info().GetHashCode();
        // A null Account adds no combining step, so such snapshots hash from Info, Venue and
        // Status alone.
        if (this.Account() != null)
        {
            num = HashCombiner.cmgm(num) + this.Account().GetHashCode();
        }
        num = HashCombiner.cmgm(num) + this.Venue().GetHashCode();
        // Status contributes its integer value directly.
        num = HashCombiner.cmgm(num) + (int)this.Status();
        return HashCombiner.cmgn(num);
    }
}
