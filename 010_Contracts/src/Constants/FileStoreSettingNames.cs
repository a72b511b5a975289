/*
 * Setting keys for the file store; several stored key texts differ from their constant names, so
 * look-ups must use the text.
 */
namespace Contracts.Constants
{
    public static class FileStoreSettingNames
    {
        public const string FILE_STORE_LOCATION = "FileStoreLocation";
        public const string FILE_STORE_MIN_SIZE_BEFORE_WARNING = "MinSizeBeforeWarning";
        public const string FILE_STORE_DISK_CACHING_DAYS = "CachingDays";
        public const string FILE_STORE_DELTA_RETENTION_HOURS = "CacheRetentionHours";
        public const string FILE_STORE_DELTA_FULL_VERSION_CUT_OFF = "FullVersionCutOff";
    }
}
