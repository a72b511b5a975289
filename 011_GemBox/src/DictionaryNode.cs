/*
 * Holds an ordered list of named entries, each either a stream or a nested node, and walks that
 * tree with a visitor. Lookups by name take the first case-sensitive match. The Add methods append
 * even when the name exists, while the Set methods replace in place. Visiting keeps a shared list
 * of per-level arguments so a handler can find what it created for the parent level. Copying and
 * saving both run on that walk, and saving copies into a node of a fresh container.
 */
using System.Collections;
using System.IO;

internal sealed class DictionaryNode : EncryptionSettings, IEnumerable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.ArrayList list = new System.Collections.ArrayList();

    internal DictionaryNode(string type) : base(type)
    {
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public EncryptionSettings this[string key]
    {
        get
        {
            foreach (EncryptionSettings element in this.list)
            {
                if (element.GetName() == key)
                    return element;
            }

            return null;
        }
        // Replaces the first entry with the same name, keeping its position, or appends when none
        // matches.
        set
        {
            for (int i = 0; i < this.list.Count; i++)
                if (((EncryptionSettings)this.list[i]).GetName() == key)
                {
                    this.list[i] = value;
                    return;
                }

            this.list.Add(value);
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public EncryptionSettings this[int index]
    {
        get
        {
            return (EncryptionSettings)this.list[index];
        }
    }

    public void RemoveRequired(string type)
    {
        if (!this.RemoveByName(type))
            throw new TextProcessingException("Dictionary type assert failed.");
    }

    public bool RemoveByName(string type)
    {
        for (int i = 0; i < this.list.Count; i++)
            if (((EncryptionSettings)this.list[i]).GetName() == type)
            {
                this.RemoveAtIndex(i);
                return true;
            }

        return false;
    }

    public void RemoveAtIndex(int index)
    {
        this.list.RemoveAt(index);
    }

    public int GetCount()
    {
        return this.list.Count;
    }

    public IEnumerator GetEnumerator()
    {
        return this.list.GetEnumerator();
    }

    public DictionaryNode AddDictionary(string type)
    {
        var dict = new DictionaryNode(type);
        this.list.Add(dict);
        return dict;
    }

    public DictionaryNode SetDictionary(string type)
    {
        var dict = new DictionaryNode(type);
        this[type] = dict;
        return dict;
    }

    public StreamEntry AddStream(string type, byte[] bytes)
    {
        var s = new StreamEntry(type, bytes);
        this.list.Add(s);
        return s;
    }

    public StreamEntry SetStream(string type, byte[] bytes)
    {
        var s = new StreamEntry(type, bytes);
        this[type] = s;
        return s;
    }

    public StreamEntry AddStream(string type, int length, ImageEncoder3 encoder)
    {
        var s = new StreamEntry(type, length, encoder);
        this.list.Add(s);
        return s;
    }

    public void Visit(ItemVisitor handler)
    {
        this.Visit(handler, (object)null);
    }

    public void Visit(ItemVisitor handler, object arguments)
    {
        // Slot 0 holds the caller's argument and slot 1 is free for what a level-1 handler
        // produces.
        var pathArguments = new ArrayList();
        pathArguments.Add(arguments);
        pathArguments.Add(null);

        this.VisitRecursive(1, handler, pathArguments);
    }

    public void AttachTo(DictionaryNode subDictionary, bool clear)
    {
        if (subDictionary == null)
            throw new TextProcessingException("Subdictionary shouldn't be null.");

        // The source is walked with this node as the slot-0 argument, so its entries are rebuilt
        // under this node.
        subDictionary.Visit(new ItemVisitor(Copy), this);

        if (clear)
            return;

        this.ReleaseStreams();
    }

    public void ReleaseStreams()
    {
        this.Visit(ReleaseStream);
    }

    internal void AddNode(EncryptionSettings element)
    {
        this.list.Add(element);
    }

    internal bool VisitRecursive(int element_level, ItemVisitor handler, ArrayList path_args)
    {
        foreach (EncryptionSettings element in this)
        {
            // The handler gets a fixed-size view of the argument list, so it may overwrite slots
            // but not add or remove them.
            var e = new EntryVisit(element, this, element_level, true, true, true, ArrayList.FixedSize(path_args));
            handler(e);

            // A stop request ends the whole walk, and the false result propagates up through every
            // parent level.
            if (!e.Continue())
                return false;

            if (e.Recursive())
            {
                var dictElement = element as DictionaryNode;
                if (dictElement != null)
                {
                    // A fresh slot is pushed for the child level and popped afterward, keeping the
                    // list length equal to depth plus one.
                    path_args.Add(null);
                    bool result = dictElement.VisitRecursive(element_level + 1, handler, path_args);
                    path_args.RemoveAt(path_args.Count - 1);

                    if (!result)
                        return false;
                }
            }

            // Declining reiteration skips the remaining siblings at this level only, and the walk
            // still reports success to its caller.
            if (!e.Reiterate())
                break;
        }
        return true;
    }

    private static void ReleaseStream(EntryVisit e)
    {
        var entry = e.Element() as StreamEntry;
        if (entry != null)
            entry.Release();
    }

    private static void Copy(EntryVisit e)
    {
        // An element at level n reads its target from slot n-1, so a level-1 entry lands in the
        // node passed to Visit.
        var parent = (DictionaryNode)e.PathArguments()[e.Level() - 1];

        var entry = e.Element() as StreamEntry;
        if (entry != null)
        {
            // The copied stream gets its bytes from the source entry through a callback when the
            // encoder runs.
            parent.AddStream(entry.GetName(), entry.GetLength(), new ImageEncoder3(source => entry.GetBytes()));
            return;
        }

        var dict = e.Element() as DictionaryNode;
        // Storing the new node in slot n lets the children visited at level n+1 copy into it.
        e.PathArguments()[e.Level()] = parent.AddDictionary(dict.GetName());
    }

    public void Save(string path)
    {
        using (var fileStream = new FileStream(path, FileMode.Create))
            this.Save(fileStream);
    }

    public void Save(Stream stream)
    {
        var file = new DocumentContainer();
        try
        {
            file.GetErrors().AttachTo(this, true);
            file.Save(stream);
        }
        finally
        {
            file.Dispose();
        }
    }
}
