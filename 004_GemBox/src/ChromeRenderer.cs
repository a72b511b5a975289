/*
 * Drives the launcher in two ways that share the same base arguments and environment, so the
 * sandbox mode affects both. StartSessionAsync starts a long-lived process and learns its port by
 * polling a file in the directory given as url, restarting on a random port if none appears.
 * RenderPdfAsync runs a process to completion, has it write a temporary file, copies that file
 * into memory and deletes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GemBox.Pdf.Html;

internal sealed class ChromeRenderer
{
	readonly ConversionOptions options;
	readonly ChromeLauncher launcher;
	readonly ChromeSetup setup;
	readonly InstallationChecker installationChecker;
	readonly Logger logger;
	readonly MarkupTagEditor tagEditor;

	public ChromeRenderer(ConversionOptions options, ChromeLauncher launcher, ChromeSetup setup, InstallationChecker installationChecker, Logger logger)
	{
		this.options = options;
		this.launcher = launcher;
		this.setup = setup;
		this.installationChecker = installationChecker;
		this.logger = logger;
		this.tagEditor = new MarkupTagEditor(this.logger);
	}

	/// <summary>
	/// First starts with port 0 and reads the chosen port from the polled file; if that yields -1,
	/// the process is disposed and restarted on a random port from 50000 to 59999 without polling
	/// again.
	/// </summary>
	public async Task<ChromeSession> StartSessionAsync(string executablePath, string url, ChromeSandboxMode sandboxMode, CancellationToken cancellationToken)
	{
		var process = this.StartChromeProcess(executablePath, url, sandboxMode, 0);
		try
		{
			var port = await this.WaitForPortAsync(url, cancellationToken).ConfigureAwait(false);
			if (port >= 0)
				return new ChromeSession(process, port);

			process.Dispose();
			var remoteDebuggingPort = new Random().Next(50000, 60000);

			this.logger.Log($"{StringTable.lt(-805877973)}{remoteDebuggingPort}");

			process = this.StartChromeProcess(executablePath, url, sandboxMode, remoteDebuggingPort);
			return new ChromeSession(process, remoteDebuggingPort);
		}
		catch (Exception)
		{
			process.Dispose();
			throw;
		}
	}

	/// <summary>
	/// Appends the port and the quoted url to the base arguments; exit code checking is on, so an
	/// immediate exit throws.
	/// </summary>
	ChromeProcess StartChromeProcess(string executablePath, string url, ChromeSandboxMode sandboxMode, int remoteDebuggingPort)
	{
		var args = this.CreateBaseArguments(sandboxMode);

		var allArgs = string.Join(StringTable.lt(-805878004), args.Concat(new[]
		{
			$"{StringTable.lt(-805877996)}{remoteDebuggingPort}",
			StringTable.lt(-805877909) + url + StringTable.lt(-805877949)
		}));

		return this.launcher.StartProcess(executablePath, allArgs, StringTable.lt(-805877649), true, CreateEnvironment(sandboxMode, executablePath));
	}

	/// <summary>
	/// Three arguments always, the third chosen by operating system; NoSandbox mode adds a fourth.
	/// </summary>
	IList<string> CreateBaseArguments(ChromeSandboxMode sandboxMode)
	{
		var args = new List<string>
		{
			StringTable.lt(-805877941),
			StringTable.lt(-805878105),
			StringTable.lt(-805878094) + (InstallationChecker.IsWindows() ? StringTable.lt(-805878122) : StringTable.lt(-805878132))
		};

		if (sandboxMode == ChromeSandboxMode.NoSandbox)
			args.Add(StringTable.lt(-805878120));

		return args;
	}

	/// <summary>
	/// Only Setuid mode yields an environment, with one variable pointing at a folder beside the
	/// executable; other modes return null and inherit the environment.
	/// </summary>
	static IReadOnlyDictionary<string, string> CreateEnvironment(ChromeSandboxMode sandboxMode, string executablePath)
	{
		if (sandboxMode != ChromeSandboxMode.Setuid)
			return null;

		// If the executable path has no directory part, the empty string makes the folder a bare
		// relative name.
		var userDataDirectory = Path.Combine(Path.GetDirectoryName(executablePath) ?? string.Empty, StringTable.lt(-805878037));
		return new Dictionary<string, string> { [StringTable.lt(-805878080)] = userDataDirectory };
	}

	/// <summary>
	/// Polls up to 20 times with a 100 ms delay, so about 2 seconds, for a file whose first line is
	/// an integer. A read error is logged and the loop retries; -1 means nothing was found, which
	/// StartSessionAsync tests with port &gt;= 0.
	/// </summary>
	async Task<int> WaitForPortAsync(string profileDirectory, CancellationToken cancellationToken)
	{
		var devToolsActivePortPath = Path.Combine(profileDirectory, StringTable.lt(-805877482));
		for (var i = 0; i < 20; i++)
		{
			if (File.Exists(devToolsActivePortPath))
			{
				try
				{
					var lines = File.ReadAllLines(devToolsActivePortPath);
					if (lines.Length >= 1 && int.TryParse(lines[0].Trim(), out var port))
					{
						this.logger.Log($"{StringTable.lt(-805877393)}{port}");
						return port;
					}
				}
				catch (Exception ex)
				{
					this.logger.Log($"{StringTable.lt(-805877424)}{ex}");
				}
			}

			// The delay also runs after a failed parse; cancellation surfaces here as an
			// exception.
			await Task.Delay(100, cancellationToken).ConfigureAwait(false);
		}

		this.logger.Log(StringTable.lt(-805877624));
		return -1;
	}

	public async Task<Stream> RenderPdfAsync(string executablePath, string url, ContentSource document, ChromeSandboxMode sandboxMode, CancellationToken cancellationToken)
	{
		this.logger.Log(StringTable.lt(-805877512));

		// A new GUID keeps concurrent renders from sharing a temp file; backslashes become forward
		// slashes in the path.
		var guid = Guid.NewGuid();
		var tempFilePath = Path.Combine(
			Path.GetTempPath(), $"{StringTable.lt(-805877723)}{guid.ToString(StringTable.lt(-805877720))}{StringTable.lt(-805877712)}")
			.Replace('\\', '/');

		this.logger.Log(StringTable.lt(-805877701) + tempFilePath);

		var arguments = this.CreateArguments(sandboxMode, url, tempFilePath, document.Location);

		this.logger.Log(StringTable.lt(-805877731) + arguments);

		// Failure is not thrown by the launcher here so IsRenderingSuccessful can judge exit code
		// and file together.
		var result = await this.launcher.LaunchAsync(executablePath, arguments, StringTable.lt(-805877649), cancellationToken, false, CreateEnvironment(sandboxMode, executablePath)).ConfigureAwait(false);

		if (!this.IsRenderingSuccessful(result, tempFilePath))
		{
			if (BrowserException.MessageContains(result.GetStderr()))
				throw new BrowserException(StringTable.lt(-805877636));
			throw new ChromeRenderingException(StringTable.lt(-805877838));
		}

		// The whole file is copied into memory so it can be deleted before returning; the position
		// is reset so the caller reads from the start.
		var outputStream = new MemoryStream();
		using (var pdfStream = new FileStream(tempFilePath, FileMode.Open, FileAccess.Read))
		{
			await pdfStream.CopyToAsync(outputStream).ConfigureAwait(false);
		}
		outputStream.Position = 0;

		this.logger.Log(StringTable.lt(-805877859));
		File.Delete(tempFilePath);
		this.logger.Log(StringTable.lt(-805877817) + tempFilePath + StringTable.lt(-805877798));

		return outputStream;
	}

	/// <summary>
	/// Exit code 0 with an existing file succeeds at once. Otherwise it logs both outputs and fails
	/// only if the file is missing or empty; for example exit code 1 with a 20 KB file still counts
	/// as success.
	/// </summary>
	bool IsRenderingSuccessful(TargetInfo result, string pdfFilePath)
	{
		if (result.GetExitCode() != 0 || !File.Exists(pdfFilePath))
		{
			this.logger.Log($"{StringTable.lt(-805878053)}{result.GetExitCode()}{StringTable.lt(-805878268)}");
			this.logger.Log(StringTable.lt(-805878260) + result.GetStdout());
			this.logger.Log(StringTable.lt(-805878243) + result.GetStderr());

			if (!File.Exists(pdfFilePath))
			{
				this.logger.Log(StringTable.lt(-805878162));
				return false;
			}

			if (new FileInfo(pdfFilePath).Length == 0L)
			{
				this.logger.Log(StringTable.lt(-805878201));
				return false;
			}

			this.logger.Log(StringTable.lt(-805878189));
		}
		else
		{
			this.logger.Log(StringTable.lt(-805878282) + pdfFilePath + StringTable.lt(-805878329));
		}

		return true;
	}

	/// <summary>
	/// Base arguments, one fixed argument, the quoted url and temp path, then the document location
	/// appended as is.
	/// </summary>
	string CreateArguments(ChromeSandboxMode sandboxMode, string url, string tempFilePath, string location)
	{
		var args = this.CreateBaseArguments(sandboxMode);

		return string.Join(StringTable.lt(-805878004), args.Concat(new[]
		{
			StringTable.lt(-805878491),
			StringTable.lt(-805877909) + url + StringTable.lt(-805877949),
			StringTable.lt(-805878470) + tempFilePath + StringTable.lt(-805877949),
			location
		}));
	}
}
