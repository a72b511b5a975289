using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;
#region ReSharper warnings
#pragma warning disable 3021
#endregion
#pragma warning disable 1591
internal class CompoundFileBase
{
    protected int sectorSize;
    protected int miniSectorSize;
    protected int fatSectorCount;
    protected System.Collections.ArrayList directoryEntries;
    protected int directoryStart;
    protected int miniFatStart;
    protected System.Collections.ArrayList miniStreamEntries;
    protected System.IO.MemoryStream miniStream;
    protected int miniFatSectorCount;
    protected int difatStart;
    protected int difatSectorCount;
    protected int firstFatSector;
    protected int miniFatCount;
    protected int directoryCount;
    protected int rootEntry;

    public CompoundFileBase()
    {
    }

    protected static readonly byte[] Signature = new byte[] {0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1};

    protected enum EntryType : byte
    {
        Empty = 0x00,
        UserStorage = 0x01,
        UserStream = 0x02,
        LockBytes = 0x03,
        Property = 0x04,
        RootStorage = 0x05
    }

    protected enum NodeColor : byte
    {
        Red = 0,
        Black = 1
    }

    /// <summary>
    /// Negative values mark sectors that hold no data link, so sector numbers in a chain must be
    /// zero or more.
    /// </summary>
    protected enum SectorMarker
    {
        Free = -1,
        EndOfChain = -2,
        SAT = -3,
        MSAT = -4
    }

    /// <summary>
    /// Integer division rounded up for positive divisors; CeilDiv(513, 512) is 2, and a divisor of
    /// zero throws DivideByZeroException.
    /// </summary>
    public static int CeilDiv(int value, int divisor)
    {
        return (value + divisor - 1)/divisor;
    }

    /// <summary>
    /// Bytes needed to fill the value out to a whole number of sectors; PaddingToSector(513, 512)
    /// is 511, and an exact multiple gives 0.
    /// </summary>
    public static int PaddingToSector(int value, int divisor)
    {
        return CompoundFileBase.CeilDiv(value, divisor)*divisor - value;
    }

    protected sealed class TreeNode
    {
        public ContentPartBase part;
        public int startSector;
        public int sectorCount;
        public int depth;

        public TreeNode()
        {
        }
    }
}
