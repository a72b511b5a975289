/*
 * Prepares a Unix host for rendering and finds a browser executable that can be run. PrepareAsync
 * builds a package list from a fixed table plus one platform-dependent name. If a single check
 * shows they are not all present, it runs an update and then an install command, with a prefix
 * when RequiresSudoAsync asks for one. ResolveExecutablePathAsync checks the executable and a
 * sibling file. If that fails, it copies their directory into a temp folder and checks again
 * there. Every shell command goes through RunCommandAsync and the ChromeLauncher created in the
 * constructor, and static fields keep results for the whole process, across instances.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using GemBox.Pdf.Html;

internal sealed class ChromeSetup
{
	private readonly Logger logger;

	private readonly ChromeLauncher launcher;

	public ChromeSetup(Logger logger)
	{
		this.logger = logger;
		this.launcher = new ChromeLauncher(logger);
	}

	/// <summary>
	/// Fixed part of the package list. GetPackagesAsync copies it into a new list before appending,
	/// so this array is never changed.
	/// </summary>
	private static readonly string[] RequiredPackages = new string[]
	{
		StringTable.lt(-805874820),
		StringTable.lt(-805874866),
		StringTable.lt(-805874862),
		StringTable.lt(-805875038),
		StringTable.lt(-805875023),
		StringTable.lt(-805875069),
		StringTable.lt(-805875053),
		StringTable.lt(-805874968),
		StringTable.lt(-805874952),
		StringTable.lt(-805874991),
		StringTable.lt(-805875156),
		StringTable.lt(-805875139),
		StringTable.lt(-805875188),
		StringTable.lt(-805875175),
		StringTable.lt(-805875085),
		StringTable.lt(-805875124),
		StringTable.lt(-805875117),
		StringTable.lt(-805875283),
		StringTable.lt(-805875277),
		StringTable.lt(-805875315),
		StringTable.lt(-805875297),
		StringTable.lt(-805875218),
		StringTable.lt(-805875201),
		StringTable.lt(-805875252),
		StringTable.lt(-805875235),
		StringTable.lt(-805875409),
		StringTable.lt(-805875395),
		StringTable.lt(-805875444),
		StringTable.lt(-805875438)
	};

	/// <summary>
	/// Rebuilt on each call. The copy, the lookup of a resolved path and the cleanup all depend on
	/// it giving the same folder under the system temp path.
	/// </summary>
	private static string GetTempDirectory()
	{
		return Path.Combine(Path.GetTempPath(), StringTable.lt(-805875360));
	}

	/// <summary>
	/// Static, so once any instance sets it, every later PrepareAsync in the process returns at
	/// once. It is set only when the check finds everything installed, so a run that installs will
	/// check again on its next call.
	/// </summary>
	private static bool isPrepared;

	/// <summary>
	/// Set together with resolvedSourcePath, only after a copied executable passes its checks.
	/// </summary>
	private static bool isExecutablePathResolved;

	private static string resolvedSourcePath;

	/// <summary>
	/// On any other platform both PrepareAsync and ResolveExecutablePathAsync return without
	/// running a command.
	/// </summary>
	public static bool IsUnixPlatform() => Environment.OSVersion.Platform == PlatformID.Unix;

	public async Task PrepareAsync(CancellationToken ct)
	{
		if (isPrepared)
			return;

		if (!IsUnixPlatform())
			return;

		IReadOnlyList<string> packages = await GetPackagesAsync(ct).ConfigureAwait(false);
		bool packagesInstalled = await ArePackagesInstalledAsync(packages, ct).ConfigureAwait(false);

		if (packagesInstalled)
		{
			isPrepared = true;
			return;
		}

		// Unlike the checks, the update and install calls pass throwOnFailure as true.
		await InstallAsync(packages, ct).ConfigureAwait(false);
	}

	private async Task InstallAsync(IReadOnlyList<string> packages, CancellationToken ct)
	{
		logger.Log(StringTable.lt(-805874197));

		// Returns false as soon as CheckAvailableAsync matches. Otherwise it runs two checks, and
		// a nonzero exit from either throws ChromeRenderingException; path and name are used only
		// in that message.
		bool useSudo = await RequiresSudoAsync(StringTable.lt(-805874224), StringTable.lt(-805874382), ct).ConfigureAwait(false);

		await UpdatePackagesAsync(useSudo, ct).ConfigureAwait(false);
		await InstallPackagesAsync(packages, useSudo, ct).ConfigureAwait(false);

		logger.Log(StringTable.lt(-805874331));
	}

	private async Task<IReadOnlyList<string>> GetPackagesAsync(CancellationToken ct)
	{
		// With the 29 table entries plus the one platform name, the list holds 30 entries, joined
		// into one command line.
		var result = new List<string>(RequiredPackages);
		string output = await GetPlatformPackageAsync(ct).ConfigureAwait(false);
		result.Add(output);

		return result;
	}

	private async Task<string> GetPlatformPackageAsync(CancellationToken ct)
	{
		// Only the exit code picks between two fixed names. A nonzero exit is not an error here,
		// because throwOnFailure is false.
		var result = await RunCommandAsync(StringTable.lt(-805874674), StringTable.lt(-805874566), ct, false).ConfigureAwait(false);
		bool commandSucceeded = result.GetExitCode() == 0;

		string output = commandSucceeded ? StringTable.lt(-805874784) : StringTable.lt(-805874601);
		logger.Log(StringTable.lt(-805874756) + output + StringTable.lt(-805874814));

		return output;
	}

	private async Task<bool> RequiresSudoAsync(string path, string name, CancellationToken ct)
	{
		bool isAvailable = await CheckAvailableAsync(ct).ConfigureAwait(false);

		if (isAvailable)
			return false;

		var v = await RunCommandAsync(StringTable.lt(-805873645), StringTable.lt(-805873559), ct, false).ConfigureAwait(false);

		if (v.GetExitCode() != 0)
			throw new ChromeRenderingException(StringTable.lt(-805873541) + path + StringTable.lt(-805873578) + name + StringTable.lt(-805879277));

		var w = await RunCommandAsync(StringTable.lt(-805873692), StringTable.lt(-805873673), ct, false).ConfigureAwait(false);

		if (w.GetExitCode() != 0)
			throw new ChromeRenderingException(StringTable.lt(-805873541) + path + StringTable.lt(-805873669) + name + StringTable.lt(-805879277));

		return true;
	}

	public async Task<bool> CheckAvailableAsync(CancellationToken ct)
	{
		var result = await RunCommandAsync(StringTable.lt(-805874650), StringTable.lt(-805874650), ct, true).ConfigureAwait(false);
		// Trim removes surrounding whitespace such as a trailing newline, so that the output can
		// equal the fixed string.
		bool isAvailable = result.GetStdout().Trim() == StringTable.lt(-805874645);
		logger.Log(StringTable.lt(-805874626) + isAvailable);

		return isAvailable;
	}

	private async Task UpdatePackagesAsync(bool useSudo, CancellationToken ct)
	{
		// Empty when no prefix is needed, so the command text is used unchanged.
		string prefix = useSudo ? StringTable.lt(-805874703) : string.Empty;

		await RunCommandAsync(prefix + StringTable.lt(-805874747), StringTable.lt(-805874722), ct, true).ConfigureAwait(false);
	}

	private async Task InstallPackagesAsync(IReadOnlyList<string> packages, bool useSudo, CancellationToken ct)
	{
		string prefix = useSudo ? StringTable.lt(-805874703) : string.Empty;

		await RunCommandAsync(prefix + StringTable.lt(-805874901) + string.Join(StringTable.lt(-805878004), packages), StringTable.lt(-805874842), ct, true).ConfigureAwait(false);
	}

	private async Task<bool> ArePackagesInstalledAsync(IReadOnlyList<string> packages, CancellationToken ct)
	{
		logger.Log(StringTable.lt(-805873482));

		// One command covers the whole list, so a single missing package gives a nonzero exit and
		// leads to a full update and install.
		var result = await RunCommandAsync(StringTable.lt(-805873438) + string.Join(StringTable.lt(-805878004), packages) + StringTable.lt(-805873423), StringTable.lt(-805873464), ct, false).ConfigureAwait(false);
		bool installed = result.GetExitCode() == 0;
		logger.Log(StringTable.lt(-805873611) + installed);

		return installed;
	}

	private Task<TargetInfo> RunCommandAsync(string command, string name, CancellationToken ct, bool throwOnFailure)
	{
		// Wraps the command text between two fixed strings and passes it as the argument text of
		// one fixed program, so every check and install runs the same way.
		return launcher.LaunchAsync(StringTable.lt(-805875344), StringTable.lt(-805875392) + command + StringTable.lt(-805877949), name, ct, throwOnFailure, null);
	}

	public async Task<string> ResolveExecutablePathAsync(string executablePath, CancellationToken ct)
	{
		// Once a path has been resolved, later calls skip the checks: the path that was resolved
		// gives its temp-folder copy, a different path is returned unchanged.
		if (!IsUnixPlatform())
			return executablePath;

		if (isExecutablePathResolved)
			return executablePath == resolvedSourcePath ? Path.Combine(GetTempDirectory(), Path.GetFileName(executablePath)!) : executablePath;

		// The first check is on the original path. On success nothing is cached, so later calls
		// repeat the check.
		var hasPermissions = await HasExecutePermissionsAsync(executablePath, ct).ConfigureAwait(false);

		if (hasPermissions)
			return executablePath;

		logger.Log(executablePath + StringTable.lt(-805873850));
		logger.Log(StringTable.lt(-805874015) + Path.GetDirectoryName(executablePath) + StringTable.lt(-805874000) + GetTempDirectory());

		// The whole directory is copied because the sibling file checked by
		// HasExecutePermissionsAsync must sit next to the copy. Files already there are
		// overwritten.
		CopyDirectory(Path.GetDirectoryName(executablePath)!, GetTempDirectory());

		string sourcePath = executablePath;
		executablePath = Path.Combine(GetTempDirectory(), Path.GetFileName(executablePath)!);

		hasPermissions = await HasExecutePermissionsAsync(executablePath, ct).ConfigureAwait(false);

		if (!hasPermissions)
		{
			logger.Log(executablePath + StringTable.lt(-805873850));
			logger.Log(StringTable.lt(-805873989) + GetTempDirectory() + StringTable.lt(-805874037));

			// The temp folder is removed recursively before throwing, so a later call starts from
			// a fresh copy.
			Directory.Delete(GetTempDirectory(), true);

			throw new ChromeRenderingException(StringTable.lt(-805874023));
		}

		logger.Log(StringTable.lt(-805874133) + executablePath + StringTable.lt(-805874120));

		// The path is cached only here, after the copy passes. A failure above leaves both fields
		// unchanged.
		isExecutablePathResolved = true;
		resolvedSourcePath = sourcePath;

		return executablePath;
	}

	private async Task<bool> HasExecutePermissionsAsync(string executablePath, CancellationToken ct)
	{
		// The executable is checked first, and the sibling file is checked only if it passes.
		bool isExecutable = await EnsureExecutableAsync(executablePath, ct).ConfigureAwait(false);

		if (!isExecutable)
			return false;

		return await EnsureExecutableAsync(Path.Combine(Path.GetDirectoryName(executablePath)!, StringTable.lt(-805874076)), ct).ConfigureAwait(false);
	}

	/// <summary>
	/// If the check fails, it runs a second fixed program on the path and counts exit code 0 as
	/// success, without checking again afterwards.
	/// </summary>
	private async Task<bool> EnsureExecutableAsync(string executablePath, CancellationToken ct)
	{
		bool isExecutable = await IsExecutableAsync(executablePath, ct).ConfigureAwait(false);

		if (isExecutable)
			return true;

		logger.Log(StringTable.lt(-805874054) + executablePath + StringTable.lt(-805874103));

		var result = await launcher.LaunchAsync(StringTable.lt(-805874267), StringTable.lt(-805874263) + executablePath + StringTable.lt(-805877949), StringTable.lt(-805874244), ct, false, null).ConfigureAwait(false);
		bool succeeded = result.GetExitCode() == 0;
		logger.Log(StringTable.lt(-805874295) + executablePath + StringTable.lt(-805874287) + succeeded);

		return succeeded;
	}

	private async Task<bool> IsExecutableAsync(string executablePath, CancellationToken ct)
	{
		logger.Log(StringTable.lt(-805874346) + executablePath + StringTable.lt(-805874526));

		// throwOnFailure is true here, so a failing command throws, while a command that runs but
		// prints other text makes the method return false.
		var result = await RunCommandAsync(StringTable.lt(-805874503) + executablePath + StringTable.lt(-805874546), StringTable.lt(-805874453), ct, true).ConfigureAwait(false);
		string output = result.GetStdout().Trim();
		logger.Log(StringTable.lt(-805874490) + output);

		return output == StringTable.lt(-805874468);
	}

	/// <summary>
	/// Copies depth-first and overwrites existing files. The destination is created even when the
	/// source is empty, and nothing in the destination is deleted first.
	/// </summary>
	private static void CopyDirectory(string sourceDirName, string destDirName)
	{
		DirectoryInfo dir = new DirectoryInfo(sourceDirName);

		Directory.CreateDirectory(destDirName);

		foreach (FileInfo fileInfo in dir.GetFiles())
		{
			fileInfo.CopyTo(Path.Combine(destDirName, fileInfo.Name), true);
		}

		foreach (DirectoryInfo subdir in dir.GetDirectories())
		{
			CopyDirectory(subdir.FullName, Path.Combine(destDirName, subdir.Name));
		}
	}
}
