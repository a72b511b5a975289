/*
 * Sets the limit of corrupt index directories at two.
 */
namespace Contracts.Constants
{
    public static class IndexConstants
    {
        public const int MAX_CORRUPTINDEX_DIRS = 2;
    }
}
