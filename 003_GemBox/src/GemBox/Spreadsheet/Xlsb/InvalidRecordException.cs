/*
 * Thrown by BReader when a read would pass the current record's size or interrupt an unfinished
 * run of bit reads.
 */
namespace GemBox.Spreadsheet.Xlsb
{
    internal class InvalidRecordException : System.Exception
    {
        public InvalidRecordException() : base()
        {
        }

        public InvalidRecordException(string message) : base(message)
        {
        }

        public InvalidRecordException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
