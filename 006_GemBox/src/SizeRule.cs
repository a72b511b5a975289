/*
 * Turns an ElementStyle height request into readonly flags and numbers for one DocumentSource2.
 * First, the request kind sets amount and one of hasExactValue, isZero, isAtLeast or isMultiple.
 * Then a nonzero cbme() step turns any rule without an exact value into a stepped one with a snap
 * value. Anchored exact values also get a resolved value from the element.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

internal readonly struct SizeRule
{
    public SizeRule(DocumentSource2 paragraph, ElementStyle reqHeight)
    {
        this.hasExactValue = false;
        this.isAnchored = false;
        this.isZero = false;
        this.isMultiple = false;
        this.isAtLeast = false;
        this.isStepped = false;
        this.amount = 0;
        this.step = 0;
        this.snap = 0;
        this.resolved = default(blu);
        this.element = paragraph;

        switch (reqHeight.cble())
        {
            case CountMatch.Exactly:
                this.amount = reqHeight.cblc();
                if (this.amount > 0)
                {
                    this.hasExactValue = true;

                    if (this.isAnchored = this.element.bejy())
                    {
                        // The element sees the struct as built so far: amount and hasExactValue
                        // are set, while step and snap are still 0.
                        this.resolved = this.element.__nc168224f728fcfabb47a0a80(in this, default(hwe));
                    }
                }
                else
                    this.isZero = true;
                break;
            case CountMatch.AtLeast:
                this.amount = reqHeight.cblc();
                this.isAtLeast = true;
                break;
            case CountMatch.Multiple:
                this.amount = reqHeight.cblc();
                // For a multiple, amount keeps the factor minus one, so 1.5 is stored as 0.5; a
                // factor of exactly 1 is treated as isZero.
                if (this.amount == 1)
                    this.isZero = true;
                else
                {
                    this.isMultiple = true;
                    this.amount--;
                }
                break;
        }

        this.step = reqHeight.cbme();
        // A positive exact value is never stepped. An exact value of 0 or less, a factor of 1, and
        // kinds not listed in the switch all reach the final branch.
        if (!this.hasExactValue && this.step != 0)
        {
            this.isStepped = true;

            if (this.isAtLeast)
            {
                this.isAtLeast = false;
                if (this.amount <= this.step)
                {
                    this.snap = this.step;
                    this.amount = this.step;
                }
                else
                {
                    // The (int) cast truncates, so a minimum of 30 with step 12 snaps to 2 × 12 =
                    // 24 while amount stays 30; a minimum of 10 becomes 12 for both.
                    this.snap = (int)(this.amount / this.step) * this.step;
                }
            }
            else if (this.isMultiple)
            {
                this.isMultiple = false;
                if (this.amount < 0)
                {
                    this.snap = this.step;
                    this.amount = this.step;
                }
                else
                {
                    // A factor of 2.5 with step 12 arrives here as 1.5 and is raised back to 2.5,
                    // giving snap (int)2.5 × 12 = 24 and amount 30. Factors below 1 leave amount
                    // negative and take the step instead.
                    this.snap = (int)(++this.amount) * this.step;
                    this.amount *= this.step;
                }
            }
            else
            {
                this.isZero = false;
                this.snap = this.step;
                this.amount = this.step;
            }
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly DocumentSource2 element;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly bool hasExactValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly bool isAnchored;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly bool isZero;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly bool isMultiple;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly bool isAtLeast;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly bool isStepped;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly double amount;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly double step;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly double snap;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly blu resolved;
}
