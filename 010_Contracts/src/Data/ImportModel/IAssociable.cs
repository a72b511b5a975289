/*
 * Contract for import objects that expose a settable list of Association entries.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Contracts.Data.ImportModel {
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IAssociable {
        List<Association> Associations { get; set; }
    }
}
