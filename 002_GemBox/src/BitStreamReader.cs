/*
 * Bit reader over a stream with fax parameters, built on ReaderBase with the final constructor
 * flag false. It adds a has-more-data test, a marker test based on adzc() and adza(), and an
 * override of __n5e236b44bd9cf6b4115dc0ca that calls adzs() after the base step.
 */
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class BitStreamReader : ReaderBase
{
   public BitStreamReader(Stream stream, FaxParameters parameters, int size, MemoryPoolBase pool)
      : base(stream, parameters, size, pool, false)
   {
   }

   [SpecialName]
   public override bool HasMoreData()
   {
      // The unsigned cast maps adze() values 1 to 6 onto 0 to 5, while 0 wraps to a large value
      // and fails the test.
      return (base.adzh() < (ulong)(base.adzg() - 1)) || (uint)(base.adze() - 1) < 6u;
   }

   [SpecialName]
   public override bool IsMarker()
   {
      if (base.adzk() && base.adzc() == 12 && base.adza() == 1)
         return true;

      if (base.adzc() == 11 && base.adza() == 0)
         return true;

      return false;
   }

   public override void __n5e236b44bd9cf6b4115dc0ca()
   {
      base.__n5e236b44bd9cf6b4115dc0ca();
      base.adzs();
   }

   protected override void __n9cd4f8b354f6d00bec558c15()
   {
   }
}
