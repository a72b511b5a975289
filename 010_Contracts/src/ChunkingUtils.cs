/*
 * Exposes a fixed chunk size of 64 × 1024 = 65,536.
 */
namespace Contracts
{
    public static class ChunkingUtils
    {
        public static int ChunkSize
        {
            get
            {
                return 1024*64;
            }
        }
    }
}
