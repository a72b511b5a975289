/*
 * Mutable holder for one scan's width, height and depth and its optional data, with a ToString for
 * diagnostics.
 */
#nullable enable

namespace GemBox.Imaging
{
    internal class ScanInfo
    {
        public int Height;
        public int Width;
        public int Depth;

        public byte[]? Data;
        
        public ScanInfo()
        {
        }

        public ScanInfo(int width, int height, int depth, byte[]? data)
        {
            Width = width;
            Height = height;
            Depth = depth;
            Data = data;
        }

        public override string ToString()
        {
            // Joins resource labels with the three sizes and the data length, and uses a separate
            // resource string when Data is null.
            var str = StringResources.GetString(1104401073) + Width.ToString() +
                StringResources.GetString(1104401080) + Height.ToString() +
                StringResources.GetString(1104401069) + Depth.ToString() +
                StringResources.GetString(1104401119) + (Data is null ? StringResources.GetString(1104401098) : Data.Length.ToString());

            return str;
        }
    }
}
