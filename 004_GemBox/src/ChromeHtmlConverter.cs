/*
 * Converts a ContentSource to a PDF stream by finding a Chrome executable, creating a timestamped
 * work directory, and trying combinations of sandbox mode and Chrome mode until one succeeds.
 * ConvertAsync drives the flow. It resolves the executable path, which is cached in chromePath,
 * and picks the sandbox and Chrome modes. RenderWithModesAsync then tries each Chrome mode for
 * each sandbox mode, and PrepareContentAsync rewrites or saves the HTML before the DevTools or
 * command-line path renders it. A successful sandbox mode other than NoSandbox is kept in a static
 * field shared by all instances, and work directories older than one hour are deleted on a
 * background task.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GemBox.Pdf.Html;

/// <summary>
/// Owns an HttpClient and a page session, which Dispose releases, so each instance should be
/// disposed after its conversions.
/// </summary>
internal sealed class ChromeHtmlConverter : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ConversionOptions options;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string chromePath;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ChromeSetup chromeSetup;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly InstallationChecker installationChecker;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Logger logger;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ChromeRenderer renderer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CdpPageSession pageSession;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly MarkupTagEditor tagEditor;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static ChromeSandboxMode? lastSandboxMode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly HttpClient httpClient = new HttpClient();

	/// <summary>
	/// All helpers share one Logger so they all write to the same logObserver, and the renderer
	/// gets the same ChromeSetup and InstallationChecker instances this class uses.
	/// </summary>
	public ChromeHtmlConverter(ConversionOptions options, TextWriter logObserver)
	{
		this.options = options;
		this.logger = new Logger(logObserver);
		this.chromeSetup = new ChromeSetup(this.logger);
		this.installationChecker = new InstallationChecker(this.logger);
		this.renderer = new ChromeRenderer(this.options, new ChromeLauncher(this.logger), this.chromeSetup, this.installationChecker, this.logger);
		this.pageSession = new CdpPageSession(this.options, this.logger);
		this.tagEditor = new MarkupTagEditor(this.logger);
	}

	private static string GetWorkRootDirectory()
	{
		// Keeping every work directory under one fixed temp folder lets DeleteOldWorkDirectories
		// scan a single place for stale runs.
		return Path.Combine(Path.GetTempPath(), "GemBox.ChromeRenderer");
	}

	public async Task<Stream> ConvertAsync(ContentSource input, CancellationToken ct)
	{
		// The path lookup runs first, so a missing executable fails before any work directory is
		// created.
		string executablePath = this.GetChromePath();
		string workingDirectory = this.CreateWorkDirectory();
		// Cleanup runs fire-and-forget and its exceptions are not observed here; the directory
		// just created carries the current time, so it is not old enough to be deleted.
		_ = Task.Run(new Action(this.DeleteOldWorkDirectories), ct);
		ct.ThrowIfCancellationRequested();
		if (ChromeSetup.IsUnixPlatform())
		{
			executablePath = await this.chromeSetup.ResolveExecutablePathAsync(executablePath, ct).ConfigureAwait(false);
		}
		IList<ChromeMode> modes = this.GetChromeModes();
		IList<ChromeSandboxMode> sandboxModes = await this.GetSandboxModesAsync(ct).ConfigureAwait(false);
		// A BrowserException moves on to the next sandbox mode, and any other exception escapes.
		// Example: on Unix with no cached mode, Default is tried first, and if it raises
		// BrowserException, Setuid is tried next.
		foreach (ChromeSandboxMode sandboxMode in sandboxModes)
		{
			try
			{
				Stream stream = await this.RenderWithModesAsync(modes, executablePath, workingDirectory, input, sandboxMode, ct).ConfigureAwait(false);
				// NoSandbox is not cached, so a run with DisableChromeSandbox does not pin later
				// runs to unsandboxed mode.
				if (sandboxMode != ChromeSandboxMode.NoSandbox)
				{
					ChromeHtmlConverter.lastSandboxMode = sandboxMode;
				}
				return stream;
			}
			catch (BrowserException exception)
			{
				this.logger.Log($"Sandbox mode {sandboxMode} failed. Error: {exception.Message}");
			}
		}
		// Reached only when every sandbox mode ended in BrowserException.
		throw new ChromeRenderingException(ChromeHtmlConverter.GetChromeFailureMessage(executablePath));
	}

	private async Task<IList<ChromeSandboxMode>> GetSandboxModesAsync(CancellationToken ct)
	{
		// The explicit opt-out is checked before the cached mode, so it overrides any earlier
		// success.
		if (this.options.DisableChromeSandbox)
		{
			return new ChromeSandboxMode[] { ChromeSandboxMode.NoSandbox };
		}
		if (ChromeHtmlConverter.lastSandboxMode.HasValue)
		{
			return new ChromeSandboxMode[] { ChromeHtmlConverter.lastSandboxMode.Value };
		}
		if (this.installationChecker.IsAvailable())
		{
			throw new ChromeRenderingException(ChromeHtmlConverter.GetRootUserMessage("Environment variable HOME must be set when process is running as root."));
		}
		if (!ChromeSetup.IsUnixPlatform())
		{
			// Returns a one-element array whose element is the enum's zero value.
			return new ChromeSandboxMode[1];
		}
		if (await this.chromeSetup.CheckAvailableAsync(ct).ConfigureAwait(false))
		{
			throw new ChromeRenderingException(ChromeHtmlConverter.GetRootUserMessage("Chrome sandbox is not available in the current environment."));
		}
		// On Unix, Default is tried before Setuid.
		return new ChromeSandboxMode[] { ChromeSandboxMode.Default, ChromeSandboxMode.Setuid };
	}

	/// <summary>
	/// Puts the caller's reason in front of fixed guidance text about running as root.
	/// </summary>
	private static string GetRootUserMessage(string message)
	{
		return $"{message} The application must run under a regular account, using Chrome in non-headless mode.\n\nLearn more about limitations of running Chrome as root user at:\nhttps://groups.google.com/d/topic/headless-chrome/YsZVli1cMJQ/discussion\n" + "For example, the application could be deployed to IIS website.";
	}

	private static string GetChromeFailureMessage(string executablePath)
	{
		// GetDirectoryName returns null for a root path, and the empty fallback keeps Path.Combine
		// from throwing on null, so the log path is then just the file name.
		string logPath = Path.Combine(Path.GetDirectoryName(executablePath) ?? string.Empty, "gc-chrome.log");
		string message = "Please confirm that the Chrome files are not blocked by security/antivirus software and are valid.";
		string details = $"\r\nI.e. the folder of {logPath} is not empty and {logPath} file is present.";
		return message + details + "\r\nFor further help, please contact support via https://forum.example/.";
	}

	private IList<ChromeMode> GetChromeModes()
	{
		// A mode set in options is the only one tried, with no fallback to the other mode.
		if (this.options.GetChromeMode().HasValue)
		{
			return new List<ChromeMode>(1)
			{
				this.options.GetChromeMode().Value
			};
		}
		if (this.installationChecker.IsAvailable())
		{
			return new List<ChromeMode>(1)
			{
				ChromeMode.CLI
			};
		}
		// By default CDP is tried first and CLI is the fallback.
		return new List<ChromeMode>(2)
		{
			ChromeMode.CDP,
			ChromeMode.CLI
		};
	}

	private async Task<Stream> RenderWithModesAsync(IList<ChromeMode> modes, string executablePath, string workingDir, ContentSource input, ChromeSandboxMode sandboxMode, CancellationToken ct)
	{
		// Cancellation and BrowserException propagate at once so ConvertAsync can switch sandbox
		// mode. Any other error is logged and the next Chrome mode is tried.
		foreach (ChromeMode mode in modes)
		{
			try
			{
				Stream stream = await this.RenderWithModeAsync(mode, executablePath, workingDir, input, sandboxMode, ct).ConfigureAwait(false);
				// A null result is turned into an exception so it is logged and counted as a
				// failed mode.
				return stream ?? throw new NullReferenceException("Stream is null.");
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (BrowserException)
			{
				throw;
			}
			catch (Exception exception)
			{
				this.logger.Log($"{mode} render iteration failed. Error:");
				this.logger.Log(exception.ToString());
			}
		}
		throw new ChromeRenderingException("All Chrome rendering modes failed.");
	}

	private async Task<Stream> RenderWithModeAsync(ChromeMode appType, string executablePath, string workingDir, ContentSource input, ChromeSandboxMode sandboxMode, CancellationToken ct)
	{
		// Content is prepared anew for each attempt because CDP takes HTML in memory and CLI takes
		// a file, and it is disposed when the attempt ends.
		using (ContentSource content = await this.PrepareContentAsync(input, appType, ct))
		{
			switch (appType)
			{
				case ChromeMode.CDP:
					return await this.RenderViaDevToolsAsync(executablePath, workingDir, content, sandboxMode, ct);
				case ChromeMode.CLI:
					return await this.RenderViaCommandLineAsync(executablePath, workingDir, content, sandboxMode, ct);
				default:
					throw new ArgumentOutOfRangeException("appType", appType, null);
			}
		}
	}

	private async Task<Stream> RenderViaDevToolsAsync(string executablePath, string workingDir, ContentSource input, ChromeSandboxMode sandboxMode, CancellationToken ct)
	{
		// The session is disposed when this method returns, which happens after the stream has
		// been produced.
		using (ChromeSession session = await this.renderer.StartSessionAsync(executablePath, workingDir, sandboxMode, ct).ConfigureAwait(false))
		{
			if (session == null)
			{
				throw new ChromeRenderingException("The specified context was not in the appropriate state.");
			}
			// A null result means no web socket URL was obtained for the session's port.
			string webSocketUrl = await this.pageSession.qg(session.GetPort(), ct).ConfigureAwait(false);
			if (webSocketUrl == null)
			{
				this.logger.Log("Chrome web socket URL not found in Chrome output.");
				// If the session log passes BrowserException's check, a BrowserException is thrown
				// so ConvertAsync can retry with the next sandbox mode; otherwise the failure goes
				// to RenderWithModesAsync, which tries the next Chrome mode.
				if (BrowserException.MessageContains(session.GetLog()))
				{
					throw new BrowserException("Likely a sandbox failure.");
				}
				throw new ChromeRenderingException("Chrome web socket URL not found in Chrome output.");
			}
			this.logger.Log("Chrome web socket URL: " + webSocketUrl);
			Stream stream = await this.pageSession.qi(webSocketUrl, input, ct).ConfigureAwait(false);
			this.logger.Log("Chrome session established.");
			return stream;
		}
	}

	private Task<Stream> RenderViaCommandLineAsync(string executablePath, string workingDir, ContentSource input, ChromeSandboxMode sandboxMode, CancellationToken ct)
	{
		// CLI rendering, including launching Chrome, is handed entirely to the renderer.
		return this.renderer.RenderPdfAsync(executablePath, workingDir, input, sandboxMode, ct);
	}

	private string CreateWorkDirectory()
	{
		Directory.CreateDirectory(ChromeHtmlConverter.GetWorkRootDirectory());
		// The name uses local time in the invariant culture, in the form
		// yyyy-MM-dd.HH-mm-ss_<guid>, so DeleteOldWorkDirectories can parse it back with the same
		// pattern. The GUID keeps runs started in the same second apart.
		DateTime now = DateTime.Now;
		string timestamp = now.ToString("yyyy-MM-dd.HH-mm-ss", CultureInfo.InvariantCulture);
		string directory = Path.Combine(ChromeHtmlConverter.GetWorkRootDirectory(), $"{timestamp}_{Guid.NewGuid()}");
		this.logger.Log("Process working dir: " + directory);
		Directory.CreateDirectory(directory);
		return directory;
	}

	private void DeleteOldWorkDirectories()
	{
		string[] nameParts;
		// Example: with the clock at 10:30:00, a folder stamped 09:45:00 is kept, and one stamped
		// 09:29:59 is deleted.
		DateTime threshold = DateTime.Now.Subtract(TimeSpan.FromHours(1));
		foreach (string directory in Directory.GetDirectories(ChromeHtmlConverter.GetWorkRootDirectory()))
		{
			// The part before the first '_' must parse as the timestamp and at least one more part
			// must exist; folders of any other shape are left alone.
			nameParts = Path.GetFileName(directory).Split(new char[] { '_' });
			DateTime created;
			if (nameParts.Length < 2 || !DateTime.TryParseExact(nameParts[0], "yyyy-MM-dd.HH-mm-ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out created) || created > threshold)
			{
				continue;
			}
			// A failed deletion, such as a folder still in use, is logged and the scan goes on.
			try
			{
				Directory.Delete(directory, true);
				this.logger.Log("Deleted old temporary directory \"" + directory + "\".");
			}
			catch (Exception exception)
			{
				this.logger.Log("Failed deleting old temporary directory \"" + directory + "\". Error: " + exception.Message);
			}
		}
	}

	internal string GetChromePath()
	{
		if (this.chromePath == null)
		{
			this.chromePath = this.FindChromeExecutable();
			this.logger.Log("Using Chrome executable at: " + this.chromePath);
		}
		return this.chromePath;
	}

	private string FindChromeExecutable()
	{
		string executableName;
		string[] fileNames;
		// The platform sets both the file name required inside ChromeDirectoryPath and the list of
		// names probed in default folders; other platforms throw.
		if (InstallationChecker.IsWindows())
		{
			executableName = "gc-chrome";
			fileNames = new string[] { "chrome", "chromium", executableName };
		}
		else if (ChromeSetup.IsUnixPlatform())
		{
			executableName = "chrome.exe";
			fileNames = new string[] { "GOOGLE_CHROME_SHIM.exe", executableName };
		}
		else
		{
			throw new PlatformNotSupportedException("Current platform is not supported.");
		}
		// An explicit folder must contain executableName itself, and in that case no default
		// folder is searched.
		if (!string.IsNullOrEmpty(this.options.ChromeDirectoryPath))
		{
			string fullPath = Path.GetFullPath(this.options.ChromeDirectoryPath);
			string executablePath = Path.Combine(fullPath, executableName);
			if (!File.Exists(executablePath))
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append("'ChromeDirectoryPath' ").Append(fullPath).Append(" property value does not point to a folder containing ").Append("\"").Append(executableName).Append("\"").Append(" file.");
				throw new ChromeRenderingException(stringBuilder.ToString());
			}
			return executablePath;
		}
		if (this.installationChecker.IsAvailable())
		{
			this.logger.Log("Using fallback Chrome executable.");
			return Path.Combine(InstallationChecker.GetInstallDirectory(), "chrome");
		}
		// The HashSet drops duplicate folders, such as when the base and current directories
		// match; its enumeration order is not guaranteed to follow insertion order.
		HashSet<string> directories = new HashSet<string>();
		directories.Add(Path.GetFullPath("GeckoFX-Headless/xulrunner"));
		directories.Add(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
		directories.Add(Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory));
		directories.Add(Path.Combine(Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory), "../../x64"));
		directories.Add(Path.GetFullPath(Environment.CurrentDirectory));
		directories.Add(Path.GetFullPath(AppContext.BaseDirectory));
		foreach (string directory in directories)
		{
			// Null or empty entries are skipped.
			if (string.IsNullOrEmpty(directory))
			{
				continue;
			}
			// Within a folder, names are tried in array order and the first existing file wins.
			foreach (string fileName in fileNames)
			{
				string candidate = Path.Combine(directory, fileName);
				if (!File.Exists(candidate))
				{
					continue;
				}
				return candidate;
			}
		}
		throw new ChromeRenderingException("Chrome executable not found in any of default folders. If Chrome is installed in custom folder, please specify the folder path using the `ChromeDirectoryPath` property.");
	}

	/// <summary>
	/// The input is returned unchanged only when no rewrite is needed and it is not an HTML string
	/// bound for CLI. CLI needs a file, so an HtmlStringSource is written to disk even when nothing
	/// is edited.
	/// </summary>
	private async Task<ContentSource> PrepareContentAsync(ContentSource input, ChromeMode appType, CancellationToken ct)
	{
		(bool needsUpdate, string html) = await this.CheckHtmlUpdateAsync(appType, input, ct);
		if (!needsUpdate && (appType != ChromeMode.CLI || !(input is HtmlStringSource)))
		{
			return input;
		}
		// html is already set only when CheckHtmlUpdateAsync read it for the tag check, which
		// avoids reading or downloading it twice.
		if (html == null)
		{
			html = await this.ReadHtmlAsync(input, ct);
		}
		if (needsUpdate)
		{
			this.logger.Log("Generating complete HTML.");
			if (this.options.BaseAddress != null)
			{
				html = this.tagEditor.SetTagValue(html, this.options.BaseAddress, true);
			}
			// Only CLI gets the URL tag, tag stripping under Simulate, and inserted page setup,
			// because CDP is given these settings another way.
			if (appType == ChromeMode.CLI)
			{
				UrlSource urlSource = input as UrlSource;
				if (urlSource != null)
				{
					html = this.tagEditor.SetTagValue(html, urlSource.GetUrl(), false);
				}
				if (this.options.CssMediaType == CssMediaType.Simulate)
				{
					html = this.tagEditor.StripTags(html);
				}
				html = this.tagEditor.InsertPageSetup(html, this.options.PageSize, this.options.PageMargins, this.options.PageOrientation);
			}
		}
		// CDP reaches this point only when needsUpdate is true, since CDP with no update returned
		// early.
		if (appType == ChromeMode.CDP)
		{
			this.logger.Log("Returning as is, for direct rendering via debug protocol.");
			return new HtmlStringSource(html);
		}
		// The temp file goes into the system temp folder under a new GUID name, not into the work
		// directory. WriteAllText without an encoding writes UTF-8 whatever options.Encoding is.
		string tempFilePath = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.html");
		this.logger.Log("Temp HTML file: " + tempFilePath);
		File.WriteAllText(tempFilePath, html);
		return new TempFileSource(tempFilePath);
	}

	/// <summary>
	/// CDP needs a rewrite only when a base address is set. CLI needs one for a base address or any
	/// page option that differs from ConversionOptions.Default; otherwise, under Simulate, the read
	/// HTML decides through IsTagged and is returned for reuse.
	/// </summary>
	private async Task<(bool needsUpdate, string html)> CheckHtmlUpdateAsync(ChromeMode appType, ContentSource input, CancellationToken ct)
	{
		switch (appType)
		{
			case ChromeMode.CDP:
			{
				return (this.options.BaseAddress != null, null);
			}
			case ChromeMode.CLI:
			{
				if (this.options.BaseAddress != null || this.options.PageOrientation != ConversionOptions.Default.PageOrientation || this.options.PageSize != ConversionOptions.Default.PageSize || this.options.PageMargins != ConversionOptions.Default.PageMargins)
				{
					return (true, null);
				}
				if (this.options.CssMediaType != CssMediaType.Simulate)
				{
					return (false, null);
				}
				string html = await this.ReadHtmlAsync(input, ct);
				return (this.tagEditor.IsTagged(html), html);
			}
			default:
				throw new ArgumentOutOfRangeException("appType", appType, null);
		}
	}

	/// <summary>
	/// Reads HTML according to the source type; any other source type throws.
	/// </summary>
	private async Task<string> ReadHtmlAsync(ContentSource input, CancellationToken ct)
	{
		HtmlStringSource htmlSource = input as HtmlStringSource;
		if (htmlSource != null)
		{
			return htmlSource.GetHtml();
		}
		TempFileSource fileSource = input as TempFileSource;
		if (fileSource != null)
		{
			return File.ReadAllText(fileSource.GetFilePath());
		}
		UrlSource urlSource = input as UrlSource;
		if (urlSource == null)
		{
			throw new ArgumentOutOfRangeException("context");
		}
		Uri uri;
		// A string that is not an absolute URI, or is a file URI, is read from disk with
		// options.Encoding; for example, "page.html" is relative and is read as a file.
		if (!Uri.TryCreate(urlSource.GetUrl(), UriKind.Absolute, out uri) || uri.IsFile)
		{
			return File.ReadAllText(urlSource.GetUrl(), this.options.Encoding);
		}
		// Other absolute URIs are downloaded. A non-success status makes EnsureSuccessStatusCode
		// throw HttpRequestException, which RenderWithModesAsync logs as a failed mode.
		HttpResponseMessage httpResponseMessage = await this.httpClient.GetAsync(uri, ct);
		httpResponseMessage.EnsureSuccessStatusCode();
		return await httpResponseMessage.Content.ReadAsStringAsync();
	}

	public void Dispose()
	{
		this.pageSession.Dispose();
		this.httpClient.Dispose();
	}
}
