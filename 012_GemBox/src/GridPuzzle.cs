/*
 * Builds a RangeBase split layout from a token string read from an OptionMap. A split is applied
 * to the whole grid, to selected rows, to selected columns, or to their intersections. Selector
 * tokens starting with 't' or 'c' build boolean selections, and a following 'd', 'e' or 'r' token
 * applies a split to the selection and clears it. If the option is absent, or parsing sets no
 * overall direction while some cell is still 0, the whole grid falls back to one default partition
 * chosen by a context flag. The query methods compare split directions against resource strings
 * that parsing also uses.
 */
using System;

sealed class GridPuzzle : RangeBase
{
   #region Methods

   public GridPuzzle(int row, int col, byte tsFlag)
       : base(row, col, tsFlag)
   {
   }

   public GridPuzzle(int row, int col, byte tsFlag, OptionMap context)
        : base(row, col, tsFlag)
   {
      string nextToken = context.GetValue(StringResources.GetString(1104380197));

      if (nextToken == null)
      {
         if (context.GetFlag(StringResources.GetString(1104286233)))
            Partition(StringResources.GetString(1104399257));
         else
            Partition(StringResources.GetString(1104399294));

         return;
      }

      FileSystemHelper.StringTokenizer st = new(nextToken);
      // The tsFlag parameter is reused as a bit mask of pending selections: 1 means only the 'c'
      // selection is set, 2 only the 't' selection, 3 both; e.g. a 't' token then a 'c' token
      // moves it 0 → 2 → 3.
      tsFlag = 0;
      bool[] b2 = null, b3 = null;

      while (st.HasMoreTokens())
      {
         nextToken = st.NextToken().ToLower();
         // Only the first letter picks the action, and tokens are lowercased first, so upper-case
         // input behaves the same.
         char c = nextToken[0];

         switch (c)
         {
            case 'c':
               b3 = ParseFlags(nextToken, nRowSegments);
               if (tsFlag == 2)
                  tsFlag = 3;
               else
                  tsFlag = 1;
               break;

            case 'd':
            case 'e':
            case 'r':
               // A split token must match one of three resource strings, compared
               // case-insensitively. When the context flag is set, only the string also used as
               // the flag-set default is allowed and the other two throw.
               if (!nextToken.ToUpper().Equals(StringResources.GetString(1104399257).ToUpper())
                   && !nextToken.ToUpper().Equals(StringResources.GetString(1104399240).ToUpper())
                   && !nextToken.ToUpper().Equals(StringResources.GetString(1104399294).ToUpper()))
                  throw new ArgumentException(StringResources.GetString(1104380201) + nextToken);

               if (context.GetFlag(StringResources.GetString(1104286233)))
               {
                  if (nextToken.ToUpper().Equals(StringResources.GetString(1104399240).ToUpper())
                      || nextToken.ToUpper().Equals(StringResources.GetString(1104399294).ToUpper()))
                     throw new ArgumentException(StringResources.GetString(1104380287));
               }

               // With no pending selection the split applies to the whole grid. Otherwise each
               // selected row, column, or row-column pair gets it, and the selection is cleared
               // afterwards so the next split token starts fresh.
               if (tsFlag == 0)
               {
                  Partition(nextToken);
               }
               else if (tsFlag == 2)
               {
                  for (int j = b2.Length - 1; j >= 0; j--)
                  {
                     if (b2[j])
                        PartitionRow(j, nextToken);
                  }
               }
               else if (tsFlag == 1)
               {
                  for (int i = b3.Length - 1; i >= 0; i--)
                  {
                     if (b3[i])
                        PartitionColumn(i, nextToken);
                  }
               }
               else // both flags set
               {
                  for (int j = b2.Length - 1; j >= 0; j--)
                  {
                     for (int i = b3.Length - 1; i >= 0; i--)
                     {
                        if (b2[j] && b3[i])
                           Partition(j, i, nextToken);
                     }
                  }
               }

               tsFlag = 0;
               b2 = null;
               b3 = null;
               break;

            case 't':
               b2 = ParseFlags(nextToken, nColSegments);
               if (tsFlag == 1)
                  tsFlag = 3;
               else
                  tsFlag = 2;
               break;

            default:
               throw new ArgumentException(StringResources.GetString(1104380201) + nextToken);
         }
      }

      // When no overall direction was set, any cell still 0 in splitMap sends the whole grid to
      // the default partition. If none is 0, the grid is partitioned by the direction of cell
      // (0,0).
      if (GetIndexOfSplitDirectionField() == null)
      {
         int cnt = 0;
         for (int j = row - 1; j >= 0; j--)
         {
            for (int i = col - 1; i >= 0; i--)
            {
               if (splitMap[j][i] == 0)
                  ++cnt;
            }
         }

         if (cnt != 0)
         {
            if (context.GetFlag(StringResources.GetString(1104286233)))
               Partition(StringResources.GetString(1104399257));
            else
               Partition(StringResources.GetString(1104399294));

            return;
         }

         Partition(GetSplitDirection(0, 0));

         // Value 2 clears the 2 marks along row 0 and the first right child; value 1 clears the 1
         // marks down column 0 and the first bottom child; value 3 clears only cell (0,0) and one
         // top-child entry.
         switch (splitMap[0][0])
         {
            case 2:
               for (int k = col - 1; k >= 0; k--)
               {
                  if (splitMap[0][k] == 2)
                     splitMap[0][k] = 0;
               }

               rightChildArray[0] = null;

               break;

            case 1:
               for (int j = row - 1; j >= 0; j--)
               {
                  if (splitMap[j][0] == 1)
                     splitMap[j][0] = 0;
               }

               bottomChildArray[0] = null;

               break;

            case 3:
               splitMap[0][0] = 0;

               topChildArray[StringResources.GetString(1104291322)] = null;
               break;
         }
      }
   }

   public bool IsSolved()
   {
      // Solved only when the overall direction equals the flag-set default string and no cell in
      // splitMap is still marked; the cast expects the field to hold a string.
      if (((string)GetIndexOfSplitDirectionField()).Equals(StringResources.GetString(1104399257)))
      {
         for (int j = nColSegments - 1; j >= 0; j--)
         {
            for (int i = nRowSegments - 1; i >= 0; i--)
            {
               if (splitMap[j][i] != 0)
                  return false;
            }
         }

         return true;
      }

      return false;
   }

   public bool IsVertical()
   {
      // Returns false as soon as any cell's split-map value equals that same default string, and
      // true when none does.
      for (int j = nColSegments - 1; j >= 0; j--)
      {
         for (int i = nRowSegments - 1; i >= 0; i--)
         {
            if (((string)GetFromSplitMap(j, i)).Equals(StringResources.GetString(1104399257)))
               return false;
         }
      }

      return true;
   }

   public bool IsWhiteAt(int row, int col)
   {
      // Both cell checks cast the direction to string and compare it with string.Equals, which is
      // case-sensitive, unlike the parser's upper-case comparisons.
      return ((string)GetSplitDirection(row, col)).Equals(StringResources.GetString(1104399240));
   }

   public bool IsBlackAt(int row, int col)
   {
      return ((string)GetSplitDirection(row, col)).Equals(StringResources.GetString(1104399257));
   }
   #endregion
}
