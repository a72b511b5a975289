/*
 * Builds a compound file (OLE structured storage) from a DocumentContainer's storage tree in two
 * passes. The constructor walks the tree once and adds one DirectoryNode per entry. It links
 * siblings into a tree ordered by name and reserves sector chains for, in order, large streams,
 * the mini table, the mini stream, the directory, and then the SAT and MSAT sectors. Small streams
 * get chains in the mini allocation list, and their bytes are copied into an in-memory mini
 * stream. Save must follow construction and writes each region in that same allocation order, so
 * sector N in the file matches entry N of the main list.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

#pragma warning disable 0219, 1570, 1573, 1587, 1591

internal sealed class CompoundFileWriter : CompoundFileWriterBase
{
    /// <summary>
    /// Supplies the storage tree, the header values written by __WriteHeader, and the root identity
    /// checked in __WriteEntity.
    /// </summary>
    private DocumentContainer m_ppPresentation;
    private Stream m_sCompoundFile;
    /// <summary>
    /// One DirectoryNode per entry in visit order. A node's index here is the ID stored in the
    /// left, right and child links.
    /// </summary>
    private ArrayList m_alDirectoryEntries = new ArrayList();

    /// <summary>
    /// Does all the layout work up front; nothing is written until Save.
    /// </summary>
    public CompoundFileWriter(DocumentContainer presentation, Stream stream)
    {
        // 512-byte sectors and 64-byte mini sectors match the shifts 9 and 6 that __WriteHeader
        // emits. Streams under 4096 bytes go to the mini stream.
        m_uSectorSize = 512;
        m_uMiniSectorSize = 64;
        m_uMiniSizeCutoff = 4096;
        // The first list is the main sector allocation table and the second is the mini one. Each
        // chain entry holds the index of the next sector.
        m_alShortSectorIndicesWriting = new ArrayList();
        m_alShortSectorIndicesList = new ArrayList();
        m_msMiniStream = new MemoryStream();

        m_ppPresentation = presentation;
        m_sCompoundFile = stream;

        var fileDirRoot = new DirectoryNode()
        {
            dpcFile = presentation.GetErrors(),
            uDistTreeLeft = -1,
            uDistTreeRight = -1,
            uDistTreeParent = -1
        };
        // Added first, so the root gets ID 0.
        m_alDirectoryEntries.Add(fileDirRoot);

        m_ppPresentation.GetErrors().Visit(new ItemVisitor(__OrganizeFiles), fileDirRoot);

        if (m_alShortSectorIndicesList.Count > 0)
        {
            // The mini table needs 4 bytes per mini sector; for example, 20 mini sectors take 80
            // bytes, which is one sector. Its chain follows the large streams, and the next line
            // counts its sectors before the mini stream chain is appended.
            m_uMiniStreamStart = __CreateChain(m_alShortSectorIndicesList.Count * 4, m_alShortSectorIndicesWriting, m_uSectorSize);
            m_uMiniStreamReserved = m_alShortSectorIndicesWriting.Count - m_uMiniStreamStart;

            // The mini stream is stored as ordinary sectors, and its start and length become the
            // root entry's start and size.
            m_uMiniStreamSizeStart = __CreateChain((int) m_msMiniStream.Length, m_alShortSectorIndicesWriting, m_uSectorSize);
            m_uMiniStreamSizeReal = (int) m_msMiniStream.Length;
        }
        else
        {
            // With no small streams there is no mini table or mini stream, so both starts are
            // ENDOFCHAIN.
            m_uMiniStreamStart = -2; // ENDOFCHAIN
            m_uMiniStreamReserved = 0;
            m_uMiniStreamSizeStart = -2; // ENDOFCHAIN
            m_uMiniStreamSizeReal = 0;
        }

        // Each directory entry is 128 bytes; for example, 9 entries take 1152 bytes, which is 3
        // sectors.
        m_uDirectoryStart = __CreateChain(m_alDirectoryEntries.Count * 128, m_alShortSectorIndicesWriting, m_uSectorSize);

        // Must run last, because the SAT and MSAT sectors follow every other region and must count
        // themselves.
        __CalculateWithPadding();
    }

    private void __CalculateWithPadding()
    {
        // A SAT sector holds 128 indices. An MSAT sector holds 127, because its last slot links to
        // the next MSAT sector.
        int iLocalSize = m_uSectorSize / 4;
        int iLastIndex = iLocalSize - 1;

        int iSizeLocal = m_alShortSectorIndicesWriting.Count;
        int iSizeLocalPrev;

        // Repeats until adding the table sectors no longer grows the total. For example, 128
        // sectors need 1 SAT sector, making 129; that needs 2, making 130; 130 still needs 2, so
        // the loop stops.
        do
        {
            iSizeLocalPrev = iSizeLocal;

            // Calculate amount of SAT sectors.
            m_uSATReserved = DivideRoundUp(iSizeLocal, iLocalSize);

            // Calculate amount of MSAT sectors.
            if (m_uSATReserved > 109)
                m_uMSATReserved = DivideRoundUp(m_uSATReserved - 109, iLastIndex);
            else m_uMSATReserved = 0;

            // New size.
            iSizeLocal = m_alShortSectorIndicesWriting.Count + m_uSATReserved + m_uMSATReserved;
        } while (iSizeLocal > iSizeLocalPrev);

        // Set start indices.
        m_uSATStart = __AddSectorVariable(m_uSATReserved, SectorKind.SAT);
        m_uMSATStart = m_uMSATReserved > 0 ? __AddSectorVariable(m_uMSATReserved, SectorKind.MSAT) : -2; // ENDOFCHAIN

        // Checks that the appended sectors equal the size the loop settled on.
        if (m_alShortSectorIndicesWriting.Count != iSizeLocal)
            throw new TextProcessingException(StringTable.GetString(-1060891783));
    }

    /// <summary>
    /// Runs once per tree entry during the constructor's visit. It reserves space for stream data
    /// and links the new node under its parent.
    /// </summary>
    private void __OrganizeFiles(EntryVisit directoryStorage)
    {
        var fileDirNew = new DirectoryNode()
        {
            dpcFile = directoryStorage.GetEntry(),
            uDistTreeLeft = -1,
            uDistTreeRight = -1,
            uDistTreeParent = -1
        };

        // ArrayList.Add returns the new index, which becomes the entry's ID.
        int iPos = m_alDirectoryEntries.Add(fileDirNew);

        var fmStream = directoryStorage.GetEntry() as StreamEntry;
        if (fmStream != null)
        {
            // Small stream data is copied now, because Save writes only large streams from the
            // tree.
            if (fmStream.GetSize() < m_uMiniSizeCutoff)
            {
                if (fmStream.GetSize() == 0)
                    fmStream.StartSector = -2; // ENDOFCHAIN
                else
                {
                    // The chain and the data use the same 64-byte units, so mini sector k lies at
                    // offset k*64 in the mini stream.
                    fmStream.StartSector = __CreateChain(fmStream.GetSize(), m_alShortSectorIndicesList, m_uMiniSectorSize);
                    __SaveStreamData(fmStream, m_msMiniStream,
                        m_uMiniSectorSize);
                }
            }
            else
            {
                // Only the chain is reserved here. __OrganizeFilesSave writes the bytes later, in
                // the same visit order.
                fmStream.StartSector = __CreateChain(fmStream.GetSize(), m_alShortSectorIndicesWriting, m_uSectorSize);
            }
        }
        else
        {
            // A storage records itself at its own depth, so its children one level deeper find it
            // as their parent.
            directoryStorage.GetPath()[directoryStorage.GetDepth()] = fileDirNew;
        }

        // The parent's uDistTreeParent field holds the root ID of its children's tree.
        var fileDirParent = (DirectoryNode)directoryStorage.GetPath()[directoryStorage.GetDepth() - 1];
        __OrganizeFilesFillTree(ref fileDirParent.uDistTreeParent, fileDirNew.dpcFile.GetName(), iPos);
    }

    /// <summary>
    /// Appends linked entries and returns the first index. For example, with 5 entries already
    /// present, 1500 bytes in 512-byte sectors gives entries 5, 6 and 7 holding 6, 7 and
    /// ENDOFCHAIN, and 5 is returned. A size of 0 still reserves one entry.
    /// </summary>
    private static int __CreateChain(int iSize, ArrayList alUseList, int uSecSize)
    {
        int uCount = alUseList.Count;

        int uSecAmt = DivideRoundUp(iSize, uSecSize);
        for (int i = 0; i < uSecAmt - 1; ++i)
            alUseList.Add(alUseList.Count + 1);
        alUseList.Add(-2); // ENDOFCHAIN

        return uCount;
    }

    /// <summary>
    /// Add sectors for SAT, MSAT
    /// </summary>
    /// <returns>Initial sector index</returns>
    private int __AddSectorVariable(int iSize, SectorKind eVal)
    {
        // The entries are contiguous, so start + i locates each one, as __WriteHeader and
        // __WriteAllocationTables assume.
        int iStart = m_alShortSectorIndicesWriting.Count;

        for (int i = 0; i < iSize; ++i)
            m_alShortSectorIndicesWriting.Add(eVal);

        return iStart;
    }

    /// <summary>
    /// Inserts into a binary tree that is not rebalanced. Smaller names go left and others,
    /// including equal names, go right, until an empty (-1) link is reached and set through the
    /// ref.
    /// </summary>
    private void __OrganizeFilesFillTree(ref int iPos, string sName, int iValue)
    {
        if (iPos == -1)
        {
            iPos = iValue;
            return;
        }

        var fileCurr = (DirectoryNode)m_alDirectoryEntries[iPos];

        if (__CompareEntries(sName, fileCurr.dpcFile.GetName()))
            __OrganizeFilesFillTree(ref fileCurr.uDistTreeLeft, sName, iValue);
        else
            __OrganizeFilesFillTree(ref fileCurr.uDistTreeRight, sName, iValue);
    }

    /// <summary>
    /// For example, "AB" sorts before "ABC" by length, and "AB" sorts before "AC" ordinally.
    /// </summary>
    private static bool __CompareEntries(string sName, string sOther)
    {
        // Sorted first by length and then by ordinal comparison.

        if (sName.Length < sOther.Length)
            return true;

        if (sName.Length > sOther.Length)
            return false;

        return CultureInfo.InvariantCulture.CompareInfo.Compare(sName, sOther, CompareOptions.Ordinal) < 0;
    }

    /// <summary>
    /// The write order must match the allocation order: header, large streams, mini table, mini
    /// stream, directory, SAT, MSAT.
    /// </summary>
    public void Save()
    {
        var bwWriter = new BinaryWriter(m_sCompoundFile);

        __WriteHeader(bwWriter);

        m_ppPresentation.GetErrors().Visit(new ItemVisitor(__OrganizeFilesSave));

        // Skipped exactly when the constructor reserved no mini sectors.
        if (m_uMiniStreamSizeReal > 0)
        {
            __WriteSector(bwWriter, m_alShortSectorIndicesList);
            __WriteMiniStream();
        }

        __WriteEntities(bwWriter);
        __WriteSector(bwWriter, m_alShortSectorIndicesWriting);

        __WriteAllocationTables(bwWriter);
    }

    /// <summary>
    /// Relies on the start and count fields computed in the constructor.
    /// </summary>
    private void __WriteHeader(BinaryWriter bwWriter)
    {
        bwWriter.Write(Signature); // Compound document signature.

        bwWriter.Write(m_ppPresentation.GetHeader());
        bwWriter.Write(m_ppPresentation.MinorVersion);  // Minor version
        bwWriter.Write(m_ppPresentation.MajorVersion);  // Major version
        bwWriter.Write((ushort) 0xfffe); // Byte order, little-endian.

        // Resets the sizes to the values the shift fields describe: 2^9 and 2^6.
        m_uSectorSize = 512;

        bwWriter.Write((ushort) 9); // Sector size two's power (SectorSize).

        m_uMiniSectorSize = 64;

        bwWriter.Write((ushort) 6); // Short sector two's power (MinorSectorSize).

        bwWriter.Write(m_ppPresentation.GetTrailer());
        bwWriter.Write(m_uSATReserved);
        bwWriter.Write(m_uDirectoryStart);
        bwWriter.Write(m_ppPresentation.GetReserved());
        bwWriter.Write(m_uMiniSizeCutoff); // Set cutoff between big and small sector.
        bwWriter.Write(m_uMiniStreamStart);
        bwWriter.Write(m_uMiniStreamReserved);
        bwWriter.Write(m_uMSATStart);
        bwWriter.Write(m_uMSATReserved);

        // First 109 indices come in header with SAT sector indices.
        for (int i = 0; i < 109; ++i)
        {
            // The SAT sectors are contiguous, so the i-th is m_uSATStart + i.
            if (i < m_uSATReserved)
                bwWriter.Write(m_uSATStart + i);
            else bwWriter.Write((int) -1); // FREESECT
        }
    }

    private void __OrganizeFilesSave(EntryVisit directoryStorage)
    {
        var fmStream = directoryStorage.GetEntry() as StreamEntry;
        if (fmStream != null && fmStream.GetSize() >= m_uMiniSizeCutoff)
            __SaveStreamData(fmStream, m_sCompoundFile, m_uSectorSize);
    }

    private static void __SaveStreamData(StreamEntry fmStream, Stream sWriter, int uSecSize)
    {
        byte[] baData = fmStream.GetData();
        __SaveStreamData(baData, baData.Length, sWriter, uSecSize);
    }

    /// <summary>
    /// After the data come the zero bytes counted by GetPadding, so the data fills whole units of
    /// its chain.
    /// </summary>
    private static void __SaveStreamData(byte[] baData, int iSize, Stream sWriter, int uSecSize)
    {
        sWriter.Write(baData, 0, iSize);

        int iSizeLeft = GetPadding(iSize, uSecSize);

        for (int i = 0; i < iSizeLeft; ++i)
            sWriter.WriteByte(0);
    }

    /// <summary>
    /// SectorKind entries are unboxed to their int values. The remainder of the last sector is
    /// filled with FREESECT.
    /// </summary>
    private void __WriteSector(BinaryWriter bwWriter, ArrayList alData)
    {
        foreach (int iRef in alData)
            bwWriter.Write(iRef);

        int iSize = GetPadding(alData.Count * 4, m_uSectorSize) / 4;
        for (int i = 0; i < iSize; ++i)
            bwWriter.Write((int) -1);
    }

    private void __WriteMiniStream()
    {
        // GetBuffer can be longer than the data, so only Length bytes are written.
        __SaveStreamData(m_msMiniStream.GetBuffer(), (int) m_msMiniStream.Length, m_sCompoundFile, m_uSectorSize);
    }

    private void __WriteEntities(BinaryWriter bwWriter)
    {
        // Only write directory entry data.

        foreach (DirectoryNode fileDir in m_alDirectoryEntries)
            __WriteEntity(bwWriter, fileDir);

        int iSize = GetPadding(m_alDirectoryEntries.Count * 128, m_uSectorSize);
        for (int i = 0; i < iSize; ++i)
            bwWriter.Write((byte) 0);
    }

    /// <summary>
    /// The root is matched by reference through object casts, which avoids any overloaded ==, and
    /// it is tested before the storage check.
    /// </summary>
    private void __WriteEntity(BinaryWriter bwWriter, DirectoryNode fileDir)
    {
        // Directory Entry is written here.

        EncryptionSettings dirData = fileDir.dpcFile;
        int uStart;
        int iSize;
        ObjectKind eType;

        // Root storage
        if ((object)dirData == (object)m_ppPresentation.errors)
        {
            eType = ObjectKind.RootStorage;
            uStart = m_uMiniStreamSizeStart;
            iSize = m_uMiniStreamSizeReal;
        }
        // User storage
        else if (dirData is DictionaryNode)
        {
            eType = ObjectKind.UserStorage;

            uStart = 0;
            iSize = 0;
        }
        // Stream
        else if (dirData is StreamEntry)
        {
            var fmStream = (StreamEntry)(object)dirData;
            eType = ObjectKind.UserStream;
            uStart = fmStream.StartSector;
            iSize = fmStream.GetSize();
        }
        else
            throw new TextProcessingException(StringTable.GetString(-1060891484));

        string sName = dirData.GetName();

        // Writing and padding (re-padding) name for reasons for compatibility.
        foreach (char c in sName)
            bwWriter.Write((ushort) c);
        // The name field holds 32 UTF-16 units and is zero-filled after the name.
        for (int i = 0, iMax = 32 - sName.Length; i < iMax; ++i)
            bwWriter.Write((ushort) 0); // UInt16 padding
        // For example, a 10-character name gives 22.
        bwWriter.Write((ushort) ((sName.Length + 1) * 2)); // Name length is actually (Length + 1) * 2
        bwWriter.Write((byte) eType);
        bwWriter.Write((byte) 0); // Color relationship
        bwWriter.Write(fileDir.uDistTreeLeft);
        bwWriter.Write(fileDir.uDistTreeRight);
        bwWriter.Write(fileDir.uDistTreeParent);
        bwWriter.Write(dirData.GetKey()); // CLSID
        bwWriter.Write(dirData.GetPrefix()); // UserFlag
        bwWriter.Write(dirData.GetIv()); // CreationTime
        bwWriter.Write(dirData.GetSalt()); // ModifiedTime
        bwWriter.Write(uStart);
        bwWriter.Write(iSize);
        bwWriter.Write(dirData.GetCheck());
    }

    /// <summary>
    /// Writes the MSAT sectors, which list the SAT sector indices beyond the 109 held in the
    /// header.
    /// </summary>
    private void __WriteAllocationTables(BinaryWriter bwWriter)
    {
        int iSatAmt;
        int ilSatAmtLeft;
        int ilSatUsed;

        // SAT & MSAT based on SectorSize and MinorSectorSize.

        // First 109 available in header
        iSatAmt = m_uSATReserved > 109 ? 109 : m_uSATReserved;
        // For example, 300 SAT sectors leave 191 indices here, split across two MSAT sectors.
        ilSatAmtLeft = m_uSATReserved - iSatAmt;
        ilSatUsed = m_uSATStart + iSatAmt;

        // SAT sectors
        int iLocalSize = m_uSectorSize / 4 - 1;
        for (int i = 0; i < m_uMSATReserved; ++i)
        {
            for (int ilCount = 0; ilCount < iLocalSize; ++ilCount)
            {
                if (ilSatAmtLeft > 0)
                {
                    bwWriter.Write((int) ilSatUsed);
                    ilSatUsed++;
                    ilSatAmtLeft--;
                }
                else
                {
                    bwWriter.Write((int) -1); // FREESECT
                }
            }

            // The MSAT sectors are contiguous, so the next one is m_uMSATStart + i + 1. In the
            // example, the second sector holds 64 indices, 63 FREESECT entries and ENDOFCHAIN.
            if (ilSatAmtLeft > 0)
                bwWriter.Write(m_uMSATStart + i + 1);
            else
                bwWriter.Write((int) -2); // ENDOFCHAIN
        }
    }
}
