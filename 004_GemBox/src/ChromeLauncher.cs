/*
 * Starts an external process with hidden window and redirected output and error streams, appending
 * each non-empty line to a builder and logging it as it arrives. StartProcess hands the process
 * and both builders to a ChromeProcess. LaunchAsync builds on StartProcess to run a process to
 * completion: it awaits exit under a cancellation token, then returns the exit code and captured
 * text as a TargetInfo. When asked to check the exit code, StartProcess fails at once if the
 * process has already exited, logging details first and choosing the exception type from the error
 * text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GemBox.Pdf.Html;

internal sealed class ChromeLauncher
{
	readonly Logger logger;

	public ChromeLauncher(Logger logger)
	{
		this.logger = logger;
	}

	public ChromeProcess StartProcess(string executablePath, string arguments, string processName, bool checkExitCode, IReadOnlyDictionary<string, string> environment)
	{
		this.logger.Log(StringTable.lt(-805875712) + processName);

		var startInfo = new ProcessStartInfo
		{
			FileName = executablePath,
			Arguments = arguments,
			UseShellExecute = false,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			CreateNoWindow = true
		};

		// Entries overwrite inherited variables of the same name; a null dictionary leaves the
		// inherited environment as is.
		if (environment != null)
			foreach (var kvp in environment)
				startInfo.Environment[kvp.Key] = kvp.Value;

		var process = Process.Start(startInfo);
		if (process == null)
			throw new ChromeRenderingException(StringTable.lt(-805875688) + processName + StringTable.lt(-805879277));

		var stderrBuilder = new StringBuilder();
		var stdoutBuilder = new StringBuilder();

		// These handlers run on pool threads; null or empty lines, including the null that marks
		// end of stream, are skipped.
		process.ErrorDataReceived += (_, args) =>
		{
			if (string.IsNullOrEmpty(args.Data))
				return;
			stderrBuilder.AppendLine(args.Data);
			this.logger.Log(StringTable.lt(-805875381) + processName + StringTable.lt(-805875477) + args.Data);
		};
		process.OutputDataReceived += (_, args) =>
		{
			if (string.IsNullOrEmpty(args.Data))
				return;
			stdoutBuilder.AppendLine(args.Data);
			this.logger.Log(StringTable.lt(-805875381) + processName + StringTable.lt(-805875461) + args.Data);
		};
		// Reading begins only after both handlers are attached, so no early line is missed.
		process.BeginErrorReadLine();
		process.BeginOutputReadLine();

		// This only catches a process that is already gone at this instant; a later exit is not
		// seen here.
		if (checkExitCode && process.HasExited)
		{
			this.logger.Log(StringTable.lt(-805875592) + processName + StringTable.lt(-805875633));
			this.LogProcessDetails(process, processName, stderrBuilder, stdoutBuilder);

			if (BrowserException.MessageContains(stderrBuilder.ToString()))
				throw new BrowserException(StringTable.lt(-805875592) + processName + StringTable.lt(-805867612));

			throw new ChromeRenderingException(StringTable.lt(-805875592) + processName + StringTable.lt(-805875633));
		}

		return new ChromeProcess(process, processName, stdoutBuilder, stderrBuilder, this.logger);
	}

	public async Task<TargetInfo> LaunchAsync(string executablePath, string arguments, string processName, CancellationToken cancellationToken, bool throwOnFailure, IReadOnlyDictionary<string, string> environment)
	{
		// Exit code checking is off here because the code is examined after the process finishes.
		var proc = this.StartProcess(executablePath, arguments, processName, false, environment);
		try
		{
			await WaitForExitAsync(proc.GetProcess(), cancellationToken);

			// After the async wait, this untimed wait lets the redirected stream handlers drain,
			// so the builders hold the full output before they are read.
			proc.GetProcess().WaitForExit();
			var exitCode = proc.GetProcess().ExitCode;
			var stdout = proc.GetStdout().ToString();
			var stderr = proc.GetStderr().ToString();

			// With throwOnFailure false a nonzero exit code is returned in the TargetInfo for the
			// caller to judge.
			if (throwOnFailure && exitCode != 0)
			{
				throw new ChromeRenderingException($"{StringTable.lt(-805875509)}{executablePath}{StringTable.lt(-805878004)}{arguments}{StringTable.lt(-805875673)}{exitCode}");
			}

			return new TargetInfo(exitCode, stdout, stderr);
		}
		finally
		{
			// Runs on success, failure and cancellation alike.
			proc.Dispose();
		}
	}

	/// <summary>
	/// Stops async reads so the builders stop growing, waits up to one second, then logs the exit
	/// code and any captured text; any error here is only logged, so the caller's own exception is
	/// the one thrown.
	/// </summary>
	void LogProcessDetails(Process process, string processName, StringBuilder stderrBuilder, StringBuilder stdoutBuilder)
	{
		try
		{
			try { process.CancelErrorRead(); } catch { }
			try { process.CancelOutputRead(); } catch { }
			try { process.WaitForExit(1000); } catch { }

			this.logger.Log($"{StringTable.lt(-805875381)}{processName}{StringTable.lt(-805867627)}{process.ExitCode}");

			if (stdoutBuilder.Length > 0)
			{
				this.logger.Log(StringTable.lt(-805867552) + processName + StringTable.lt(-805867532));
				this.logger.Log(stdoutBuilder.ToString());
			}
			if (stderrBuilder.Length > 0)
			{
				this.logger.Log(StringTable.lt(-805867552) + processName + StringTable.lt(-805867576));
				this.logger.Log(stderrBuilder.ToString());
			}
		}
		catch (Exception ex)
		{
			this.logger.Log($"{StringTable.lt(-805867732)}{ex}");
		}
	}

	/// <summary>
	/// The returned task completes when the Exited event fires, or is cancelled when the token is.
	/// </summary>
	static Task WaitForExitAsync(Process process, CancellationToken cancellationToken)
	{
		if (process.HasExited)
			return Task.CompletedTask;

		var completion = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
		try
		{
			// This may throw if the process has already exited; only that case is swallowed.
			process.EnableRaisingEvents = true;
		}
		catch (InvalidOperationException) when (process.HasExited)
		{
		}

		process.Exited += (_, __) => completion.TrySetResult(null);
		// Cancelling faults the awaited task, so LaunchAsync throws and its finally block disposes
		// the process.
		if (cancellationToken.CanBeCanceled)
			cancellationToken.Register(() => completion.TrySetCanceled(cancellationToken));

		// Covers an exit between the first check and attaching the Exited handler, which would
		// otherwise never complete the task.
		if (process.HasExited)
			completion.TrySetResult(null);

		if (!process.HasExited)
			return completion.Task;

		return Task.CompletedTask;
	}
}
