/*
 * Lists the three Chrome sandbox settings: default, setuid, or none.
 */
#nullable disable annotations

internal enum ChromeSandboxMode
{
    Default,
    Setuid,
    NoSandbox
}
