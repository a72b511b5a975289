/*
 * Server control commands: restart, auto-tune or stop, with Restart as 0.
 */
using System.Reflection;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true)]
    public enum ServerControlAction
    {
        Restart,
        AutoTune,
        Stop
    }
}
