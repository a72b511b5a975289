/*
 * Holds a cache and its small nested helpers: ScanContext bundles a page source, scale and node,
 * FlagHolder wraps one flag, and two enumerators step through an int state. LoadEnumerator yields
 * at most two items. When gfv's anmn() collection is empty, it first loads gfv from gfx.ajeq() and
 * may yield gfx.aqwt. In each run from state 0, it ends by yielding gfx itself.
 */
namespace GemBox.Presentation.Dashboard
{
    internal sealed partial class SessionCache : CacheBase<EntryKey, EntryValue, EntryOptions>
    {
        public SessionCache()
        {
            // gat starts at 1 for every new cache.
            gat = 1d;
        }

        private sealed partial class ScanContext
        {
            public ScanContext(PageSource source, double scale, Node node)
            {
                gey = source;
                gez = scale;
                gfa = node;
            }
        }

        private sealed partial class FlagHolder
        {
            public FlagHolder(bool flag)
            {
                gfg = flag;
            }
        }

        private sealed partial class CountEnumerator : System.Collections.IEnumerable, System.IDisposable, System.Collections.IEnumerator
        {
            [System.Diagnostics.DebuggerHidden]
            public CountEnumerator(int state)
            {
                gfk = state;
                // The enumerator keeps the id of the thread that built it, next to its starting
                // state.
                gfm = System.Environment.CurrentManagedThreadId;
            }
        }

        private sealed partial class LoadEnumerator : System.Collections.IEnumerable, System.IDisposable, System.Collections.IEnumerator
        {
            [System.Diagnostics.DebuggerHidden]
            public LoadEnumerator(int state)
            {
                gfs = state;
                gfu = System.Environment.CurrentManagedThreadId;
            }

            bool System.Collections.IEnumerator.MoveNext()
            {
                switch (gfs)
                {
                    default:
                        return false;
                    case 0:
                        // While a step runs the state is -1, which the default branch treats as
                        // finished.
                        gfs = -1;
                        // Loading happens only while anmn() is empty; otherwise control goes
                        // straight to yielding gfx. Example: an empty collection with aqwt set
                        // yields aqwt, then gfx; an empty collection with aqwt null calls aww.otk
                        // and yields only gfx.
                        if (gfv.anmn().Count == 0)
                        {
                            gfv.anmg(gfx.ajeq());
                            if (gfx.aqwt == null)
                            {
                                aww.otk(gfx.__n2fcc98beb627c92abf3ea858(), false, gfx.achc());
                            }
                            else
                            {
                                gft = gfx.aqwt;
                                gfs = 1;
                                return true;
                            }
                        }

                        break;
                    case 1:
                        // Resuming after aqwt falls through to the final yield of gfx.
                        gfs = -1;
                        break;
                    case 2:
                        // After gfx has been yielded the sequence ends.
                        gfs = -1;
                        return false;
                }

                gft = gfx;
                gfs = 2;
                return true;
            }
        }
    }
}
