/*
 * Immutable record of a locality name with its state, state abbreviation and country, which
 * AddressParser matches against address components.
 */
using System;

namespace SynergyServerScripting.Connectors
{
    public class Locality
    {
        public string LocalityName { get; }
        public string StateName { get; }
        public string StateNameAbbr { get; }
        public string Country { get; }

        public Locality(string name, string state_name, string state_name_abbr, string country)
        {
            LocalityName = name;
            StateName = state_name;
            StateNameAbbr = state_name_abbr;
            Country = country;
        }

        /// <summary>
        /// Case-insensitive ordinal match against either form of the state. A null property never
        /// matches, and a null input throws.
        /// </summary>
        public bool IsStateMatched(string input)
        {
            return input.Equals(StateNameAbbr, StringComparison.OrdinalIgnoreCase)
                        || input.Equals(StateName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
