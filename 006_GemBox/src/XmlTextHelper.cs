/*
 * Provides low-level reading helpers for markup text read through ITextSource, plus string and
 * whitespace utilities. ReadAttribute drives the attribute path: ReadName collects the name,
 * SkipWhitespace moves past spaces after the equals sign, and ReadQuotedValue or ReadUnquotedValue
 * fills the shared StringBuilder, whose text is then XML-unescaped. The readers treat GetCurrent
 * as a character code and MoveNext as the step forward, and leave the reader on the first
 * character they did not consume. AppendNodeText walks a node tree and collects text, normalizing
 * whitespace by an xml:space value.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

internal static class XmlTextHelper
{
   /// <summary>
   /// Leading whitespace is skipped, because isBreakable is only set once the name has content. For
   /// input "  id  = x" the builder ends as "id" and the reader stops at the equals sign, with the
   /// spaces after the name consumed; for "id x" it stops at x.
   /// </summary>
   private static void ReadName(ITextSource reader, StringBuilder builder)
   {
      System.Boolean isBreakable = false;
      XmlTextHelper.ResetBuilder(builder);

      while (true)
      {
         switch (reader.GetCurrent())
         {
            // These are the same four codes that IsSpaceCharacter tests as tab, line feed,
            // carriage return and space.
            case 9:
            case 10:
            case 13:
            case 32:
               if (builder.Length > 0)
               {
                  isBreakable = true;
               }

               break;
            // These delimiters end the name without being consumed, so the caller sees them next;
            // ReadAttribute relies on this to find the equals sign, code 61.
            case 34:
            case 39:
            case 47:
            case 60:
            case 61:
            case 62:
            case 93:
            case 123:
               return;
            default:
               if (isBreakable)
               {
                  return;
               }

               builder.Append((System.Char)reader.GetCurrent());
               break;
         }

         if (!reader.MoveNext())
         {
            break;
         }
      }
   }

   /// <summary>
   /// Appends to the builder without clearing it, since ReadAttribute resets it first. Quote
   /// characters are not among the stop codes, so they stay part of an unquoted value.
   /// </summary>
   private static void ReadUnquotedValue(ITextSource reader, StringBuilder builder)
   {
      System.Boolean isBreakable = false;

      do
      {
         switch (reader.GetCurrent())
         {
            case 9:
            case 10:
            case 13:
            case 32:
               if (builder.Length > 0)
               {
                  isBreakable = true;
               }

               break;
            case 62:
               // A slash just before the closing angle bracket belongs to a self-closing tag, so
               // it is dropped: "b/>" yields b, with the reader on the bracket.
               if (builder.Length > 0 && builder[builder.Length - 1] == '/')
               {
                  builder.Length--;
               }

               return;
            case 60:
            case 93:
            case 123:
               return;
            default:
               if (isBreakable)
               {
                  return;
               }

               builder.Append((System.Char)reader.GetCurrent());
               break;
         }
      } while (reader.MoveNext());
   }

   public static System.Boolean StartsWithText(StringBuilder builder, System.String value, StringComparison comparison)
   {
      return builder.Length >= value.Length && builder.ToString(0, value.Length).Equals(value, comparison);
   }

   public static System.Boolean EndsWithText(StringBuilder builder, System.String value, StringComparison comparison)
   {
      return builder.Length >= value.Length && builder.ToString(builder.Length - value.Length, value.Length).Equals(value, comparison);
   }

   public static System.Boolean ContainsWord(System.String text, System.String value, StringComparison comparison)
   {
      // Only the first occurrence is checked, and only the character after it: "abc ab" with ab
      // gives false, while "xab" gives true.
      int valueIndex = text.IndexOf(value, comparison);
      return valueIndex >= 0 && (text.Length == valueIndex + value.Length || IsSpaceCharacter(text[valueIndex + value.Length]));
   }

   public static System.Boolean StartsWithWord(System.String text, System.String value, StringComparison comparison)
   {
      // A hyphen after the value also ends the word, so "en-US" starts with the word en; IndexOf
      // must return 0, so a later match does not count.
      return text.IndexOf(value, comparison) == 0 && (text.Length == value.Length || IsSpaceCharacter(text[value.Length]) || text[value.Length] == '-');
   }

   public static System.Exception CreateFormatException(System.Int32 index, System.Char character)
   {
      // The message reads like 5: 'x'. for index 5 and character x, formatted with the invariant
      // culture.
      return new System.FormatException(System.String.Format(CultureInfo.InvariantCulture, "{0}: '{1}'.", index, character));
   }

   public static System.Boolean IsSpaceCharacter(System.Char character)
   {
      return character == '\t' || character == '\n' || character == '\r' || character == ' ';
   }

   public static void SkipWhitespace(ITextSource reader, System.Boolean throwAtEnd)
   {
      // An end marker of -1 casts to U+FFFF, which is not a space, so the loop ends and the check
      // below sees the negative value.
      while (XmlTextHelper.IsSpaceCharacter((System.Char)reader.GetCurrent()))
      {
         if (!reader.MoveNext())
         {
            break;
         }
      }

      // Running out of input raises EndOfStreamException only when throwAtEnd is set; otherwise
      // the caller must test GetCurrent itself.
      if (throwAtEnd && reader.GetCurrent() < 0)
      {
         throw new EndOfStreamException();
      }
   }

   /// <summary>
   /// A null builder is replaced only through the return value; the callers in this class ignore
   /// the result, so they need a non-null builder.
   /// </summary>
   public static StringBuilder ResetBuilder(StringBuilder builder)
   {
      if (builder == null)
      {
         return new StringBuilder();
      }
      else
      {
         builder.Length = 0;
         return builder;
      }
   }

   public static void PrependText(StringBuilder builder, System.String value)
   {
      // Copies the current contents out before clearing, then writes value followed by the old
      // text.
      System.String existing = builder.ToString();
      XmlTextHelper.ResetBuilder(builder);
      builder.Append(value);
      builder.Append(existing);
   }

   public static void ReadQuotedValue(ITextSource reader, StringBuilder builder, System.Boolean skipClosingQuote)
   {
      // The reader must be on the opening quote. Characters are copied until the same quote or the
      // end of input, without unescaping.
      System.Char quote = (System.Char)reader.GetCurrent();

      while (reader.MoveNext() && reader.GetCurrent() != quote)
      {
         builder.Append((System.Char)reader.GetCurrent());
      }

      if (skipClosingQuote)
      {
         // Steps past the closing quote so that the next read starts after the value.
         reader.MoveNext();
      }
   }

   public static System.Boolean ReadAttribute(ITextSource reader, StringBuilder builder, out System.String name, out System.String value)
   {
      XmlTextHelper.ReadName(reader, builder);
      name = builder.ToString();
      value = null;

      // Returns false only when no name was read, true with a null value for a bare name without
      // an equals sign, and true with the unescaped text otherwise.
      if (name.Length == 0)
      {
         return false;
      }
      else if (reader.GetCurrent() != '=')
      {
         return true;
      }
      else
      {
         reader.MoveNext();
         // Input that ends right after the equals sign throws EndOfStreamException here.
         XmlTextHelper.SkipWhitespace(reader, true);
         XmlTextHelper.ResetBuilder(builder);
         System.Int32 quote = reader.GetCurrent();

         if (quote == '\"' || quote == '\'')
         {
            XmlTextHelper.ReadQuotedValue(reader, builder, true);
         }
         else
         {
            XmlTextHelper.ReadUnquotedValue(reader, builder);
         }

         value = ColorNames.UnescapeXml(builder.ToString());
         return true;
      }
   }

   /// <summary>
   /// Each run of characters matching isSpace becomes one space, and none is added while the
   /// builder is empty or already ends in such a character; "a, space, tab, space, b" gives "a b".
   /// The test reads the builder, so runs also collapse across separate calls.
   /// </summary>
   private static void AppendWithCollapsedSpaces(System.String text, StringBuilder builder, System.Predicate<System.Char> isSpace)
   {
      foreach (System.Char character in text)
      {
         if (isSpace(character))
         {
            if (builder.Length > 0 && !isSpace(builder[builder.Length - 1]))
            {
               builder.Append(' ');
            }
         }
         else
         {
            builder.Append(character);
         }
      }
   }

   public static void AppendNormalizedText(System.String text, StringBuilder builder, ComputedStyle style)
   {
      // A null style passes null, which selects full whitespace collapsing.
      XmlTextHelper.AppendNormalizedText(text, builder, style?["xml:space"]);
   }

   public static void AppendNormalizedText(System.String text, StringBuilder builder, System.String xmlSpace)
   {
      if (System.String.IsNullOrEmpty(text))
      {
         return;
      }
      else if (xmlSpace == "default" || xmlSpace == "preserve")
      {
         builder.Append(text);
      }
      else if (xmlSpace == "*no-multiple-ignorable-whitespace*")
      {
         XmlTextHelper.AppendWithCollapsedSpaces(text, builder, character => character == '\t' || character == '\f' || character == ' ');
      }
      else
      {
         XmlTextHelper.AppendWithCollapsedSpaces(text, builder, character => character == '\t' || character == '\n' || character == '\f' || character == '\r' || character == ' ');
      }
   }

   public static void AppendNodeText(DomNode node, StringBuilder builder, System.Boolean respectSpacing)
   {
      switch (node.GetNodeType())
      {
         // Node kinds other than text, element and document add nothing.
         default:
            break;
         case NodeKind.Text:
            // The xml:space value comes from the parent's GetBinder result only when
            // respectSpacing is set; otherwise null selects full collapsing.
            XmlTextHelper.AppendNormalizedText(((TextStringObject)node).GetText(), builder, respectSpacing ? (node.GetParent() as ConfigNode)?.GetBinder() : null);
            break;
         case NodeKind.Element:
            ConfigNode element = (ConfigNode)node;

            // Void elements have no children: br adds a line break through AppendLine, and any
            // other void element adds nothing.
            if (!element.IsVoid())
            {
               foreach (DomNode child in element.GetChildren())
               {
                  XmlTextHelper.AppendNodeText(child, builder, respectSpacing);
               }
            }
            else if (element.GetName() == "br")
            {
               builder.AppendLine();
            }

            break;
         case NodeKind.Document:
            XmlTextHelper.AppendNodeText(((DocumentSource)node).GetRoot(), builder, respectSpacing);
            break;
      }
   }
}
