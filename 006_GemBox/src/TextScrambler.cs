/*
 * Scrambles each word's inner letters, leaving its first and last letters in place. Scramble
 * copies the text into a reused buffer, has ShuffleRange shuffle the inner range of every letter
 * run, then reads the buffer back and empties it.
 */
using System;
using System.Text;

internal sealed class TextScrambler
{
    private readonly double probability;

    private readonly int step;

    private readonly Random random = new Random();

    private readonly StringBuilder buffer = new StringBuilder();

    public TextScrambler(double probability, int step)
    {
        this.probability = probability;
        this.step = step;
    }

    public string Scramble(string text)
    {
        buffer.Append(text);
        int start = 0;
        int end;
        for (int i = 0; i < text.Length; i++)
        {
            if (!char.IsLetter(text, i))
            {
                end = i - 1;
                int innerStart = start + 1;
                start = innerStart;
                // After the pre-decrement, end is the second-last letter: "word" ended at index 4
                // gives range 1..2, so only words of four or more letters are shuffled.
                if (innerStart < --end)
                {
                    ShuffleRange(start, end);
                }
                start = i + 1;
            }
        }
        end = text.Length - 1;
        int lastInnerStart = start + 1;
        start = lastInnerStart;
        if (lastInnerStart < --end)
        {
            ShuffleRange(start, end);
        }
        text = buffer.ToString();
        // Emptying the buffer keeps its indices aligned with the text's indices on the next call.
        buffer.Length = 0;
        return text;
    }

    private void ShuffleRange(int start, int end)
    {
        // NextDouble returns a value in [0,1), so each word is shuffled with chance probability.
        if (random.NextDouble() >= probability)
        {
            return;
        }
        int i = end;
        while (i > start)
        {
            // With step 1 this is a Fisher–Yates shuffle of start..end; a larger step draws a swap
            // only for every step-th position counted back from end.
            int swapIndex = random.Next(start, i + 1);
            char c = buffer[i];
            buffer[i] = buffer[swapIndex];
            buffer[swapIndex] = c;
            i -= step;
        }
    }
}
