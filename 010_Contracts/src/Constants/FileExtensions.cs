namespace Contracts.Constants
{
    public static class FileExtensions
    {
        /// <summary>
        /// CAD_FILE is this list plus ".dst", so a .dst file counts as a CAD file but not as a
        /// drawing.
        /// </summary>
        public static readonly string[] CAD_DRAWING = new string[]
        {
            ".dwg", // CAD drawing
            ".dwt", // CAD drawing template
        };

        public static readonly string[] CAD_FILE = new string[]
        {
           ".dwg", // CAD drawing
           ".dwt", // CAD drawing template
           ".dst" // CAD diagrams stamp config file
        };

        public static readonly string[] MICROSTATION_DRAWING = new string[]
        {
            ".dgn", // MicroStation drawing
        };
    }
}
