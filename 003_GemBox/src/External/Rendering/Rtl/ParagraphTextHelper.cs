/*
 * Prepares a paragraph's text runs for right-to-left rendering, working only on Text elements in
 * FormattedText that sit directly in the paragraph or one level inside a hyperlink. Correct runs a
 * fixed pipeline: split runs so each holds one bidi class, chain neighbouring runs, reshape Arabic
 * letters, strip direction marks, swap matched brackets, then reverse neutral runs. Splitting must
 * come first because every later step reads the per-run BidiClass, and linking must come before
 * glyph correction, which reads PreviousText and NextText. The static entry points wrap the
 * paragraph in a short-lived helper whose only state is that paragraph.
 */
using System.Collections.Generic;
using System.Linq;

using GemBox.Characters;

using External.Rendering.DocumentObjectModel;
using External.Rendering.DocumentObjectModel.Fields;

namespace External.Rendering.Rtl
{
    internal class ParagraphTextHelper
    {
        private readonly Paragraph para;

        /// <summary>
        /// Transforms paragraph to prepare it for right to left rendering.
        /// - Splits texts based on BidiClass.
        /// - Links splitted texts so you can easily get a previous or next text relative to the given text.
        /// - Transforms arabic texts to correct glyphs based on text position.
        /// - Removes control characters.
        /// - Reverses neutral texts based on Bidi rules.
        /// </summary>
        public ParagraphTextHelper(Paragraph para)
        {
            this.para = para;
        }

        public static void Correct(Paragraph para)
        {
            new ParagraphTextHelper(para).Correct();
        }

        public static void CorrectIfContainsRtl(Paragraph para)
        {
            new ParagraphTextHelper(para).CorrectIfContainsRtl();
        }

        /// <summary>
        /// Sets ContainsRtlText and runs the pipeline only when some run has a strong right-to-left
        /// character; otherwise the paragraph is not modified at all.
        /// </summary>
        private void CorrectIfContainsRtl()
        {
            if (ContainsRtl())
            {
                para.ContainsRtlText = true;
                Correct();
            }
        }

