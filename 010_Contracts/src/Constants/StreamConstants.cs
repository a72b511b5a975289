namespace Contracts.Constants
{
    public static class StreamConstants
    {
        // Size of stream buffer to copy per iteration / cycle
        public const int BUFFER_SIZE_128_KB = 130000;
    }
}
