/// <summary>
/// Builds a grid from a whitespace-style token spec taken from the configuration. A token starting
/// with 'c' or 't' sets one of two pending masks, and the next number is applied either to every
/// position those masks select or, when neither is pending, to a grid-wide setter. If
/// __nc71f1418ac0c47e0e77a2816 still returns null after parsing, a fallback value is taken either
/// from a parent configuration or from cell (0,0).
/// </summary>
internal sealed class GridPattern : GridBase
{
   public GridPattern(int rows, int columns, byte kind)
       : base(rows, columns, kind)
   {
   }

   /// <summary>
   /// Throws ArgumentException when the spec is missing, when a token that is not a mask fails to
   /// parse as an integer, or when the integer is zero or negative.
   /// </summary>
   public GridPattern(int rows, int columns, byte kind, ConfigContext config)
      : base(rows, columns, kind)
   {
      string spec = config.__n6cef86b170417ed919a3684d(ResourceStrings.GetString(-1865205900));
      if (spec == null)
      {
         throw new System.ArgumentException(ResourceStrings.GetString(-1865205918));
      }
      ByteText.TokenReader reader = new ByteText.TokenReader(spec);
      // mode records which masks precede the next number: 0 for none, 1 for a 'c' mask only, 2 for
      // a 't' mask only, and 3 for both, in either order.
      byte mode = 0;
      bool[] tMask = null;
      bool[] cMask = null;
      while (reader.bomz())
      {
         // Tokens are lower-cased first, so prefixes 'C' and 'T' also select masks.
         string token = reader.bomx().ToLower();
         switch (token[0])
         {
            case 'c':
               cMask = bngq(token, bngk);
               if (mode == 2)
               {
                  mode = 3;
               }
               else
               {
                  mode = 1;
               }
               // continue keeps the mask pending for the next number instead of falling through to
               // the integer parse.
               continue;
            case 't':
               tMask = bngq(token, bngj);
               if (mode == 1)
               {
                  mode = 3;
               }
               else
               {
                  mode = 2;
               }
               continue;
         }
         int value;
         try
         {
            value = int.Parse(token);
         }
         catch (System.FormatException)
         {
            throw new System.ArgumentException(ResourceStrings.GetString(-1865205941) + token);
         }
         // Only positive values pass; for example 0 or -3 throw with the value appended to the
         // message.
         if ((float)value <= 0f)
         {
            throw new System.ArgumentException(ResourceStrings.GetString(-1865205860) + value.ToString());
         }
         // For the tokens c…, t…, 12 in that order, mode goes to 1 and then to 3, and 12 is set at
         // every index pair where both masks are true.
         if (mode == 0)
         {
            __n6a502fc09d2ea791a36e035b((object)value);
         }
         else if (mode == 2)
         {
            // Indices are walked from last to first, and only positions whose mask entry is true
            // receive the value.
            for (int tIndex = tMask.Length - 1; tIndex >= 0; tIndex--)
            {
               if (tMask[tIndex])
               {
                  __n650f120c2b60f189e064cbf6(tIndex, (object)value);
               }
            }
         }
         else if (mode == 1)
         {
            for (int cIndex = cMask.Length - 1; cIndex >= 0; cIndex--)
            {
               if (cMask[cIndex])
               {
                  __n8536c05ee8079e0b2a1d6054(cIndex, (object)value);
               }
            }
         }
         else
         {
            for (int tIndex = tMask.Length - 1; tIndex >= 0; tIndex--)
            {
               for (int cIndex = cMask.Length - 1; cIndex >= 0; cIndex--)
               {
                  if (tMask[tIndex] && cMask[cIndex])
                  {
                     __n2f05703ea88f00ca6cc38898(tIndex, cIndex, (object)value);
                  }
               }
            }
         }
         // A number consumes the pending masks, so each mask token applies only to the single
         // number that follows it.
         mode = 0;
         tMask = null;
         cMask = null;
      }
      if (__nc71f1418ac0c47e0e77a2816() == null)
      {
         int emptyCount = 0;
         for (int row = rows - 1; row >= 0; row--)
         {
            for (int column = columns - 1; column >= 0; column--)
            {
               if (bngl[row][column] == 0)
               {
                  emptyCount++;
               }
            }
         }
         // If any cell of bngl is 0, the fallback is the same spec key read from the configuration
         // returned by __ncf015f57facec75eb80c0f98 and parsed as an integer.
         if (emptyCount != 0)
         {
            __n6a502fc09d2ea791a36e035b((object)int.Parse(config.__ncf015f57facec75eb80c0f98().__n6cef86b170417ed919a3684d(ResourceStrings.GetString(-1865205900))));
            return;
         }
         // Otherwise the value at (0,0) goes to the mode-0 setter, and the switch, using the same
         // 1, 2 and 3 codes as mode, clears what carried that value. For code 1, column-0 cells
         // coded 1 are reset and bngn[0] is cleared.
         __n6a502fc09d2ea791a36e035b(__nfffd78629ca7e17da9e93c62(0, 0));
         switch (bngl[0][0])
         {
            case 1:
               for (int row = rows - 1; row >= 0; row--)
               {
                  if (bngl[row][0] == 1)
                  {
                     bngl[row][0] = 0;
                  }
               }
               bngn[0] = null;
               return;
            case 2:
               for (int column = columns - 1; column >= 0; column--)
               {
                  if (bngl[0][column] == 2)
                  {
                     bngl[0][column] = 0;
                  }
               }
               bngo[0] = null;
               return;
            case 3:
               bngl[0][0] = 0;
               bngp[ResourceStrings.GetString(-1865182595)] = null;
               return;
         }
      }
   }
}
