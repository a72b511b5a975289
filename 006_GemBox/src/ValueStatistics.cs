/*
 * Collects statistics over an array of unsigned counts (cost, sum, an entry count, the largest
 * value and an index kept in min) and turns them into an estimate. Each Accumulate variant resets
 * the fields, walks its input and ends by adding BitIndexer.avlq of the sum to the cost.
 * ComputeEstimate reads the fields afterwards.
 */
using System;

internal sealed partial class ValueStatistics
{
    double cost;
    uint sum;
    int count;
    uint max;
    uint min;

    public ValueStatistics()
    {
        this.SetCost(0);
        this.SetSum(0);
        this.SetCount(0);
        this.SetMax(0);
        this.SetMin(uint.MaxValue);
    }

    public double GetCost()
    {
        return this.cost;
    }

    public void SetCost(double value)
    {
        this.cost = value;
    }

    public uint GetSum()
    {
        return this.sum;
    }

    public void SetSum(uint value)
    {
        this.sum = value;
    }

    public int GetCount()
    {
        return this.count;
    }

    public void SetCount(int value)
    {
        this.count = value;
    }

    public uint GetMax()
    {
        return this.max;
    }

    public void SetMax(uint value)
    {
        this.max = value;
    }

    public uint GetMin()
    {
        return this.min;
    }

    public void SetMin(uint value)
    {
        this.min = value;
    }

    public void Reset()
    {
        this.SetCost(0);
        this.SetSum(0);
        this.SetCount(0);
        this.SetMax(0);
        this.SetMin(uint.MaxValue);
    }

    public double ComputeEstimate()
    {
        double beta;

        // Fewer than two entries estimate 0, two entries weigh the sum at 0.99, three and four
        // entries use beta 0.95 and 0.70, and five or more use 0.627.
        if (this.GetCount() < 5)
        {
            if (this.GetCount() <= 1)
                return 0;

            if (this.GetCount() == 2)
                return 0.99 * this.GetSum() + 0.01 * this.GetCost();

            beta = (this.GetCount() == 3 ? 0.95 : 0.70);
        }
        else
        {
            beta = 0.627;
        }

        // Example: count 5, sum 100, max 40 and cost 50 give 2*100-40 = 160, then 0.627*160 +
        // 0.373*50 = 118.97, which exceeds the cost and is returned; this path never returns less
        // than the cost.
        double modelBackwardProb = 2u * this.GetSum() - this.GetMax();
        modelBackwardProb = beta * modelBackwardProb + (1d - beta) * this.GetCost();
        if (this.GetCost() < modelBackwardProb)
            return modelBackwardProb;
        return this.GetCost();
    }
    
    public void Accumulate(Span<uint> forwardCounts, int forwardCountLength)
    {
        //Reset state.
        this.Reset();

        for (int i = 0; i < forwardCountLength; i++)
        {
            var forwardCount = forwardCounts[i];
            if (forwardCount == 0)
                continue;
                
            this.SetSum(this.GetSum() + forwardCount);
            // min is overwritten on every nonzero entry, so it ends as the index of the last
            // nonzero count.
            this.SetMin((uint)i);
            var backwardCounts = this.GetCount();
            this.SetCount(backwardCounts + 1);
            // Example: counts {0, 3, 0, 5} give sum 8, count 2, max 5, min 3 and, after the
            // closing step, cost avlq(8) - avlq(3) - avlq(5).
            this.SetCost(this.GetCost() - BitIndexer.avlq(forwardCount));
            if (this.GetMax() < forwardCount)
                this.SetMax(forwardCount);
        }

        this.SetCost(this.GetCost() + BitIndexer.avlq(this.GetSum()));
    }
    
    public void Accumulate(uint[] prev, int prevLast, adw c)
    {
        int last = 0;
        // prev must have at least one element; prev[0] opens the first run without a call.
        uint prevValue = prev[0];

        this.Reset();
        
        int i;
        // When prevLast is 1 or less the loop is skipped and i stays 1, so the closing call
        // receives position 1.
        for (i = 1; i < prevLast; i++)
        {
            uint value = prev[i];
            // AccumulateRun is called only where the value changes, so a run of equal values costs
            // one call, which receives the new value, its position and the run state by reference.
            if (value == prevValue)
                continue;

            this.AccumulateRun(value, i, ref prevValue, ref last, c);
        }

        //Write count 0
        this.AccumulateRun(0, i, ref prevValue, ref last, c);

        this.SetCost(this.GetCost() + BitIndexer.avlq(this.GetSum()));
    }
    
    public void AccumulateSums(uint[] original, uint[] prediction, int prevLast, adw c)
    {
        int last = 0;
        // Each element is original[i] + prediction[i] in uint arithmetic, wrapping modulo 2^32;
        // runs are taken over these sums rather than over either array.
        uint value = original[0] + prediction[0];

        this.Reset();

        int i;
        for (i = 1; i < prevLast; i++)
        {
            uint curpixel = original[i] + prediction[i];

            if (curpixel != value)
                this.AccumulateRun(curpixel, i, ref value, ref last, c);
        }

        //write count 0
        this.AccumulateRun(0, i, ref value, ref last, c);

        this.SetCost(this.GetCost() + BitIndexer.avlq(this.GetSum()));
    }
    
    public void AccumulateBuckets(uint[] samples, int prevLast, adw c)
    {
        int last = 0;
        // Same run walk as Accumulate, taken directly over samples.
        uint value = samples[0];

        this.Reset();

        int i;
        for (i = 1; i < prevLast; i++)
        {
            uint curpixel = samples[i];
            if (curpixel != value)
                this.AccumulateRun(curpixel, i, ref value, ref last, c);
        }

        //write count 0
        this.AccumulateRun(0, i, ref value, ref last, c);

        this.SetCost(this.GetCost() + BitIndexer.avlq(this.GetSum()));
    }
}