        private bool ContainsRtl()
        {
            // Returns on the first strong right-to-left character found, so a long paragraph is
            // only scanned until its first RTL character.
            foreach (Text text in TraverseTexts(para))
            {
                for (int i = 0; i < text.Content.Length; i++)
                {
                    if (CharacterInfo.IsRtlStrong(text.Content, i))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void Correct()
        {
            SplitTexts();
            LinkTexts();
            CorrectGlyphs();
            CorrectTexts();
            CorrectBrackets();
            ReverseTexts();
        }

        /// <summary>
        /// Split texts, so that one text holds one bidi class.
        /// </summary>
        private void SplitTexts()
        {
            foreach (FormattedText formattedText in TraverseFormattedTexts(para))
            {
                Text text;
                // Walks the list by Next instead of enumerating it, because a split inserts the
                // remainder right after the current Text; the loop then visits that new Text and
                // splits it again, so one run with three class changes ends as four Text elements.
                for (ParagraphElement paragraphElement = formattedText.Elements.First; paragraphElement != null; paragraphElement = paragraphElement.Next)
                {
                    if ((text = paragraphElement as Text) != null)
                    {
                        SplitTextBasedOnBidiClasses(text);
                    }
                }
            }
        }

        private void SplitTextBasedOnBidiClasses(Text text)
        {
            // An empty Text keeps its previous BidiClass and is never split.
            if (text.Content.Length == 0)
            {
                return;
            }

            text.BidiClass = CharacterInfo.DetermineBidiClass(text.Content, 0);

            for (int i = 1; i < text.Content.Length; i++)
            {
                // A low surrogate is never a split point, so a surrogate pair stays in one Text;
                // its class is taken at the high surrogate.
                if (char.IsLowSurrogate(text.Content[i]))
                {
                    continue;
                }

                BidiClass curCharBidiClass = CharacterInfo.DetermineBidiClass(text.Content, i);
                // nonspacing marks should stay together with the last text
                if (curCharBidiClass == BidiClass.NonspacingMark || curCharBidiClass == text.BidiClass)
                {
                    continue;
                }

                // Example: if the class changes at index 2 of "ab12", this Text keeps "ab" and a
                // new Text holding "12" is inserted right after it; the new Text gets its own
                // class when the outer loop reaches it.
                text.ParentCollection.AddAfter(text, new Text(text.Content.Substring(i)));

                text.Content = text.Content.Substring(0, i);

                return;
            }
        }

        /// <summary>
        /// Builds PreviousText and NextText chains across FormattedText and hyperlink boundaries. A
        /// BookmarkField is passed over without breaking the chain, any other direct paragraph
        /// element ends it, and non-FormattedText elements inside a hyperlink are skipped without
        /// ending it.
        /// </summary>
        private void LinkTexts()
        {
            Text previous = null;

            foreach (ParagraphElement el in para.Elements)
            {
                if (el is FormattedText formattedText)
                {
                    LinkInFormattedText(formattedText, ref previous);
                }
                else if (el is Hyperlink hl)
                {
                    foreach (ParagraphElement hlEl in hl.Elements)
                    {
                        if (hlEl is FormattedText formattedText2) { LinkInFormattedText(formattedText2, ref previous); }
                    }
                }
                else if (el is BookmarkField)
                {
                    continue;
                }
                else
                {
                    previous = null;
                }
            }
        }

        private void LinkInFormattedText(FormattedText formattedText, ref Text previous)
        {
            foreach (ParagraphElement formattedEl in formattedText.Elements)
            {
                if (formattedEl is Text text)
                {
                    // First Text after a break starts a new chain, so it gets no PreviousText.
                    if (previous == null)
                    {
                        previous = text;
                    }
                    else
                    {
                        previous.NextText = text;
                        text.PreviousText = previous;
                        previous = text;
                    }
                }
                else
                {
                    // A non-Text element inside the formatted text also breaks the chain, so glyph
                    // shaping never joins across it.
                    previous = null;
                }
            }
        }

        /// <summary>
        /// Only runs classed as Arabic letters are reshaped; each run's neighbours come from the
        /// links built earlier.
        /// </summary>
        private void CorrectGlyphs()
        {
            foreach (Text t in TraverseTexts(para))
            {
                if (t.BidiClass == BidiClass.ArabicLetter)
                {
                    t.Content = ConvertToCorrectGlyphs(t);
                }
            }
        }

        private void CorrectTexts()
        {
            // Removes the left-to-right mark from LTR runs, the right-to-left mark from RTL runs
            // and the zero-width non-joiner from boundary-neutral runs. This runs after
            // CorrectGlyphs, so a removed mark was still present as the neighbour character handed
            // to the glyph converter.
            foreach (Text t in TraverseTexts(para))
            {
                if (t.BidiClass == BidiClass.LeftToRight)
                {
                    t.Content = t.Content.Replace("\u200E", "");
                }
                else if (t.BidiClass == BidiClass.RightToLeft)
                {
                    t.Content = t.Content.Replace("\u200F", "");
                }
                else if (t.BidiClass == BidiClass.BoundaryNeutral)
                {
                    t.Content = t.Content.Replace("\u200C", "");
                }
            }
        }

        private string ConvertToCorrectGlyphs(Text text)
        {
            char? previous = null;
            char? next = null;

            // Neighbour characters are the last character of the previous linked run and the first
            // of the next one; each stays null when there is no link or the neighbour is empty.
            if (text.PreviousText != null && text.PreviousText.Content.Length > 0)
            {
                previous = text.PreviousText.Content[text.PreviousText.Content.Length - 1];
            }
            if (text.NextText != null && text.NextText.Content.Length > 0)
            {
                next = text.NextText.Content[0];
            }

            return ArabicGlyphConverter.ConvertToArabicGlyphs(text.Content, previous, next);
        }

        /// <summary>
        /// Reverses the characters of neutral runs only when their FormattedText is right-to-left.
        /// It runs after CorrectBrackets, so bracket positions recorded there refer to the
        /// unreversed text.
        /// </summary>
        private void ReverseTexts()
        {
            foreach (FormattedText formattedText in TraverseFormattedTexts(para))
            {
                foreach (ParagraphElement element in formattedText.Elements)
                {
                    if (element is Text t && IsNeutralClass(t.BidiClass))
                    {
                        if (formattedText.RightToLeft)
                        {
                            t.Content = RtlHelpers.Reverse(t.Content);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only for right-to-left paragraphs and only on runs classed OtherNeutral. The
        /// bracket stack is shared across all runs, so an opener and its closer may sit in
        /// different Text elements. Example: "(a)" becomes ")a(", so after reversal and
        /// right-to-left layout the brackets face the right way; an unmatched bracket is left
        /// unchanged.
        /// </summary>
        private void CorrectBrackets()
        {
            if (!para.Format.RightToLeft)
            {
                return;
            }

            LinkedList<PunctuationPosition> punctuationStack = new LinkedList<PunctuationPosition>();

            foreach (Text text in TraverseTexts(para))
            {
                if (text.BidiClass == BidiClass.OtherNeutral)
                {
                    for (int i = 0; i < text.Content.Length; i++)
                    {
                        char punctuation = text.Content[i];

                        if (CharacterInfo.IsPunctuationStart(punctuation))
                        {
                            // Adding at the front makes the list behave as a stack, so the search
                            // from First finds the most recent opener.
                            punctuationStack.AddFirst(new PunctuationPosition(punctuation, text, i));
                        }
                        else if (CharacterInfo.IsPunctuationEnd(punctuation))
                        {
                            // Openers of other kinds stay on the stack; a closer with no matching
                            // opener is left as is.
                            PunctuationPosition posPair = PullFirstMatchingPunctuationStart(punctuationStack, punctuation);
                            if (posPair != null)
                            {
                                // Both characters are swapped in place; ReplaceAt keeps the string
                                // length, so other positions already recorded for the same Text
                                // stay valid.
                                posPair.Text.Content = ReplaceAt(posPair.Text.Content, posPair.PositionInText, punctuation);
                                text.Content = ReplaceAt(text.Content, i, CharacterInfo.GetMatchingPunctuationStart(punctuation));
                            }
                        }
                    }
                }
            }
        }

        private PunctuationPosition PullFirstMatchingPunctuationStart(LinkedList<PunctuationPosition> punctuationStack, char punctuationEnd)
        {
            char matchingPunctuationStart = CharacterInfo.GetMatchingPunctuationStart(punctuationEnd);

            for (LinkedListNode<PunctuationPosition> currItem = punctuationStack.First; currItem != null; currItem = currItem.Next)
            {
                if (currItem.Value.PunctuationType == matchingPunctuationStart)
                {
                    punctuationStack.Remove(currItem);
                    return currItem.Value;
                }
            }

            return null;
        }

        private string ReplaceAt(string str, int index, char ch)
        {
            char[] chars = str.ToCharArray();
            chars[index] = ch;

            return new string(chars);
        }

        #region Paragraph traversal

        /// <summary>
        /// Yields FormattedText that is a direct child of the paragraph or a direct child of a
        /// hyperlink; all other elements and deeper nesting are ignored.
        /// </summary>
        public static IEnumerable<FormattedText> TraverseFormattedTexts(Paragraph para)
        {
            FormattedText formattedText;
            foreach (ParagraphElement paraEl in para.Elements)
            {
                if ((formattedText = paraEl as FormattedText) != null)
                {
                    yield return formattedText;
                }
                else if (paraEl is Hyperlink hl)
                {
                    foreach (ParagraphElement hlEl in hl.Elements)
                    {
                        if ((formattedText = hlEl as FormattedText) != null) { yield return formattedText; }
                    }
                }
            }
        }

        public static IEnumerable<Text> TraverseTexts(Paragraph para)
        {
            foreach (FormattedText formatted in TraverseFormattedTexts(para))
            {
                foreach (ParagraphElement paraEl in formatted.Elements)
                {
                    if (paraEl is Text text) { yield return text; }
                }
            }
        }

        #endregion

        /// <summary>
        /// Only these five classes count as neutral for reversal; letters, numbers and the other
        /// classes never reach RtlHelpers.Reverse.
        /// </summary>
        private static bool IsNeutralClass(BidiClass bidiClass)
        {
            switch (bidiClass)
            {
                case BidiClass.EuropeanSeparator:
                case BidiClass.EuropeanTerminator:
                case BidiClass.CommonSeparator:
                case BidiClass.WhiteSpace:
                case BidiClass.OtherNeutral:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Used for determining bidi class of paragraph for rendering lists.
        /// </summary>
        public static bool StartsWithRtl(Paragraph paragraph)
        {
            // The first non-whitespace character in the paragraph decides the result; an empty or
            // all-whitespace paragraph gives false.
            foreach (Text text in TraverseTexts(paragraph))
            {
                for (int i = 0; i < text.Content.Length; i++)
                {
                    if (char.IsWhiteSpace(text.Content[i]))
                        continue;

                    return CharacterInfo.IsRtlStrong(text.Content, i);
                }
            }

            return false;
        }

        /// <summary>
        /// Records an opening bracket character, the Text holding it and its index there, so the
        /// bracket can be rewritten once its closer is found.
        /// </summary>
        private class PunctuationPosition
        {
            public char PunctuationType { get; }
            public Text Text { get; }
            public int PositionInText { get; }

            public PunctuationPosition(char punctuationType, Text text, int positionInText)
            {
                this.PunctuationType = punctuationType;
                this.Text = text;
                this.PositionInText = positionInText;
            }
        }
    }
}
