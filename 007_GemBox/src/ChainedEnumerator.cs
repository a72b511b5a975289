/*
 * Presents an initial DisposableBase enumerator followed by a fallback one as a single sequence.
 * It mirrors the active source's secondary code in its own and counts Advance calls in its primary
 * code. A negative secondary code marks the end. An initial source that is already negative at
 * construction is skipped, and the fallback becomes current at once. With leaveOpen false, the
 * chain disposes the sources it holds when it switches away or is released.
 */
using System;

internal sealed class ChainedEnumerator : DisposableBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool leaveOpen;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private DisposableBase current;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private DisposableBase fallback;

    public ChainedEnumerator(DisposableBase initialEnumerator, DisposableBase fallbackEnumerator, bool leaveOpen)
    {
        if (initialEnumerator == null)
        {
            throw new ArgumentNullException("initialEnumerator");
        }
        Guard.ThrowIfNull(fallbackEnumerator, "fallbackEnumerator");
        // An initial source whose code is already below zero is never stored, so only the fallback
        // is used and released.
        if (initialEnumerator.GetSecondaryCode() < 0)
        {
            current = fallbackEnumerator;
        }
        else
        {
            current = initialEnumerator;
            fallback = fallbackEnumerator;
        }
        // The chain's own code starts from whichever source became current.
        SetSecondaryCode(current.GetSecondaryCode());
        this.leaveOpen = leaveOpen;
    }

    protected override void ReleaseResources()
    {
        if (current != null)
        {
            if (!leaveOpen)
            {
                current.Dispose();
            }
            current = null;
        }
        if (fallback != null)
        {
            if (!leaveOpen)
            {
                fallback.Dispose();
            }
            fallback = null;
        }
    }

    public override bool Advance()
    {
        // Once the code is below zero, further calls return false without counting or touching any
        // source.
        if (GetSecondaryCode() >= 0)
        {
            // The count goes up before the source is advanced, so the final failing call is
            // counted too.
            int num = GetPrimaryCode();
            SetPrimaryCode(num + 1);
            if (current.Advance())
            {
                SetSecondaryCode(current.GetSecondaryCode());
                return true;
            }
            if (fallback != null)
            {
                if (!leaveOpen)
                {
                    current.Dispose();
                }
                // The fallback is not advanced on the switch: its existing code is taken as is.
                // For example, if the initial source yields two items, the third Advance switches
                // and returns true when the fallback's code is zero or more.
                current = fallback;
                fallback = null;
                SetSecondaryCode(current.GetSecondaryCode());
                return GetSecondaryCode() >= 0;
            }
            // With no fallback left, -1 makes every later call return false early.
            SetSecondaryCode(-1);
        }
        return false;
    }
}
