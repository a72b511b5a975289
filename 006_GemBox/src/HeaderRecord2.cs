/*
 * Reads one compound file entry from the reader as a fixed run of fields and stores each one
 * through the base setters. The order of reads fixes the layout: a 64-unit name, a 16-bit length,
 * two single-unit codes, three 32-bit values, a 16-byte GUID, a 32-bit value, two skipped fields,
 * and then three more 32-bit values.
 */
using System;

#pragma warning disable 0436

internal sealed class HeaderRecord2 : TableRecord
{
  private RenderOptions reader;
  private CompoundFileHeader header;

  internal HeaderRecord2
  (CompoundFileHeader header 
  , RenderOptions reader, uint entryId
  , string prefix
  ) : 
  base
  (entryId)
  {
    this.header = header;
    this.reader = reader;
    // Reading happens before prefix is assigned, so prefix is still unset while the fields are
    // read.
    this.ReadEntry();
    this.prefix = prefix;
  }

  void ReadEntry()
  {
    this.SetName
    (this.reader.adlp(64)
    );
    ushort nameLength = this.reader.adlm();
    this.SetKind
    ((StorageType)
    this.reader.adlh()
    );
    this.SetMode
    ((bp)
    this.reader.adlh()
    );
    this.SetAttributes
    (this.reader.adln()
    );
    this.SetRawSize
    (this.reader.adln()
    );
    this.SetBaseValue
    (this.reader.adln()
    );
    byte[] guidBytes = new byte[16];
    this.reader.adli
    (guidBytes);
    this.SetGuid
    (new System.Guid(guidBytes));
    this.SetRevision
    (this.reader.adln()
    );
    this.reader.adlo();
    this.reader.adlo();
    this.SetChecksum
    (this.reader.adln()
    );
    uint low = this.reader.adln();
    uint high = this.reader.adln();
    // When mui() reports 512, the high half is discarded. For example, high=1 and low=5 give 5
    // rather than 4294967301.
    if(this.header.mui() == 512&&high != 0u)
    {
      high = 0u;
    }
    this.SetTimestamp
    (((ulong)high << 32)+low);
  }
}
