/*
 * Kinds of entity a note can target, with File as value 0.
 */
using System.Reflection;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true, ApplyToMembers=true)]
    public enum NoteTarget
    {
        File,
        Project,
        TDProject,
        Folder,
        Task,
        Company,
        Contact
    }
}
