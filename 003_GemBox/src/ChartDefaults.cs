/*
 * Holds three replaceable named-stream slots and four property bags that are created once in the
 * constructor and handed out by reference. The nested NamedStream pairs a name with an in-memory
 * buffer and can copy that whole buffer into another stream.
 */
using System.IO;

sealed class ChartDefaults : UniqueItemSet
{
    /// <summary>
    /// The three slots stay null until a setter assigns them; the getters return whatever was
    /// stored last, null included.
    /// </summary>
    private ChartDefaults.NamedStream firstSlot;
    private ChartDefaults.NamedStream secondSlot;
    private ChartDefaults.NamedStream thirdSlot;
    /// <summary>
    /// The bags are readonly and created in the constructor, so every getter call returns the same
    /// instance and callers change its contents in place.
    /// </summary>
    private readonly PropertyBag streamOne;
    private readonly PropertyBag streamTwo;
    private readonly PropertyBag streamThree;
    private readonly PropertyBag streamFour;

    public ChartDefaults()
    {
        streamOne = new PropertyBag();
        streamTwo = new PropertyBag();
        streamThree = new PropertyBag();
        streamFour = new PropertyBag();
    }
    public ChartDefaults.NamedStream GetFirstSlot()
    {
        return firstSlot;
    }
    public void SetFirstSlot(ChartDefaults.NamedStream value)
    {
        firstSlot = value;
    }
    public ChartDefaults.NamedStream GetSecondSlot()
    {
        return secondSlot;
    }
    public void SetSecondSlot(ChartDefaults.NamedStream value)
    {
        secondSlot = value;
    }
    public ChartDefaults.NamedStream GetThirdSlot()
    {
        return thirdSlot;
    }
    public void SetThirdSlot(ChartDefaults.NamedStream value)
    {
        thirdSlot = value;
    }
    public PropertyBag GetStreamOne()
    {
        return streamOne;
    }

    public PropertyBag GetStreamTwo()
    {
        return streamTwo;
    }

    public PropertyBag GetStreamThree()
    {
        return streamThree;
    }

    public PropertyBag GetStreamFour()
    {
        return streamFour;
    }

    internal sealed class NamedStream
    {
        private readonly string name;
        private readonly MemoryStream data;
        public NamedStream(string name, MemoryStream data)
        {
            this.name = name;
            this.data = data;
        }

        public string GetName()
        {
            return name;
        }

        public MemoryStream GetData()
        {
            return data;
        }

        /// <summary>
        /// The buffer is rewound to the start first, so the whole buffer is copied whatever its
        /// earlier position; afterwards the position is left at its end. A null buffer makes the
        /// Seek call throw.
        /// </summary>
        public void CopyDataTo(Stream target)
        {
            MemoryStream b = GetData();
            b.Seek(0L, SeekOrigin.Begin);
            b.CopyTo(target);
        }
    }
}
