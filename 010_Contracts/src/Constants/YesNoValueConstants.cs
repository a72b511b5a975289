/*
 * Holds three pairs of yes/no strings: as words, as boolean text, and as the digits 1 and 0.
 */
namespace Contracts.Constants
{
    /// <summary>
    /// String constants for YES/NO values
    /// </summary>
    public static class YesNoValueConstants
    {
        public const string YES = "Yes";
        public const string NO = "No";
        public const string TRUE = "True";
        public const string FALSE = "false";
        public const string ZERO = "0";
        public const string ONE = "1";
    }
}
