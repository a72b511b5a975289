using System;

/// <summary>
/// Runs a one-time completion hook. Complete marks the object done only after OnComplete returns,
/// so an exception leaves it open. Complete does not check the flag itself, so callers use
/// CompleteIfOpen, which also ignores null.
/// </summary>
internal abstract class FinishableBase
{
    private bool isCompleted;

    public bool IsCompleted()
    {
        return isCompleted;
    }

    private void SetIsCompleted(bool value)
    {
        isCompleted = value;
    }

    public void Complete()
    {
        OnComplete();
        SetIsCompleted(true);
    }

    protected virtual void OnComplete()
    {
    }

    protected void ThrowIfCompleted()
    {
        if (IsCompleted())
            throw new InvalidOperationException(ResourceStrings.GetString(-1865414598));
    }

    internal static void CompleteIfOpen(FinishableBase item)
    {
        if (item != null && !item.IsCompleted())
            item.Complete();
    }
}
