#nullable disable
using GemBox.Pdf.Content;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Text;

internal sealed class WordLetterShuffler
{
  private readonly double probability;
  private readonly int swapCount;
  private readonly Random random = new Random();
  private readonly System.Text.StringBuilder builder = new System.Text.StringBuilder();

  public WordLetterShuffler(double probability, int swapCount)
  {
    this.probability = probability;
    this.swapCount = swapCount;
  }

  public string Shuffle(string word)
  {
    // The builder is an instance field and must be empty on entry; it is cleared before returning.
    // Calls on one instance must not overlap.
    this.builder.Append(word);
    int swapStart = 0;
    int swapEnd;
    for (int index = 0; index < word.Length; ++index)
    {
      if (!char.IsLetter(word, index))
      {
        // A letter run ends at the character before this one. Skipping its first letter and
        // stopping one short of its last keeps both outer letters fixed. For "house," the run is
        // 0..4, so positions 1..3 are shuffled. A run needs at least two inner letters, so "cat"
        // is never touched.
        if (++swapStart < (swapEnd = index - 2))
          this.ShuffleRange(swapStart, swapEnd);
        swapStart = index + 1;
      }
    }
    // The last run has no trailing separator, so it ends at the word's last character and is
    // closed here with the same first and last letter rule.
    if (++swapStart < (swapEnd = word.Length - 2))
      this.ShuffleRange(swapStart, swapEnd);
    word = this.builder.ToString();
    this.builder.Length = 0;
    return word;
  }

  private void ShuffleRange(int swapStart, int swapEnd)
  {
    // One draw decides the whole run. NextDouble is in [0, 1), so a probability of 0 or less never
    // shuffles and 1 or more always does.
    if (this.random.NextDouble() >= this.probability)
      return;
    // Each pass moves a randomly chosen letter from swapStart..swapEnd into swapEnd, then steps
    // back by swapCount. With swapCount 1 this is a full shuffle. With 2, only every second
    // position from the end is filled. swapCount must be at least 1 for the loop to end.
    while (swapEnd > swapStart)
    {
      int index = this.random.Next(swapStart, swapEnd + 1);
      char ch = this.builder[swapEnd];
      this.builder[swapEnd] = this.builder[index];
      this.builder[index] = ch;
      swapEnd -= this.swapCount;
    }
  }
}
