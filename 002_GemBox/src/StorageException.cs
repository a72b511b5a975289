/*
 * IOException subtype with only a parameterless constructor and a message constructor.
 */
using System.IO;

internal sealed class StorageException : IOException {
    public StorageException() : base() {}
    public StorageException(string message) : base(message) {}
}
