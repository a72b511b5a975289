/*
 * Pairs a started process with its port; GetLog returns collected error output, and disposing
 * disposes the process.
 */
using System;

internal sealed class ChromeSession : IDisposable
{
	readonly ChromeProcess process;
	readonly int port;

	public ChromeSession(ChromeProcess process, int port)
	{
		this.process = process;
		this.port = port;
	}

	public int GetPort()
	{
		return this.port;
	}

	public string GetLog()
	{
		return this.process.GetStderr().ToString();
	}

	public void Dispose()
	{
		this.process.Dispose();
	}
}
