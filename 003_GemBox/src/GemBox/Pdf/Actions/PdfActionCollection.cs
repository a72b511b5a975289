/*
 * Presents a singly linked chain of actions as an indexable collection. An IPdfActionProvider
 * supplies the head of the chain, and each later action is reached through NextAction, so
 * indexing, insertion and removal all walk the chain from the start. The count is computed lazily
 * by enumeration and then kept current by the insert and remove helpers. Those helpers also bump a
 * version number, which the struct Enumerator checks on every step so that a change during
 * enumeration throws. Source and the base conversion hooks throw because the items never live in a
 * backing PDF collection.
 */
using System.Collections;
using System.Diagnostics;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Actions;

internal class PdfActionCollection : PdfCollection<PdfAction>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly IPdfActionProvider actionProvider;

    /// <summary>
    /// Null means the count has not been computed yet, and CountInternal fills it on its first
    /// read.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int? count;
    /// <summary>
    /// Every insert and remove increments this value, and each enumerator captures it to detect
    /// modification.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int version;

    /// <summary>
    /// Passes null to the base because the items come from the provider's chain rather than a
    /// backing collection, which is also why Source throws.
    /// </summary>
    internal PdfActionCollection(IPdfActionProvider actionProvider) : base(null!)
    {
        this.actionProvider = actionProvider;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal override PdfBasicCollection Source => throw new NotSupportedException();

    private protected override int ItemCount => CountInternal;
    private protected override int ItemsVersion => version;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int CountInternal
    {
        get
        {
            // Walks the whole chain once. For A -> B -> C the loop runs three times and caches 3.
            if (count == null)
            {
                // Starting at zero is required because adding 1 to a null int? stays null.
                count = 0;
                foreach (var action in this)
                    count = unchecked(count + 1);
            }

            return count.Value;
        }
        // The helpers use this setter through ++ and --. Each of those reads the getter first, so
        // an unknown count is computed before it is adjusted.
        set => count = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfAction? FirstAction
    {
        // Goes through FromDictionary, so repeated reads return the wrapper already attached to
        // the head dictionary.
        get => PdfAction.FromDictionary(actionProvider.First);
        // Setting null clears the provider's head entry.
        private set => actionProvider.First = value?.Dictionary;
    }

    /// <summary>
    /// Each Add method builds the action, fills in its data, then inserts it at index
    /// CountInternal, which links it after the current last action.
    /// </summary>
    public PdfGoToPageViewAction AddGoToPageView(PdfDestination destination)
    {
        var action = PdfGoToPageViewAction.Create();
        action.Destination = destination;
        Insert(CountInternal, action);
        return action;
    }

    public PdfGoToPageViewAction AddGoToPageView(string destinationName)
    {
        var action = PdfGoToPageViewAction.Create();
        action.DestinationName = destinationName;
        Insert(CountInternal, action);
        return action;
    }

    public PdfGoToPageViewAction AddGoToPageView(PdfPage page, PdfDestinationViewType viewType, params double?[] parameters)
    {
        var action = PdfGoToPageViewAction.Create();
        action.SetDestination(page, viewType, parameters);
        Insert(CountInternal, action);
        return action;
    }

    public PdfOpenFileAction AddOpenFile(string filePath)
    {
        var action = PdfOpenFileAction.Create();
        action.FilePath = filePath;
        Insert(CountInternal, action);
        return action;
    }

    public PdfOpenWebLinkAction AddOpenWebLink(string url)
    {
        var action = PdfOpenWebLinkAction.Create();
        action.Url = url;
        Insert(CountInternal, action);
        return action;
    }

    public PdfSubmitFormAction AddSubmitForm(string url)
    {
        var action = PdfSubmitFormAction.Create();
        action.Url = url;
        Insert(CountInternal, action);
        return action;
    }

    public PdfResetFormAction AddResetForm()
    {
        var action = PdfResetFormAction.Create();
        Insert(CountInternal, action);
        return action;
    }

    public PdfImportFormDataAction AddImportFormData(string filePath)
    {
        var action = PdfImportFormDataAction.Create();
        action.FilePath = filePath;
        Insert(CountInternal, action);
        return action;
    }

    public PdfRunJavaScriptAction AddRunJavaScript(string javaScript)
    {
        var action = PdfRunJavaScriptAction.Create();
        action.JavaScript = javaScript;
        Insert(CountInternal, action);
        return action;
    }

    private protected override PdfAction? ConvertItem(PdfBasicObject? value) => throw new NotSupportedException();

    private protected override PdfBasicObject? ConvertBackItem(PdfAction item) => throw new NotSupportedException();

    /// <summary>
    /// The lookup is linear: the enumerator walks from the head until its Index matches. Index 2
    /// therefore takes three MoveNext calls.
    /// </summary>
    private protected override PdfAction GetItem(int index)
    {
        if (index < 0 || index >= CountInternal)
            throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, CountInternal - 1));
        var enumerator = GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Index == index)
                return enumerator.Current;
        }

        return null!;
    }

    /// <summary>
    /// Replacement is a removal followed by an insertion at the same index. The version therefore
    /// advances twice, and the old action's Next is cleared.
    /// </summary>
    private protected override void SetItem(int index, PdfAction item)
    {
        RemoveItem(index);
        InsertItem(index, item);
    }

    private protected override void InsertItem(int index, PdfAction item)
    {
        // Unlike the other range checks, index may equal the count here, which appends to the end.
        if (index < 0 || index > CountInternal)
            throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, CountInternal));
        else if (item == null)
            throw new ArgumentNullException(nameof(item));

        // Index 0 replaces the head. Any other index links the item after the action at index - 1,
        // found by a linear walk.
        if (index == 0)
        {
            InsertActionFirst(item);
        }
        else
        {
            InsertActionAfter(GetItem(index - 1), item);
        }
    }

    private protected override void RemoveItem(int index)
    {
        if (index < 0 || index >= CountInternal)
            throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, CountInternal - 1));

        // Removing at index 0 moves the head. Otherwise the preceding action is rewired to skip
        // the removed one.
        if (index == 0)
        {
            RemoveActionFirst();
        }
        else
        {
            RemoveActionAfter(GetItem(index - 1));
        }
    }

    /// <summary>
    /// Compares by reference and returns the first position holding the same instance, or -1 if
    /// none does.
    /// </summary>
    private protected override int IndexOfItem(PdfAction item)
    {
        var enumerator = GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current == item)
                return enumerator.Index;
        }

        return -1;
    }

    private protected override IEnumerator<PdfAction> GetItemsEnumerator() => GetEnumerator();

    /// <summary>
    /// The old head must be read before it is replaced, or the link to the rest of the chain is
    /// lost. For A -&gt; B, inserting N gives N -&gt; A -&gt; B.
    /// </summary>
    private void InsertActionFirst(PdfAction newAction)
    {
        var firstAction = FirstAction;
        FirstAction = newAction;
        newAction.NextAction = firstAction;

        CountInternal++;
        version++;
    }

    /// <summary>
    /// For A -&gt; B, inserting N after A gives A -&gt; N -&gt; B. Any Next that N already had is
    /// overwritten.
    /// </summary>
    private void InsertActionAfter(PdfAction action, PdfAction newAction)
    {
        var nextAction = action.NextAction;
        action.NextAction = newAction;
        newAction.NextAction = nextAction;

        CountInternal++;
        version++;
    }

    /// <summary>
    /// The removed head's Next is cleared so it no longer points into the chain. For A -&gt; B
    /// -&gt; C this leaves B -&gt; C, with A standing alone.
    /// </summary>
    private void RemoveActionFirst()
    {
        var firstAction = FirstAction!;
        var nextAction = firstAction.NextAction;
        firstAction.NextAction = null;
        FirstAction = nextAction;

        CountInternal--;
        version++;
    }

    /// <summary>
    /// Given A in A -&gt; B -&gt; C, B is unlinked and its Next cleared, leaving A -&gt; C.
    /// </summary>
    private void RemoveActionAfter(PdfAction action)
    {
        var nextAction = action.NextAction!;
        var nextNextAction = nextAction.NextAction;
        nextAction.NextAction = null;
        action.NextAction = nextNextAction;

        CountInternal--;
        version++;
    }

    public Enumerator GetEnumerator() => new(this);

    /// <summary>
    /// Steps through NextAction rather than by index and records the position in Index, which
    /// GetItem and IndexOfItem rely on.
    /// </summary>
    public struct Enumerator : IEnumerator<PdfAction>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfActionCollection collection;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int version;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfAction? current;

        internal Enumerator(PdfActionCollection collection)
        {
            this.collection = collection;
            // The captured version is compared on every MoveNext and Reset call.
            this.version = collection.ItemsVersion;
            this.index = -1;
            this.current = null!;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int Index => index;

        public PdfAction Current => current!;

        /// <summary>
        /// Index -1 with no current item means enumeration has not started, so the head is loaded.
        /// Past the last action, current becomes null and index lands on the count. Later calls
        /// then return false without advancing.
        /// </summary>
        public bool MoveNext()
        {
            if (version != collection.ItemsVersion)
                throw new InvalidOperationException("The collection was modified after the enumerator was created.");
            else if (current == null)
            {
                if (index == -1)
                    current = collection.FirstAction;
                else
                    return false;
            }
            else
            {
                current = current.NextAction;
            }

            index++;
            return current != null;
        }

        public void Dispose()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current
        {
            get
            {
                // Index equals the count once MoveNext has returned false after the last action.
                if (index == -1 || index == collection.Count)
                    throw new InvalidOperationException("The enumerator is positioned before the first element of the collection or after the last element.");
                return Current;
            }
        }

        void IEnumerator.Reset()
        {
            if (version != collection.ItemsVersion)
                throw new InvalidOperationException("The collection was modified after the enumerator was created.");
            // Going back to -1 with no current item makes the next MoveNext start again from the
            // head.
            index = -1;
            current = null;
        }
    }
}
