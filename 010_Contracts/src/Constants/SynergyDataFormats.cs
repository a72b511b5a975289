/*
 * Holds clipboard and drag-and-drop format names. Some are the standard Windows shell formats:
 * FileGroupDescriptor, FileGroupDescriptorW, FileContents, Performed DropEffect and
 * UniformResourceLocator. The rest are application-specific names for entity IDs, data types, data
 * sources and private messages.
 */
namespace Contracts.Constants
{
    public static class SynergyDataFormats
    {
        public const string ENTITY_ID_COLLECTION = "SynergyExplorer.EntityIDCollection";
        public const string DATA_TYPE = "SynergyExplorer.DataType";
        public const string FILE_GROUP_DESCRIPTOR = "FileGroupDescriptor";
        public const string FILE_GROUP_DESCRIPTOR_W = "FileGroupDescriptorW";
        public const string ACTION = "Action";
        public const string FILE_CONTENTS = "FileContents";
        /// <summary>
        /// The space is part of the registered shell format name and must stay.
        /// </summary>
        public const string PERFORMED_DROP_EFFECT = "Performed DropEffect";
        public const string UNIFORM_RESOURCE_LOCATOR = "UniformResourceLocator";
        public const string DATA_SOURCE_ID = "SynergyExplorer.DataSourceID";
        public const string DATA_SOURCE_TYPE = "SynergyExplorer.DataSourceType";
        public const string REN_PRIVATE_MESSAGES = "RenPrivateMessages";
    }
}
