internal sealed partial class ScaledSeriesSet : eyk<dlw, gjy, cba> {
    /// <summary>
    /// Starts anvk at 1 and anvs as an empty list, so a new instance has no gso entries.
    /// </summary>
    public ScaledSeriesSet() {
        anvk = 1d;
        anvs = new System.Collections.Generic.List<gso>();
    }
    private sealed class EnabledState {
        public EnabledState(bool a) {
            Enabled = a;
        }

        public bool Enabled;
    }

    private sealed class WeightedSource {
        public WeightedSource(gcr a, double b, ewp c) {
            Source = a;
            Weight = b;
            Target = c;
        }

        public gcr Source;
        public double Weight;
        public ewp Target;
    }

    private sealed partial class NodeIterator : System.Collections.IEnumerable, System.IDisposable, System.Collections.IEnumerator {
        [System.Diagnostics.DebuggerHidden]
        public NodeIterator(int a) {
            anzb = a;
            anzd = System.Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// Yields at most two items. From state 0 with an empty aqzw() result, a non-null bdya
        /// comes first, then anzg; otherwise anzg is yielded alone. States 2 and -1 return false.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext() {
            switch (anzb) {
                default:
                    return false;
                case 0:
                    anzb = -1;
                    // The aqzp and aayt calls run only when aqzw() is empty.
                    if (anze.aqzw().Count == 0) {
                        anze.aqzp(anzg.abjh());
                        if (anzg.bdya == null) {
                            cwr.aayt(anzg.__n92f7efb6cb9348e26ded8e60(), false, anzg.aubm());
                        }
                        else {
                            // State 1 makes the next call skip to yielding anzg.
                            anzc = anzg.bdya;
                            anzb = 1;
                            return true;
                        }
                    }
                    break;
                case 1:
                    anzb = -1;
                    break;
                case 2:
                    anzb = -1;
                    return false;
            }
            // State 2 makes the following call end the sequence.
            anzc = anzg;
            anzb = 2;
            return true;
        }
    }
}
