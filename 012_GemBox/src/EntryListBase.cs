internal sealed class EntryListBase : EntryListBase2
{
    private readonly Context context;
    private readonly System.Collections.Generic.List<EntryListBase.Entry> entries = new System.Collections.Generic.List<EntryListBase.Entry>();

    public EntryListBase(Context context)
    {
        this.context = context;
    }

    public int EntryCount()
    {
        return entries.Count;
    }

    public Context Context()
    {
        return context;
    }

    public GlyphPosition this[int index]
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get
        {
            return entries[index].GetFrame();
        }
    }

    internal GlyphPosition GetEntry(int index, out int key)
    {
        EntryListBase.Entry entry = entries[index];
        key = entry.GetKey();
        return entry.GetFrame();
    }

    internal System.Collections.Generic.IReadOnlyList<DrawableElement> GetElements(int index)
    {
        return entries[index].GetElements();
    }

    public void AddModifier(int index, FrameModifier modifier)
    {
        entries[index].GetFrame().rvh().Add(modifier);
    }

    public void EnableModifier(int index, MatchScope scope)
    {
        System.Collections.Generic.List<FrameModifier> modifiers = entries[index].GetFrame().rvh();
        for (int i = 0; i < modifiers.Count; i++)
        {
            FrameModifier modifier = modifiers[i];
            if (modifier.amno() == scope)
            {
                modifier.amnn(true);
                modifiers[i] = modifier;
                return;
            }
        }
    }

    public void DisableModifier(int index, MatchScope scope)
    {
        System.Collections.Generic.List<FrameModifier> modifiers = entries[index].GetFrame().rvh();
        for (int i = 0; i < modifiers.Count; i++)
        {
            FrameModifier modifier = modifiers[i];
            if (modifier.amno() == scope)
            {
                modifier.amnn(false);
                modifiers[i] = modifier;
                return;
            }
        }
    }

    public bool TryGetElements(int key, out float delay, out bool flag, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out System.Collections.Generic.IReadOnlyList<DrawableElement> elements)
    {
        System.Collections.Generic.List<DrawableElement> result = new System.Collections.Generic.List<DrawableElement>();
        delay = 0f;
        flag = false;
        for (int i = 0; i < entries.Count; i++)
        {
            if (entries[i].GetKey() == key)
            {
                EntryListBase.Entry entry = entries[i];
                flag = entry.GetFrame().rvn();
                delay = entry.GetDelay();
                result.AddRange(entry.GetElements());
            }
            else if (result.Count > 0)
            {
                break;
            }
        }
        elements = result;
        return result.Count > 0;
    }

    public bool SplitEntries(TextFont font, ChunkIndex chunks)
    {
        ElementProcessor processor = font.Typeface();
        FilterSettings filter = Context().xwb();
        ResolveOptions options = Context().xwf();
        bool hasMissing = false;
        System.Collections.Generic.List<int> removed = new System.Collections.Generic.List<int>();
        for (int i = 0; i < entries.Count; i++)
        {
            EntryListBase.Entry entry = entries[i];
            if (entry.GetElements()[0].sqv() == 0)
            {
                int key = entry.GetKey();
                float delay = entry.GetDelay();
                System.Collections.Generic.IReadOnlyList<GlyphPosition> positions;
                if (chunks.aaet(key, out positions))
                {
                    int inserted = 0;
                    for (int j = 0; j < positions.Count; j++)
                    {
                        GlyphPosition position = positions[j];
                        ushort cluster = position.ruf();
                        CodePointSource codePoints = position.ruh();
                        System.Collections.Generic.List<DrawableElement> elements = new System.Collections.Generic.List<DrawableElement>(positions.Count);
                        ElementGeometry geometry = position.ruv().amkf();
                        ElementSize size = position.ruv().amkh();
                        foreach (DrawableElement element in processor.BuildItems(codePoints, cluster, geometry, size, filter, options))
                        {
                            if (element.sqv() == 0 && !CodePointSource.jfh(codePoints))
                            {
                                hasMissing = true;
                                break;
                            }
                            elements.Add(element.__n226a170fa964be0eb32c50ef(position.ruv()));
                        }
                        if (elements.Count > 0)
                        {
                            if (inserted == 0)
                            {
                                entries.RemoveAt(i);
                            }
                            ushort maxAdvanceX = 0, maxAdvanceY = 0;
                            for (int k = 0; k < elements.Count; k++)
                            {
                                maxAdvanceX = System.Math.Max(maxAdvanceX, elements[k].sqk());
                                maxAdvanceY = System.Math.Max(maxAdvanceY, elements[k].sqm());
                            }
                            System.Collections.Generic.List<EntryListBase.Entry> list = entries;
                            int index = i + System.Math.Min(inserted, 1);
                            i = index;
                            int entryKey = key;
                            GlyphPosition frame = new GlyphPosition(position, true);
                            frame.rvk(new Anchor2(0, 0, maxAdvanceX, maxAdvanceY));
                            list.Insert(index, new EntryListBase.Entry(entryKey, frame, delay, elements.ToArray()));
                            inserted++;
                        }
                    }
                }
                else
                {
                    removed.Add(i);
                }
            }
        }
        for (int k = removed.Count - 1; k >= 0; k--)
        {
            entries.RemoveAt(removed[k]);
        }
        return !hasMissing;
    }

    public bool AppendEntries(TextFont font, ChunkIndex chunks)
    {
        ElementProcessor processor = font.Typeface();
        FilterSettings filter = Context().xwb();
        ResolveOptions options = Context().xwf();
        bool hasMissing = false;
        for (int i = 0; i < chunks.__n2206801774aa1eb1b516327f(); i++)
        {
            int key;
            GlyphPosition position = chunks.aaeo(i, out key);
            CodePointSource codePoints = position.ruh();
            ushort cluster = position.ruf();
            System.Collections.Generic.List<DrawableElement> elements = new System.Collections.Generic.List<DrawableElement>();
            ElementGeometry geometry = position.ruv().amkf();
            ElementSize size = position.ruv().amkh();
            bool isVertical = RuleMatcher2.zfm(codePoints, filter);
            foreach (DrawableElement element in processor.BuildItems(codePoints, cluster, geometry, size, filter, options))
            {
                if (element.sqv() == 0 && !CodePointSource.jfh(codePoints))
                {
                    hasMissing = true;
                }
                elements.Add(element.__n226a170fa964be0eb32c50ef(position.ruv()));
            }
            if (elements.Count > 0)
            {
                DrawableElement[] array = elements.ToArray();
                if (isVertical)
                {
                    System.Collections.Generic.List<EntryListBase.Entry> list = entries;
                    int entryKey = key;
                    GlyphPosition frame = new GlyphPosition(position, true);
                    frame.rvk(new Anchor2(0, 0, 0, array[0].sqm()));
                    list.Add(new EntryListBase.Entry(entryKey, frame, font.Size(), array));
                }
                else
                {
                    System.Collections.Generic.List<EntryListBase.Entry> list = entries;
                    int entryKey = key;
                    GlyphPosition frame = new GlyphPosition(position, true);
                    frame.rvk(new Anchor2(0, 0, array[0].sqk(), 0));
                    list.Add(new EntryListBase.Entry(entryKey, frame, font.Size(), array));
                }
            }
        }
        return !hasMissing;
    }

    public void ApplyPositions(ElementProcessor processor, int index)
    {
        GlyphPosition position = this[index];
        bool hasOffset = position.rvj().alvc();
        bool hasAdvance = position.rvj().alve();
        if (!hasOffset && !hasAdvance)
        {
            return;
        }
        ushort cluster = position.ruf();
        foreach (DrawableElement element in entries[index].GetElements())
        {
            if (element.sqy() == cluster && (object)processor == (object)element.sqi())
            {
                if (hasOffset)
                {
                    element.srf((short)position.rvj().aluu(), (short)position.rvj().aluw());
                }
                if (hasAdvance)
                {
                    element.srh((ushort)position.rvj().aluy());
                    element.sri((ushort)position.rvj().alva());
                }
            }
        }
    }

    public void SetElementOffsets(ElementProcessor processor, int index, ushort cluster, short offsetX, short offsetY)
    {
        FilterSettings filter = Context().xwb();
        foreach (DrawableElement element in entries[index].GetElements())
        {
            if (element.sqy() == cluster && (object)processor == (object)element.sqi())
            {
                element.srg(offsetX, RuleMatcher2.zfm(element.sqj(), filter) ? offsetY : (short)0);
            }
        }
    }

    public bool IsOwnedBy(ElementProcessor processor, int index)
    {
        return (object)entries[index].GetElements()[0].sqi() == (object)processor;
    }

    private sealed class Entry
    {
        public Entry(int key, GlyphPosition frame, float delay, DrawableElement[] elements)
        {
            SetKey(key);
            SetFrame(frame);
            SetDelay(delay);
            SetElements(elements);
        }

        public int GetKey()
        {
            return key;
        }

        public void SetKey(int value)
        {
            key = value;
        }

        public GlyphPosition GetFrame() => frame;

        public void SetFrame(GlyphPosition value)
        {
            frame = value;
        }

        public float GetDelay() => delay;

        public void SetDelay(float value)
        {
            delay = value;
        }

        public DrawableElement[] GetElements() => elements;

        public void SetElements(DrawableElement[] value)
        {
            elements = value;
        }

        private string GetDebuggerDisplay()
        {
            return System.FormattableString.Invariant(System.Runtime.CompilerServices.FormattableStringFactory.Create(StringResources.GetString(1104342105), GetKey(), GetFrame().rvu()));
        }

        private int key;

        private GlyphPosition frame;

        private float delay;

        private DrawableElement[] elements;
    }
}
