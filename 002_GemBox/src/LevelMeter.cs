/*
 * Holds integer values, one long tick count and three BlockLayout fields for callers to read and
 * write. The get and set pairs apply no range checks, so any value, negatives included, is stored
 * as given. UpdatePeak is the only member that derives one value from others.
 */
#nullable disable

using System;

internal sealed class LevelMeter
{
    /// <summary>
    /// The BlockLayout fields have no accessors. Callers read and replace them directly, and they
    /// start at their default value.
    /// </summary>
    public BlockLayout FirstBlock;
    public BlockLayout SecondBlock;
    public BlockLayout ThirdBlock;
    /// <summary>
    /// Every value starts at zero and changes only through its setter; UpdatePeak also writes
    /// through SetPeakLevel.
    /// </summary>
    private int firstValue;
    private int secondValue;
    private int thirdValue;
    private int fourthValue;
    private int peakLevel;
    /// <summary>
    /// elapsedTicks is the one 64-bit value, read and written through its own long accessors.
    /// </summary>
    private long elapsedTicks;
    private int sixthValue;
    private int seventhValue;
    private int eighthValue;
    private int ninthValue;
    private int tenthValue;
    private int eleventhValue;

    public LevelMeter() { }

    public int GetFirstValue()
    {
        return firstValue;
    }

    public void SetFirstValue(int value)
    {
        firstValue = value;
    }

    public int GetSecondValue()
    {
        return secondValue;
    }

    public void SetSecondValue(int value)
    {
        secondValue = value;
    }

    public int GetThirdValue()
    {
        return thirdValue;
    }

    public void SetThirdValue(int value)
    {
        thirdValue = value;
    }

    public int GetFourthValue()
    {
        return fourthValue;
    }

    public void SetFourthValue(int value)
    {
        fourthValue = value;
    }

    public int GetPeakLevel()
    {
        return peakLevel;
    }

    public void SetPeakLevel(int value)
    {
        peakLevel = value;
    }

    public long GetElapsedTicks()
    {
        return elapsedTicks;
    }

    public void SetElapsedTicks(long value)
    {
        elapsedTicks = value;
    }

    public int GetSixthValue()
    {
        return sixthValue;
    }

    public void SetSixthValue(int value)
    {
        sixthValue = value;
    }

    public int GetSeventhValue()
    {
        return seventhValue;
    }

    public void SetSeventhValue(int value)
    {
        seventhValue = value;
    }

    public int GetEighthValue()
    {
        return eighthValue;
    }

    public void SetEighthValue(int value)
    {
        eighthValue = value;
    }

    public int GetNinthValue()
    {
        return ninthValue;
    }

    public void SetNinthValue(int value)
    {
        ninthValue = value;
    }

    public int GetTenthValue()
    {
        return tenthValue;
    }

    public void SetTenthValue(int value)
    {
        tenthValue = value;
    }

    public int GetEleventhValue()
    {
        return eleventhValue;
    }

    public void SetEleventhValue(int value)
    {
        eleventhValue = value;
    }

    /// <summary>
    /// Raises the peak to the largest absolute value among elements 1, 2 and 4; elements 0 and 3
    /// are ignored, so the span needs at least five entries. The peak never drops here, so a caller
    /// must reset it with SetPeakLevel. Each sample is widened to int before Math.Abs,
    /// so -32768 becomes 32768.
    /// </summary>
    public void UpdatePeak(Span<short> values)
    {
        int first = Math.Abs((int)values[1]);
        int second = Math.Abs((int)values[2]);
        int third = Math.Abs((int)values[4]);
        // Example: values [0, -7, 3, 0, -9] give 7, 3 and 9, so max is 9. A stored peak of 5
        // becomes 9, while a peak of 12 stays 12 because only a strictly larger value is written.
        int max = second > first ? second : first;
        max = third > max ? third : max;
        if (max > GetPeakLevel())
        {
            SetPeakLevel(max);
        }
    }
}
