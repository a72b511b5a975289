namespace SynergyServerScripting
{
    /// <summary>
    /// Marks a workflow activity that Synergy offers in its workflow designer.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface ISynergyActivity
    {
    }
}
