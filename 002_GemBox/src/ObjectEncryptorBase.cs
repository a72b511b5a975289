/*
 * Base for PDF password encryptors: it holds the file key and an MD5 instance and derives
 * per-object keys through PdfEncryption2.ComputeObjectKey, using buffers sized once in the
 * constructor. Stream encryption and decryption are sealed here and route through the filter-based
 * EncryptWithFilter and DecryptWithFilter.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;

internal abstract class ObjectEncryptorBase : CryptHandler
{
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   protected readonly byte[] key;
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly MD5 md5;
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly bool isAes;
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly byte[] keyBuffer;
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly byte[] scratchBuffer;
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   protected byte[] workBuffer = new byte[16];

   protected ObjectEncryptorBase(PdfPasswordEncryption encryption, byte[] key, MD5 md5)
      : base(encryption)
   {
      this.key = key;
      this.md5 = md5;

      PdfEncryptionLevel level = encryption.EncryptionLevel;
      // For AES_256 no buffers are created and isAes stays false. Otherwise the key buffer holds
      // the key bytes plus 5, plus 4 more for AES: 128-bit AES gives 16 + 5 + 4 = 25 bytes, and a
      // 40-bit non-AES level gives 5 + 5 = 10.
      if (level != PdfEncryptionLevel.AES_256)
      {
         int keyBytes = level.KeyLength / 8;
         this.isAes = level.Algorithm == PdfEncryptionAlgorithm.AES;
         this.keyBuffer = new byte[keyBytes + 5 + (this.isAes ? 4 : 0)];

         // A scratch buffer of the same length is created only for keys shorter than 11 bytes.
         if (keyBytes < 11)
            this.scratchBuffer = new byte[this.keyBuffer.Length];
      }
   }

   protected byte[] ComputeObjectKey(PdfIndirectObjectIdentifier id)
   {
      return PdfEncryption2.ComputeObjectKey(this.key, id, this.isAes, this.md5, this.keyBuffer, this.scratchBuffer);
   }

   protected internal sealed override byte[] DecryptStreamWithFilter(PdfIndirectObjectIdentifier id, PdfCryptFilter filter,
      byte[] data, int offset, int count, out int resultOffset, out int resultCount)
   {
      return this.DecryptWithFilter(id, filter, data, offset, count, out resultOffset, out resultCount);
   }

   protected internal sealed override byte[]
      EncryptStreamWithFilter(PdfIndirectObjectIdentifier id, PdfCryptFilter filter,
         byte[] data, int offset, int count, out int resultOffset, out int resultCount)
   {
      return this.EncryptWithFilter(id, filter, data, offset, count, out resultOffset, out resultCount);
   }

   protected void EnsureWorkBuffer(int size)
   {
      // Grows to at least twice the current length and discards the old contents: a 16-byte buffer
      // asked for 20 becomes 32 bytes, and asked for 100 becomes 100.
      if (this.workBuffer.Length < size)
         this.workBuffer = new byte[Math.Max(size, this.workBuffer.Length * 2)];
   }

   public override void Dispose()
   {
      this.md5?.Dispose();
      base.Dispose();
   }
}
