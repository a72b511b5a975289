/*
 * Serializable exception carrying only a message.
 */
using System;

[Serializable]
sealed class PackageException : Exception {
	public PackageException(string message) : base(message) {}
}
