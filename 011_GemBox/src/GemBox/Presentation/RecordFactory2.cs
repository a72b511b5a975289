/*
 * Creates a Record from binary data at an offset. It seeks there from the start and reads a format
 * value, then returns RecordBuilder.acub's result for format 1 or an EmptyRecord for any other
 * value.
 */
#pragma warning disable CS0436 // Type conflicts with imported type
#pragma warning disable CS8019 // Suppression is unnecessary.

namespace GemBox.Presentation
{
    internal static class RecordFactory2
    {
        public static Record CreateRecord(BinaryFontReader reader, long   offset, LookupFlags flags)
        {
            reader.nmn(offset, System.IO.SeekOrigin.Begin);
            Record record;
            if (reader.nmy() == 1)
            {
                record = RecordBuilder.acub(reader, offset, flags);
            }
            else
            {
                record = new EmptyRecord();
            }

            return record;
        }

    }
}
