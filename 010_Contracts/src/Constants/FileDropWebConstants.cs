/*
 * Default buffer size for web file drops: 65536, that is 64 × 1024.
 */
namespace Contracts.Constants
{
    public static class FileDropWebConstants
    {
        public const int WEB_DROP_DEFAULT_BUFFER_SIZE = 65536;
    }
}
