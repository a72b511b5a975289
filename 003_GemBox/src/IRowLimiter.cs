/*
 * Decides once per workbook, on the first call to IsTrialMode, whether work past the free limit
 * continues in trial mode, stops or throws, and caches that answer. In trial mode, TickCountdown
 * first fires after a random 2 to 9 calls and then on every 20th call.
 */
using System;
using GemBox.Spreadsheet;

internal sealed class IRowLimiter
{
    private readonly ExcelFile owner;
    private bool? canRead;
    private int countdown;
    private int cooldown;

    internal static readonly string Message = "TRIAL";

    public IRowLimiter(ExcelFile owner)
    {
        this.owner = owner;
        SetCooldown(150);
    }

    public int GetCooldown()
    {
        return cooldown;
    }

    public void SetCooldown(int newCooldown)
    {
        cooldown = newCooldown;
    }

    public bool IsTrialMode()
    {
        if (!canRead.HasValue)
            switch (SpreadsheetInfo.GetFreeLimitReachedAction(owner))
            {
                case FreeLimitReachedAction.ContinueAsTrial:
                    canRead = true;
                    countdown = new Random().Next(2, 10);
                    break;
                case FreeLimitReachedAction.Stop:
                    canRead = false;
                    break;
                case FreeLimitReachedAction.ThrowException:
                    SpreadsheetInfo.ThrowFreeLimitException();
                    break;
            }

        return canRead.Value;
    }

    public bool TickCountdown()
    {
        // Example: a countdown of 3 gives false, false, then true.
        if (--countdown > 0)
            return false;

        countdown = 20;
        return true;
    }
}
