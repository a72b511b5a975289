/*
 * Column header text and pixel width, used to size that column in every row.
 */
namespace Contracts
{
    public class TreeNodeColumn 
    {
        public string HeaderName;
        public int Width;

    }
}
