/*
 * Returns today's local date at midnight as a NumberValue through DateValueHelper.axga; both
 * arguments are ignored.
 */
using System;

internal sealed class TodayDateProvider : FunctionBase
{
    public TodayDateProvider()
        : base()
    { }

    public override Expression ComputeNow(int a, int b)
    {
        DateTime c = DateTime.Today;
        return new NumberValue(DateValueHelper.axga(c));
    }
}
