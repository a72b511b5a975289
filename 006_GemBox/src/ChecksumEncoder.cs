/*
 * Encodes the instance's Text as a pattern string. BuildName calls Encode, which loads a lookup
 * table of integer values, check characters and output patterns, has AppendChecksums add two check
 * characters, and maps each character to its pattern. The output is framed at both ends by the
 * same table row and ends with one more resource string. The DataTable is shared instance state:
 * FillTable rebuilds it on every Encode and Encode clears its rows at the end, so AppendChecksums
 * only works while Encode runs. Each lookup selects rows with a filter expression built from a
 * prefix and the character or check number.
 */
using System;
using System.Data;

internal sealed class ChecksumEncoder : ValidatedText, IBarcodeEncoder
{
   /// <summary>
   /// This lookup table is shared by all steps and is empty outside Encode, because FillTable fills
   /// it and Encode clears it.
   /// </summary>
   private readonly System.Data.DataTable table = new System.Data.DataTable("ce3698f15ac32ae3cef62c11");

   public ChecksumEncoder(System.String value)
   {
      this.Text = value;
   }

   /// <summary>
   /// Builds the output in order: the frame pattern, one pattern for each character of the text and
   /// its check characters, the frame pattern again, and then a trailing resource string.
   /// </summary>
   private System.String Encode()
   {
      FillTable();
      System.String withChecksums = AppendChecksums(this.Text);
      // The frame row is picked by a fixed filter and its third column gives the pattern; the same
      // lookup closes the output below.
      System.String result = table.Select("cfca003b841869ad964d0701")[0]["32e2465369a67a43fc47a941"].ToString();

      foreach (System.Char character in withChecksums)
      {
         try
         {
            // A character with no matching row makes Select return an empty array, so indexing [0]
            // throws and control goes to the catch.
            result += table.Select("c400f32696e2690537c19477" + character.ToString() + "")[0]["32e2465369a67a43fc47a941"].ToString();
         }
         catch
         {
            // Fail is called once for each unsupported character; if it returns, the loop moves on
            // and that character adds no pattern.
            Fail("Error: message type not supported");
         }
      }

      result += table.Select("cfca003b841869ad964d0701")[0]["32e2465369a67a43fc47a941"].ToString();
      result += ResourceStrings.GetString(-1865220809);
      // Removes the rows so the table holds no data between calls; FillTable also rebuilds the
      // columns, so the next Encode starts from the same layout.
      table.Clear();
      return result;
   }

