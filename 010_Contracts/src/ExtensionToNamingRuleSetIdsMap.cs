/*
 * Indexes naming rule set ids by file extension, so a caller can test whether any rule set could
 * apply to a given extension.
 */
using Contracts.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Contracts
{
    public class ExtensionToNamingRuleSetIdsMap
    {
        public ExtensionToNamingRuleSetIdsMap()
        {
            AnyExtension = new List<EntityID>();
            SpecificExtensions = new Dictionary<string, ICollection<EntityID>>(StringComparer.InvariantCultureIgnoreCase);
            RulesWithExclusions = new Dictionary<EntityID, HashSet<string>>();
        }

        public ICollection<EntityID> AnyExtension { get; set; }
        public Dictionary<string, ICollection<EntityID>> SpecificExtensions { get; set; }
        public Dictionary<EntityID, HashSet<string>> RulesWithExclusions { get; set; }

        public bool IsAnyRuleApplicable(string extension)
        {
            // A rule applies when some set covers every extension, a set names this one, or some
            // exclusion set does not exclude it. Keys are stored without leading dots, so pass
            // "pdf", not ".pdf".
            return AnyExtension.Any() || SpecificExtensions.ContainsKey(extension) || RulesWithExclusions.Values.Any(e => !e.Contains(extension));
        }
    }
}
