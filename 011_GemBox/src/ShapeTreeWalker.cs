    internal sealed partial class ShapeTreeWalker : TokenSourceBase<TextContext, ItemKind, ParseOptions>
    {
        private sealed partial class PairedNodeEnumerator : System.Collections.Generic.IEnumerable<ShapeNode>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<ShapeNode>, System.Collections.IEnumerator, System.IDisposable
        {
            /// <summary>
            /// Stores the starting state and the id of the creating thread. GetEnumerator compares
            /// both to decide whether this object may serve as its own enumerator.
            /// </summary>
            [System.Diagnostics.DebuggerHidden]
            public PairedNodeEnumerator(int a)
            {
                ccjc = a;
                ccje = System.Environment.CurrentManagedThreadId;
            }
            /// <summary>
            /// Drops the ccjj reference and sets the state to -2, the value GetEnumerator tests
            /// before reusing this object.
            /// </summary>
            [System.Diagnostics.DebuggerHidden]
            void System.IDisposable.Dispose()
            {
                ccjj = null;
                ccjc = -2;
            }
            /// <summary>
            /// Returns ccjd as last stored; the getter does not check the state.
            /// </summary>
            ShapeNode System.Collections.Generic.IEnumerator<ShapeNode>.Current
            {
                [System.Diagnostics.DebuggerHidden]
                get
                {
                    return ccjd;
                }
            }
            /// <summary>
            /// Restarting is not supported; calling GetEnumerator again gives a fresh pass.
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
                    return ccjd;
                }
            }
            [System.Diagnostics.DebuggerHidden]
            System.Collections.Generic.IEnumerator<ShapeNode> System.Collections.Generic.IEnumerable<ShapeNode>.GetEnumerator()
            {
                ShapeTreeWalker.PairedNodeEnumerator a;
                // Reuse happens only when the state is -2 and the call comes from the creating
                // thread; the object then moves to state 0. Any other call, such as a second
                // GetEnumerator on the same object, gets a new instance starting at 0. Either way,
                // ccjg and ccji are copied into the working fields ccjf and ccjh.
                if (ccjc == -2 && ccje == System.Environment.CurrentManagedThreadId)
                {
                    ccjc = 0;
                    a = this;
                }
                else
                {
                    a = new ShapeTreeWalker.PairedNodeEnumerator(0);
                }
                a.ccjf = ccjg;
                a.ccjh = ccji;
                return a;
            }
            [System.Diagnostics.DebuggerHidden]
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return ((System.Collections.Generic.IEnumerable<ShapeNode>)this).GetEnumerator();
            }
        }
        private sealed partial class NodeSequenceEnumerator : System.Collections.Generic.IEnumerable<ShapeNode>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<ShapeNode>, System.Collections.IEnumerator, System.IDisposable
        {
            [System.Diagnostics.DebuggerHidden]
            public NodeSequenceEnumerator(int a)
            {
                ccjw = a;
                ccjy = System.Environment.CurrentManagedThreadId;
            }
            [System.Diagnostics.DebuggerHidden]
            void System.IDisposable.Dispose()
            {
                // Only the state changes; cckb and ccjz keep their references.
                ccjw = -2;
            }
            bool System.Collections.IEnumerator.MoveNext()
            {
                // Yields one of two sequences. If ccjz.bnnz() is empty, ccjz.bnnv receives
                // cckb.aidh(); then cckb.cebn is yielded if set (state 1), followed by cckb (state
                // 2). If cebn is null, ErrorReporter.bowd is called and only cckb follows. If
                // bnnz() was not empty, only cckb is yielded. State -1 marks a step in progress,
                // and -2, -1 and unknown states return false.
                switch (ccjw)
                {
                    default:
                        return false;
                    case 0:
                        ccjw = -1;
                        if (ccjz.bnnz().Count == 0)
                        {
                            ccjz.bnnv(cckb.aidh());
                            if (cckb.cebn == null)
                            {
                                // The report does not end the sequence: break falls through to
                                // yield cckb.
                                ErrorReporter.bowd(cckb.__n9c7f26c9676fa76593157ce0(), false, cckb.aptg()); break;
                            }
                            ccjx = cckb.cebn;
                            ccjw = 1;
                            return true;
                        }
                        break;
                    case 1:
                        ccjw = -1;
                        break;
                    case 2:
                        ccjw = -1; return false;
                }
                // Every yielding path ends with cckb, and state 2 makes the next call return
                // false.
                ccjx = cckb;
                ccjw = 2;
                return true;
            }
            ShapeNode System.Collections.Generic.IEnumerator<ShapeNode>.Current
            {
                [System.Diagnostics.DebuggerHidden]
                get
                {
                    return ccjx;
                }
            }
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
                    return ccjx;
                }
            }
            [System.Diagnostics.DebuggerHidden]
            System.Collections.Generic.IEnumerator<ShapeNode> System.Collections.Generic.IEnumerable<ShapeNode>.GetEnumerator()
            {
                ShapeTreeWalker.NodeSequenceEnumerator a;
                // Same reuse rule as PairedNodeEnumerator. cckc and ccka are copied into cckb and
                // ccjz, the fields that MoveNext reads.
                if (ccjw == -2 && ccjy == System.Environment.CurrentManagedThreadId)
                {
                    ccjw = 0;
                    a = this;
                }
                else
                {
                    a = new ShapeTreeWalker.NodeSequenceEnumerator(0);
                }
                a.cckb = cckc;
                a.ccjz = ccka;
                return a;
            }
            [System.Diagnostics.DebuggerHidden]
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return ((System.Collections.Generic.IEnumerable<ShapeNode>)this).GetEnumerator();
            }
        }
    }