   /// <summary>
   /// Rebuilds the table from scratch, clearing rows and columns first, so repeated calls never
   /// pile up duplicate rows that could change which row Select(...)[0] returns.
   /// </summary>
   private void FillTable()
   {
      table.Rows.Clear();
      table.Columns.Clear();
      // AppendChecksums parses the first column as an integer value, the second column gives the
      // character appended for a check number, and Encode reads the output pattern from the third.
      table.Columns.Add("70253e3a7d9923953985dfb0");
      table.Columns.Add("480e57c60de72eac4ccb29f0");
      table.Columns.Add("32e2465369a67a43fc47a941");
      // Each row is one triple of value, check character and pattern, read by the lookups in
      // Encode and AppendChecksums.
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865221961), ResourceStrings.GetString(-1865221961), ResourceStrings.GetString(-1865226962) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865220809), ResourceStrings.GetString(-1865220809), ResourceStrings.GetString(-1865226978) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865220836), ResourceStrings.GetString(-1865220836), ResourceStrings.GetString(-1865226994) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865220767), ResourceStrings.GetString(-1865220767), ResourceStrings.GetString(-1865226882) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865220682), ResourceStrings.GetString(-1865220682), ResourceStrings.GetString(-1865226898) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865220709), ResourceStrings.GetString(-1865220709), ResourceStrings.GetString(-1865226914) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865220640), ResourceStrings.GetString(-1865220640), ResourceStrings.GetString(-1865226930) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865221067), ResourceStrings.GetString(-1865221067), ResourceStrings.GetString(-1865226818) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865221094), ResourceStrings.GetString(-1865221094), ResourceStrings.GetString(-1865226834) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865221009), ResourceStrings.GetString(-1865221009), ResourceStrings.GetString(-1865226850) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865220940), ResourceStrings.GetString(-1865222029), ResourceStrings.GetString(-1865226866) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865220975), ResourceStrings.GetString(-1865220471), ResourceStrings.GetString(-1865226754) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865220866), ResourceStrings.GetString(-1865220367), ResourceStrings.GetString(-1865226770) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865220901), ResourceStrings.GetString(-1865223779), ResourceStrings.GetString(-1865226786) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223376), ResourceStrings.GetString(-1865223686), ResourceStrings.GetString(-1865226802) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223395), ResourceStrings.GetString(-1865223737), ResourceStrings.GetString(-1865227202) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223302), ResourceStrings.GetString(-1865224156), ResourceStrings.GetString(-1865227218) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223329), ResourceStrings.GetString(-1865224191), ResourceStrings.GetString(-1865227234) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223244), ResourceStrings.GetString(-1865224082), ResourceStrings.GetString(-1865227250) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223255), ResourceStrings.GetString(-1865224117), ResourceStrings.GetString(-1865227138) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223282), ResourceStrings.GetString(-1865224024), ResourceStrings.GetString(-1865227154) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223197), ResourceStrings.GetString(-1865223947), ResourceStrings.GetString(-1865227170) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223208), ResourceStrings.GetString(-1865223982), ResourceStrings.GetString(-1865227186) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223619), ResourceStrings.GetString(-1865222337), ResourceStrings.GetString(-1865227074) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223662), ResourceStrings.GetString(-1865222372), ResourceStrings.GetString(-1865227090) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223561), ResourceStrings.GetString(-1865222279), ResourceStrings.GetString(-1865227106) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223572), ResourceStrings.GetString(-1865222330), ResourceStrings.GetString(-1865227122) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223607), ResourceStrings.GetString(-1865222237), ResourceStrings.GetString(-1865227010) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223530), ResourceStrings.GetString(-1865222272), ResourceStrings.GetString(-1865227026) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223437), ResourceStrings.GetString(-1865222163), ResourceStrings.GetString(-1865227042) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223472), ResourceStrings.GetString(-1865222198), ResourceStrings.GetString(-1865227058) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223875), ResourceStrings.GetString(-1865222633), ResourceStrings.GetString(-1865229506) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223910), ResourceStrings.GetString(-1865222540), ResourceStrings.GetString(-1865229522) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223833), ResourceStrings.GetString(-1865222575), ResourceStrings.GetString(-1865229538) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223844), ResourceStrings.GetString(-1865222466), ResourceStrings.GetString(-1865229554) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223759), ResourceStrings.GetString(-1865222501), ResourceStrings.GetString(-1865229442) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223786), ResourceStrings.GetString(-1865220544), ResourceStrings.GetString(-1865229458) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223693), ResourceStrings.GetString(-1865223385), ResourceStrings.GetString(-1865229474) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223728), ResourceStrings.GetString(-1865220374), ResourceStrings.GetString(-1865229490) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865224131), ResourceStrings.GetString(-1865220674), ResourceStrings.GetString(-1865229378) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865224166), ResourceStrings.GetString(-1865223420), ResourceStrings.GetString(-1865229394) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865224089), ResourceStrings.GetString(-1865220968), ResourceStrings.GetString(-1865229410) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865224124), ResourceStrings.GetString(-1865220733), ResourceStrings.GetString(-1865229426) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865224031), ResourceStrings.GetString(-1865221118), ResourceStrings.GetString(-1865229314) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865224050), ResourceStrings.GetString(-1865221033), ResourceStrings.GetString(-1865229330) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223957), ResourceStrings.GetString(-1865220759), ResourceStrings.GetString(-1865229346) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865223992), ResourceStrings.GetString(-1865223935), ResourceStrings.GetString(-1865229362) });
      table.Rows.Add(new System.Object[] { ResourceStrings.GetString(-1865220544), ResourceStrings.GetString(-1865220933), ResourceStrings.GetString(-1865229762) });
   }

   /// <summary>
   /// Appends two check characters. Weights run from the rightmost character leftward, starting at
   /// 1 and wrapping back to 1 after 20 for the first check and after 15 for the second. The second
   /// check also covers the first check character.
   /// </summary>
   private System.String AppendChecksums(System.String text)
   {
      System.Int32[] firstWeights = new System.Int32[text.Length];
      System.Int32 weight = 1;

      // For a 3-character text, firstWeights becomes [3, 2, 1]. For 22 characters, positions 21
      // down to 2 get weights 1 to 20, then position 1 wraps to 1 and position 0 gets 2.
      for (System.Int32 position = text.Length - 1; position >= 0; position--)
      {
         if (weight > 20)
         {
            weight = 1;
         }

         firstWeights[position] = weight;
         weight++;
      }

      // This array is one slot longer than the text because the second sum also weighs the first
      // check character; for 3 characters the weights are [4, 3, 2, 1].
      System.Int32[] secondWeights = new System.Int32[text.Length + 1];
      weight = 1;

      for (System.Int32 position = text.Length; position >= 0; position--)
      {
         if (weight > 15)
         {
            weight = 1;
         }

         secondWeights[position] = weight;
         weight++;
      }

      System.Int32 sum = 0;

      for (System.Int32 position = 0; position < text.Length; position++)
      {
         // Each term is a weight times the first column of the character's row, parsed as an
         // Int32.
         sum += firstWeights[position] * System.Int32.Parse(table.Select("c400f32696e2690537c19477" + text[position].ToString() + "")[0]["70253e3a7d9923953985dfb0"].ToString());
      }

      // Example: values 5, 10 and 3 with weights 3, 2 and 1 give 15 + 20 + 3 = 38, and 38 % 47 =
      // 38, so the row found for 38 supplies the first check character.
      System.Int32 check = sum % 47;
      // The check number, behind a resource-string prefix, selects a row whose second column is
      // appended; sum then restarts at zero for the second pass.
      text += table.Select(ResourceStrings.GetString(-1865224578) + check.ToString() + "")[0]["480e57c60de72eac4ccb29f0"].ToString();
      sum = 0;

      // This loop runs over the lengthened text, so the appended check character gets weight 1,
      // the last entry of secondWeights.
      for (System.Int32 position = 0; position < text.Length; position++)
      {
         sum += secondWeights[position] * System.Int32.Parse(table.Select("c400f32696e2690537c19477" + text[position].ToString() + "")[0]["70253e3a7d9923953985dfb0"].ToString());
      }

      check = sum % 47;
      // The second check character goes after the first, and Encode then emits patterns for both.
      text += table.Select(ResourceStrings.GetString(-1865224578) + check.ToString() + "")[0]["480e57c60de72eac4ccb29f0"].ToString();
      return text;
   }

   /// <summary>
   /// Each call rebuilds the table and recomputes both checks before encoding.
   /// </summary>
   protected override System.String BuildName()
   {
      return Encode();
   }
}
