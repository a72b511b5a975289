/*
 * File and folder names for the model viewer's stored files.
 */
namespace Contracts.Constants
{
    public static class ModelViewerConstants
    {
        public const string MODEL_VIEWER_FOLDER = "ModelViewer";
        public const string MODEL_FILES_DIRECTORY_NAME = "ModelFiles";
        /// <summary>
        /// Has no extension; with GEOMETRY_FILE_EXTENSION it forms "geometry.vsfx", while
        /// META_INFO_FILE_NAME already carries its own.
        /// </summary>
        public const string GEOMETRY_FILE_NAME = "geometry";
        public const string META_INFO_FILE_NAME = "metainfo.json";
        public const string PROPERTY_FILE_NAME = "property";
        public const string GEOMETRY_FILE_EXTENSION = ".vsfx";
    }
}
