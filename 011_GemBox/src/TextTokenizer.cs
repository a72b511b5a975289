    internal sealed partial class TextTokenizer
    {
        private sealed partial class TextTokenEnumerator : System.Collections.Generic.IEnumerable<TextToken>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<TextToken>, System.Collections.IEnumerator, System.IDisposable
        {
            /// <summary>
            /// Stores the starting state a and the creating thread's id; GetEnumerator checks both.
            /// </summary>
            [System.Diagnostics.DebuggerHidden]
            public TextTokenEnumerator(int a)
            {
                cdnc = a;
                cdne = System.Environment.CurrentManagedThreadId;
            }
            [System.Diagnostics.DebuggerHidden]
            void System.IDisposable.Dispose()
            {
                // Only the state changes to -2; the shared buffer b.cdke and the flag b.cdkf keep
                // whatever the last step left.
                cdnc = -2;
            }
            /// <summary>
            /// Splits cdng into tokens, one per call. Characters collect in the tokenizer's buffer
            /// b.cdke. A separator first yields the pending buffer as a TextRun; the next call, in
            /// an odd state, yields the separator's own token; and the even state after that
            /// resumes scanning one character further. The local c is the flag given to each
            /// TextRun: it starts from b.cdkf, becomes true after a space, break or East Asian
            /// character, and becomes false after a soft or non-breaking hyphen.
            /// </summary>
            bool System.Collections.IEnumerator.MoveNext()
            {
                TextTokenizer b = cdnf;
                bool c;
                switch (cdnc)
                {
                    default:
                        return false;
                    // On the first call the flag carries over from the tokenizer's previous
                    // enumeration, and the buffer and the index restart at 0.
                    case 0:
                        cdnc = -1;
                        c = b.cdkf;
                        b.cdke.Length = 0;
                        cdnk = 0;
                        break;
                    case 1:
                        cdnc = -1;
                        b.cdke.Length = 0;
                        cdnd = new TextRun(StringTable.aowo(1961737328), true, null);
                        cdnc = 2;
                        return true;
                    case 3:
                        cdnc = -1;
                        b.cdke.Length = 0;
                        cdnd = new TextBreak(BreakKind.LineBreak, null);
                        cdnc = 4;
                        return true;
                    case 5:
                        cdnc = -1;
                        b.cdke.Length = 0;
                        cdnd = new TextBreak(BreakKind.LineBreak, null);
                        cdnc = 6;
                        return true;
                    case 7:
                        cdnc = -1;
                        b.cdke.Length = 0;
                        cdnd = new TextBreak(BreakKind.Tab, null);
                        cdnc = 8;
                        return true;
                    case 10:
                        cdnc = -1;
                        b.cdke.Length = 0;
                        cdnd = new TextRun(StringTable.aowo(1961827123), false, null);
                        cdnc = 11;
                        return true;
                    case 12:
                        cdnc = -1;
                        b.cdke.Length = 0;
                        cdnd = new TextRun(StringTable.aowo(1961826990), false, null);
                        cdnc = 13;
                        return true;
                    case 14:
                        cdnc = -1;
                        b.cdke.Length = 0;
                        cdnd = new TextRun(cdnl.ToString(), true, null);
                        cdnc = 15;
                        return true;
                    // After a space, line break, tab or East Asian token, the next run gets flag
                    // true and scanning moves past the separator.
                    case 2:
                    case 4:
                    case 6:
                    case 8:
                    case 15:
                        cdnc = -1;
                        c = true;
                        cdnk++;
                        break;
                    // The hyphen run included the '-' itself, so the buffer is cleared here, after
                    // it was yielded, rather than before.
                    case 9:
                        cdnc = -1;
                        b.cdke.Length = 0;
                        c = true;
                        cdnk++;
                        break;
                    case 11:
                    case 13:
                        cdnc = -1;
                        c = false;
                        cdnk++;
                        break;
                    // Final call after the trailing run: b.cdkf is reset to false, not to c, so
                    // the flag carried forward depends on whether text ended the input.
                    case 16:
                        cdnc = -1;
                        b.cdke.Length = 0;
                        b.cdkf = false;
                        return false;
                }
                while (cdnk < cdng.Length)
                {
                    cdnl = cdng[cdnk];
                    switch (cdnl)
                    {
                        // Example with b.cdkf false and input "ab c": "ab" is yielded with false
                        // (state 1), then the fixed TextRun with true (state 2). Scanning then
                        // resumes, and "c" is yielded with true at the end.
                        case ' ':
                            if (b.cdke.Length != 0)
                            {
                                cdnd = new TextRun(b.cdke.ToString(), c, null);
                                cdnc = 1;
                                return true;
                            }
                            cdnd = new TextRun(StringTable.aowo(1961737328), true, null);
                            cdnc = 2;
                            return true;
                        case '\r':
                            // A '\r' directly followed by '\n' is skipped, so "\r\n" yields one
                            // LineBreak, from the '\n'. A lone '\r', or one at the end of the
                            // input, yields its own LineBreak. The bounds check keeps cdnk + 1 in
                            // range.
                            if (cdnk < cdng.Length - 1 && cdng[cdnk + 1] == '\n')
                            {
                                break;
                            }
                            if (b.cdke.Length != 0)
                            {
                                cdnd = new TextRun(b.cdke.ToString(), c, null);
                                cdnc = 3;
                                return true;
                            }
                            cdnd = new TextBreak(BreakKind.LineBreak, null);
                            cdnc = 4;
                            return true;
                        case '\n':
                        case '\v':
                            if (b.cdke.Length != 0)
                            {
                                cdnd = new TextRun(b.cdke.ToString(), c, null);
                                cdnc = 5;
                                return true;
                            }
                            cdnd = new TextBreak(BreakKind.LineBreak, null);
                            cdnc = 6;
                            return true;
                        case '\t':
                            if (b.cdke.Length != 0)
                            {
                                cdnd = new TextRun(b.cdke.ToString(), c, null);
                                cdnc = 7;
                                return true;
                            }
                            cdnd = new TextBreak(BreakKind.Tab, null);
                            cdnc = 8;
                            return true;
                        // The hyphen stays in the buffer. Before a digit the run keeps growing, so
                        // "-5" stays one run. Otherwise the buffer, hyphen included, is yielded at
                        // once, so "well-known" gives "well-" and "known". At the last character
                        // the cdnk != cdng.Length - 1 test fails and the run is yielded.
                        case '-':
                            b.cdke.Append(cdnl);
                            if (cdnk != cdng.Length - 1 && char.IsDigit(cdng[cdnk + 1]))
                            {
                                break;
                            }
                            cdnd = new TextRun(b.cdke.ToString(), c, null);
                            cdnc = 9;
                            return true;
                        // Soft and non-breaking hyphens each yield any pending run, then a fixed
                        // TextRun of their own with flag false; the run after them also gets
                        // false.
                        case '\u00AD':
                            if (b.cdke.Length != 0)
                            {
                                cdnd = new TextRun(b.cdke.ToString(), c, null);
                                cdnc = 10;
                                return true;
                            }
                            cdnd = new TextRun(StringTable.aowo(1961827123), false, null);
                            cdnc = 11;
                            return true;
                        case '\u2011':
                            if (b.cdke.Length != 0)
                            {
                                cdnd = new TextRun(b.cdke.ToString(), c, null);
                                cdnc = 12;
                                return true;
                            }
                            cdnd = new TextRun(StringTable.aowo(1961826990), false, null);
                            cdnc = 13;
                            return true;
                        default:
                            // Non-East-Asian characters join the run. When cdni is set, a char
                            // below 61440 is shifted up by 61440, so 'A' (65) becomes 61505; chars
                            // at or above 61440 are kept as they are.
                            if (CharInfo.ahqu(cdnl) != CharWidthClass.EastAsian)
                            {
                                b.cdke.Append(cdni && cdnl < 61440 ? (char)(cdnl + 61440) : cdnl);
                                break;
                            }
                            // Each East Asian character becomes its own run with flag true, after
                            // any pending run. State 14 relies on cdnl still holding the character
                            // so it can be yielded on the next call.
                            if (b.cdke.Length != 0)
                            {
                                cdnd = new TextRun(b.cdke.ToString(), c, null);
                                cdnc = 14;
                                return true;
                            }
                            cdnd = new TextRun(cdnl.ToString(), true, null);
                            cdnc = 15;
                            return true;
                    }
                    cdnk++;
                }
                // End of input: a non-empty buffer is yielded once more (state 16). An empty one
                // ends the enumeration now and saves c into b.cdkf for the next enumeration.
                if (b.cdke.Length != 0)
                {
                    cdnd = new TextRun(b.cdke.ToString(), c, null);
                    cdnc = 16;
                    return true;
                }
                b.cdkf = c;
                return false;
            }
            /// <summary>
            /// Holds the last token set by MoveNext; it is not cleared when the enumeration ends.
            /// </summary>
            TextToken System.Collections.Generic.IEnumerator<TextToken>.Current
            {
                [System.Diagnostics.DebuggerHidden]
                get
                {
                    return cdnd;
                }
            }
            /// <summary>
            /// Restarting is not supported; GetEnumerator gives a new pass.
            /// </summary>
            [System.Diagnostics.DebuggerHidden]
            void System.Collections.IEnumerator.Reset()
            {
                throw new System.NotSupportedException();
            }
            object System.Collections.IEnumerator.Current
            {
                [System.Diagnostics.DebuggerHidden]
                get
                {
                    return cdnd;
                }
            }
            [System.Diagnostics.DebuggerHidden]
            System.Collections.Generic.IEnumerator<TextToken> System.Collections.Generic.IEnumerable<TextToken>.GetEnumerator()
            {
                TextTokenizer.TextTokenEnumerator a;
                // Reuse needs state -2 and the creating thread. A new instance also receives the
                // tokenizer cdnf, so both share b.cdke and b.cdkf, and one enumeration's final
                // flag seeds the next. Both paths copy the text cdnh and the flag cdnj into cdng
                // and cdni.
                if (cdnc == -2 && cdne == System.Environment.CurrentManagedThreadId)
                {
                    cdnc = 0;
                    a = this;
                }
                else
                {
                    a = new TextTokenizer.TextTokenEnumerator(0);
                    a.cdnf = cdnf;
                }
                a.cdng = cdnh;
                a.cdni = cdnj;
                return a;
            }
            [System.Diagnostics.DebuggerHidden]
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return ((System.Collections.Generic.IEnumerable<TextToken>)this).GetEnumerator();
            }
        }
    }
