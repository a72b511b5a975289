/*
 * Exception that carries only a message, which may be null.
 */
using System;

internal class ConfigException : Exception
{
	public ConfigException(string? message) : base(message)
	{
	}
}
