/*
 * Factory contract that returns a storage provider for a given StorageType.
 */
using Contracts.Data.Storage;

namespace Contracts.ServiceContracts.Storage
{
    public interface IStorageProviderFactory
    {
        IStorageProviderService CreateStorageProvider(StorageType type);
    }
}
