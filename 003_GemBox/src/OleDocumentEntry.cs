/*
 * Stores one OLE compound-file stream as a chain of sectors plus a DocumentProperty holding its
 * name, start block and size. Data under 4096 bytes goes to the file system's mini store and
 * larger data to the main store, and m_blockSize comes from whichever store was chosen.
 * Constructors either open an existing property's chain or write new data from a Stream or a
 * segment visitor. ReadValues and BuildDescription expose the content as text.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Runtime.CompilerServices;

  internal sealed class OleDocumentEntry : IIndexedCollection
  {
    private DocumentProperty m_property;
    private DocumentStream2 m_fileSystem;
    private SectorChain m_chain;
    private int m_blockSize;

    public OleDocumentEntry(DocumentEntryNode entry)
      : this((DocumentProperty) entry.GetDocumentProperty(), ((External.NPOI.POIFS.FileSystem.DirectoryNode) entry.GetParent()).GetFileSystem())
    {
    }

    public OleDocumentEntry(DocumentProperty property, DocumentStream2 fileSystem)
    {
      m_property = property;
      m_fileSystem = fileSystem;
      // EntryIndex, which GetSize also returns as the size, picks the store: below 4096 the chain
      // is opened on the mini store.
      if (property.EntryIndex() < 4096)
      {
        m_chain = new SectorChain((RootStorage) m_fileSystem.GetMiniStore(), property.GetStartBlock());
        m_blockSize = m_fileSystem.GetMiniStore().GetBlockSize();
        return;
      }
      m_chain = new SectorChain((RootStorage) m_fileSystem, property.GetStartBlock());
      m_blockSize = m_fileSystem.GetBlockSize();
    }

    public OleDocumentEntry(string entryName, DocumentStream2 fileSystem, Stream dataReader)
    {
      m_fileSystem = fileSystem;
      // SaveDataReader must run first because it creates m_chain, whose start sector the new
      // property needs.
      int num = SaveDataReader(dataReader);
      m_property = new DocumentProperty(entryName, num);
      m_property.SetStartBlock(m_chain.GetStartSector());
    }

    public OleDocumentEntry(string entryName, int size, DocumentStream2 fileSystem, ISegmentVisitor writer)
    {
      m_fileSystem = fileSystem;
      if (size < 4096)
      {
        m_chain = new SectorChain((RootStorage) fileSystem.GetMiniStore());
        m_blockSize = m_fileSystem.GetMiniStore().GetBlockSize();
      }
      else
      {
        m_chain = new SectorChain((RootStorage) fileSystem);
        m_blockSize = m_fileSystem.GetBlockSize();
      }
      Stream stream = m_chain.OpenWriteStream();
      DocumentInputStream input = new DocumentInputStream(stream, size);
      // The name is split on a separator label, and its last non-empty part becomes the document
      // name given to the visitor.
      LoadOptions2 path = new LoadOptions2(entryName.Split(new string[] { StringTable.GetLabel(-535725623) }, StringSplitOptions.RemoveEmptyEntries));
      string documentName = path.GetComponent(path.GetLength() - 1);
      DocumentDescriptor descriptor = new DocumentDescriptor(input, path, documentName, size);
      writer.Visit(descriptor);
      // The write stream is closed only after the visitor returns, and the start sector is
      // recorded after that.
      stream.Close();
      m_property = new DocumentProperty(entryName, size);
      m_property.SetStartBlock(m_chain.GetStartSector());
    }

    int SaveDataReader(Stream dataReader)
    {
      // The Stream must support Length. For example, 5000 bytes go to the main store and 100 bytes
      // to the mini store.
      if (dataReader.Length < 4096)
      {
        m_chain = new SectorChain((RootStorage) m_fileSystem.GetMiniStore());
        m_blockSize = m_fileSystem.GetMiniStore().GetBlockSize();
      }
      else
      {
        m_chain = new SectorChain((RootStorage) m_fileSystem);
        m_blockSize = m_fileSystem.GetBlockSize();
      }
      var stream = m_chain.OpenWriteStream();
      byte[] buffer = new byte[1024];
      int totalSize = 0, readSize = 0;

      // Copies 1024 bytes at a time until Read returns 0. The bytes actually read, not Length,
      // make up the returned size.
      do
      {
        readSize = dataReader.Read(buffer, 0, buffer.Length);
        if (readSize > 0)
        {
          totalSize += readSize;
          stream.Write(buffer, 0, readSize);
        }
      }
      while (readSize > 0);
      stream.Close();
      return totalSize;
    }

    internal void Reset()
    {
      m_chain.ReleaseChain();
      m_property.SetStartBlock(-2);
    }

    internal DocumentStream2 GetDirectory()
    {
      return m_fileSystem;
    }

    public int GetBlockSize()
    {
      return m_blockSize;
    }

    public IEnumerator<Block> GetBlocks()
    {
      if (GetSize() > 0)
        return m_chain.GetChainEnumerator();
      else
        return new List<Block>().GetEnumerator();
    }

    public int GetSize()
    {
      return m_property.EntryIndex();
    }

    public void ReplaceContent(Stream dataReader)
    {
      // Reset must come first so the old sectors are released before SaveDataReader replaces
      // m_chain.
      Reset();
      int size = SaveDataReader(dataReader);
      m_property.SetStartBlock(m_chain.GetStartSector());
      m_property.SetSize(size);
    }

    public DocumentProperty GetProperty()
    {
      return m_property;
    }

    protected object[] ReadValues()
    {
      string text;
      object[] values = new object[1];
      try
      {
        if (GetSize() > 0)
        {
          byte[] data = new byte[GetSize()];
          int offset = 0;
          foreach (Block block in m_chain)
          {
            // The last block may be partial: a size of 100 with 64-byte blocks reads 64 bytes,
            // then 36.
            int length = Math.Min(m_blockSize, data.Length - offset);
            block.ReadInto(data, offset, length);
            offset += length;
          }
          var output = new MemoryStream();
          // ByteCodec dumps the bytes into memory, and that dump, not the raw data, is decoded as
          // UTF-8.
          ByteCodec.Dump(data, 0L, output, 0);
          text = System.Text.Encoding.UTF8.GetString(output.ToArray());
        }
        else
        {
          text = StringTable.GetLabel(-535708989);
        }
      }
      catch (IOException ex)
      {
        text = ex.Message;
      }
      values[0] = text;
      return values;
    }

    protected IEnumerator CreateEnumerator()
    {
      return null;
    }

    protected string BuildDescription()
    {
      var info = new System.Text.StringBuilder(StringTable.GetLabel(-535708941));
      info.Append(m_property.GetName()).Append('"');
      info.Append(StringTable.GetLabel(-535708955)).Append(GetSize());
      return info.ToString();
    }

    [SpecialName]
    public bool IsReadOnlyFlag()
    {
      return true;
    }

    [SpecialName]
    public string GetName()
    {
      return BuildDescription();
    }

    [SpecialName]
    public Array GetArray()
    {
      return ReadValues();
    }

    [SpecialName]
    public IEnumerator GetUntypedEnumerator()
    {
      return CreateEnumerator();
    }
  }
