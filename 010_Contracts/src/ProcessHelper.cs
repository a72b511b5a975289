/*
 * Runs an external program with no shell and no window, waits for it to exit and returns its
 * captured output. The result is a response object, either an error response or one holding
 * stdout.
 */
using Contracts.Responses;
using System.Diagnostics;

namespace Contracts
{
    public static class ProcessHelper
    {
        public static TextOperationResponse Start(string exe, string args, string working_directory = null, bool strict = true)
        {
            Process p = new Process();
            p.StartInfo.FileName = exe;
            p.StartInfo.Arguments = args;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.CreateNoWindow = true;

            if (working_directory != null)
            {
                p.StartInfo.WorkingDirectory = working_directory;
            }
            p.Start();

            // Stderr is read in the background while stdout is read to the end. This stops either
            // pipe from filling up and blocking the child process while the other is being
            // drained.
            var stderr_task = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd();
            string stderr = stderr_task.Result;

            p.WaitForExit();
            // A non-zero exit code always fails. In strict mode, any stderr text also fails. The
            // message uses stderr unless it is blank, in which case it uses stdout.
            if (p.ExitCode != 0 || (strict && stderr.Length > 0))
            {
                string message = string.IsNullOrWhiteSpace(stderr) ? output : stderr;
                return new TextOperationResponse(OperationResponseLevel.Error, "Failed to run " + exe + " " + args + ". " + message, "8973AD77");                
            }
            return new TextOperationResponse(output);
        }
    }
}
