internal sealed partial class ElementTree {
    private sealed partial class ItemWalker : System.Collections.IEnumerable, System.IDisposable, System.Collections.IEnumerator {
        [System.Diagnostics.DebuggerHidden]
        public ItemWalker(int state) {
            mui = state;
            muk = System.Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// Hand-written iterator state machine. State 0 starts the outer walk, 1 resumes it after a
        /// top-level shape, 2 resumes inside a group's children; -3 and -4 mark the open outer and
        /// inner enumerators so Dispose knows what to release.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext() {
            bool finished = false;
            try {
                bool resumeInner = false;
                switch (mui) {
                case 0:
                    mui = -1;
                    muo = mum.__nac8f4f8c8e4a6239e5dc2013().wfz();
                    mui = -3;
                    break;
                case 1:
                    mui = -3;
                    break;
                case 2:
                    mui = -4;
                    resumeInner = true;
                    break;
                default:
                    finished = true;
                    return false;
                }

                while (true) {
                    if (!resumeInner) {
                        if (!muo.MoveNext()) break;
                        era item = muo.Current;
                        // Top-level shapes are yielded directly; groups are expanded only one
                        // level deep, and children that are not shapes are skipped.
                        eft shape = (object) item as eft;
                        if (shape != null) {
                            muj = shape;
                            mui = 1;
                            finished = true;
                            return true;
                        }

                        LinkedDescriptor group = (object) item as LinkedDescriptor;
                        // Items that are neither a shape nor a group are ignored.
                        if (group == null) continue;
                        mup = group.Children().wfz();
                        mui = -4;
                    }

                    resumeInner = false;
                    while (mup.MoveNext()) {
                        eft child = (object) mup.Current as eft;
                        if (child != null) {
                            muj = child;
                            mui = 2;
                            finished = true;
                            return true;
                        }
                    }

                    // The inner enumerator is released and cleared before the next outer item, so
                    // a later Dispose does not release it twice.
                    mur();
                    mup = default(cif<era>.cig);
                }

                muq();
                muo = default(cif<era>.cig);
                finished = true;
                return false;
            } finally {
                // Any exit other than a normal yield or end, such as an exception, disposes the
                // walker so both enumerators are released.
                if (!finished) {
                    ((System.IDisposable) this).Dispose();
                }
            }
        }
    }

    private sealed partial class NestedWalker : System.Collections.IEnumerable, System.IDisposable, System.Collections.IEnumerator {
        [System.Diagnostics.DebuggerHidden]
        public NestedWalker(int state) {
            mus = state;
            muu = System.Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// Same state scheme as ItemWalker: 0 starts, 1 resumes inside the current shape's items,
        /// and -3 and -4 mark the open outer and inner enumerators.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext() {
            bool finished = false;
            try {
                bool resumeInner = false;
                switch (mus) {
                case 0:
                    mus = -1;
                    mux = ElementTree.muc(muv).GetEnumerator();
                    mus = -3;
                    break;
                case 1:
                    mus = -4;
                    resumeInner = true;
                    break;
                default:
                    finished = true;
                    return false;
                }

                while (true) {
                    if (!resumeInner) {
                        if (!((System.Collections.IEnumerator) mux).MoveNext()) break;
                        eft shape = mux.Current;
                        muy = shape.__nac8f4f8c8e4a6239e5dc2013().wfz();
                        mus = -4;
                    }

                    resumeInner = false;
                    while (muy.MoveNext()) {
                        // Only items of the wanted type are yielded; others are skipped and the
                        // walk continues.
                        ekv item = (object) muy.Current as ekv;
                        if (item != null) {
                            mut = item;
                            mus = 1;
                            finished = true;
                            return true;
                        }
                    }

                    // Each shape's item enumerator is released before the next shape is read.
                    mva();
                    muy = default(cif<era>.cig);
                }

                muz();
                mux = null;
                finished = true;
                return false;
            } finally {
                if (!finished) {
                    ((System.IDisposable) this).Dispose();
                }
            }
        }
    }
}
