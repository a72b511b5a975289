/// <summary>
/// Immutable holder for one finished process run: its exit code and captured output; the output strings
/// may be null and are returned as given.
/// </summary>
internal sealed class TargetInfo
{
    private readonly int exitCode;

    private readonly string? stdout;

    private readonly string? stderr;

    public TargetInfo(int exitCode, string? stdout, string? stderr)
    {
        this.exitCode = exitCode;
        this.stdout = stdout;
        this.stderr = stderr;
    }

    public int GetExitCode()
    {
        return this.exitCode;
    }

    public string? GetStdout()
    {
        return this.stdout;
    }

    public string? GetStderr()
    {
        return this.stderr;
    }
}
