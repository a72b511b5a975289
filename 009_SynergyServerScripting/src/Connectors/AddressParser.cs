/*
 * Builds Address objects either by copying fixed keys from a dictionary or by parsing free text
 * against a list of known localities. The text path splits the address into components, runs one
 * GetLocality scan per component, and lets the leftmost matching component set suburb, state and
 * country. Text before the locality becomes the street lines, and the first digits after the state
 * become the postcode. The locality list is read once from a CSV file into a shared static cache,
 * unless the caller passes its own list. Server default settings then fill a blank suburb, state
 * or country.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using Contracts;
using Contracts.Data;
using System.Threading.Tasks;
using System.Threading;

namespace SynergyServerScripting.Connectors
{
    public static class AddressParser
    {
        private readonly static object _lock = new object();
        private const string ADDRESS_1 = "address1";
        private const string ADDRESS_2 = "address2";
        private const string SUBURB = "suburb";
        private const string STATE = "state";
        private const string COUNTRY = "country";
        private const string POSTCODE = "postcode";
        /// <summary>
        /// Shared cache, filled by the first text parse that is given no list. Once set, even to an
        /// empty list when the CSV is missing, it is not reloaded.
        /// </summary>
        private static List<Locality> _known_localities;

        /// <summary>
        /// Each key that is present has its value stored as its ToString text. Missing keys leave
        /// nulls, and no default settings are applied here.
        /// </summary>
        public static Address ParseAddress(Dictionary<string, object> address_dict)
        {
            return new Address
            {
                address1 = address_dict.ContainsKey(ADDRESS_1) ? address_dict[ADDRESS_1].ToString() : null,
                address2 = address_dict.ContainsKey(ADDRESS_2) ? address_dict[ADDRESS_2].ToString() : null,
                suburb = address_dict.ContainsKey(SUBURB) ? address_dict[SUBURB].ToString() : null,
                state = address_dict.ContainsKey(STATE) ? address_dict[STATE].ToString() : null,
                country = address_dict.ContainsKey(COUNTRY) ? address_dict[COUNTRY].ToString() : null,
                postcode = address_dict.ContainsKey(POSTCODE) ? address_dict[POSTCODE].ToString() : null
            };
        }

        /// <summary>
        /// original_address must be non-null. Example: "12 Main St, Springfield, QLD, 4000" with
        /// the CSV row Springfield,Queensland,QLD gives address1 "12 Main St", suburb
        /// "Springfield", state "QLD" as written, and postcode "4000".
        /// </summary>
        public static Address ParseAddress(string original_address, List<Locality> known_localities = null)
        {
            // A list passed by the caller skips the cache. Checking the cache inside _lock means
            // concurrent first calls load the CSV only once.
            if (known_localities == null)
            {
                lock (_lock)
                {
                    if (_known_localities == null)
                    {
                        _known_localities = LoadLocality();
                    }
                }
                known_localities = _known_localities;
            }
            var result = new Address();

            // A linked list lets each scan follow Next from its own node, to check the state and
            // country that come after a locality.
            var current_address_components = new LinkedList<string>(BreakDownAddress(original_address));
            // Input made only of commas, line breaks or spaces yields no components, so the
            // trimmed whole string becomes the single component.
            if (current_address_components.Count < 1)
            {
                current_address_components.AddLast(original_address.Trim());
            }
            // Only the continuations run on this scheduler, which is sized to the component count.
            // GetLocality itself runs through Task.Run on the default scheduler.
            var parallisim = new LimitedConcurrencyLevelTaskScheduler(current_address_components.Count);
            using (var cts = new CancellationTokenSource())
            {
                var current_task = current_address_components.Count;
                var found_locality_tasks = new Task<Locality>[current_task];
                var start_node = current_address_components.First;
                lock (parallisim)
                {
                    for (int i = 0; i < current_task; i++)
                    {
                        // A loop-local copy gives each lambda its own node. Capturing start_node
                        // instead would let later iterations move it before the task reads it.
                        var local_current_node = start_node;
                        found_locality_tasks[i] = System.Threading.Tasks.Task.Run(() => GetLocality(local_current_node, known_localities, cts.Token))
                                                    .ContinueWith(l =>
                                                    {
                                                        // A match signals the shared token so the other
                                                        // scans stop. A scan that sees the signal returns
                                                        // null; it checks once per known locality.
                                                        if (l.Result != null)
                                                            cts.Cancel();
                                                        return l.Result;
                                                    },
                                                    parallisim);
                        start_node = start_node.Next;
                    }
                }
                System.Threading.Tasks.Task.WaitAll(found_locality_tasks);
                // All tasks have finished by now, and the lowest-index non-null result wins, so
                // component order, not finishing order, picks the locality.
                var index = Array.FindIndex(found_locality_tasks, t => t.Result != null);
                if (index >= 0)
                {
                    var loc = found_locality_tasks[index].Result;
                    var address = original_address;
                    // When the state text contains the locality name, the last case-sensitive
                    // occurrence of the state is removed first, so the locality search below does
                    // not land inside it. For example, "1 Main St, York, New York" becomes "1 Main
                    // St, York, ", and the cut then leaves "1 Main St".
                    if (!string.IsNullOrWhiteSpace(loc.StateName)
                        && loc.StateName.IndexOf(loc.LocalityName, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        var state_index = original_address.LastIndexOf(loc.StateName);
                        if (state_index >= 0)
                            address = original_address.Remove(state_index, loc.StateName.Length);
                    }
                    else if (!string.IsNullOrWhiteSpace(loc.StateNameAbbr)
                        && loc.StateNameAbbr.IndexOf(loc.LocalityName, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        var state_abb_index = original_address.LastIndexOf(loc.StateNameAbbr);
                        if (state_abb_index >= 0)
                            address = original_address.Remove(state_abb_index, loc.StateNameAbbr.Length);
                    }
                    // Everything before the last occurrence of the locality name is taken as street text.
                    address = address.Substring(0, address.LastIndexOf(loc.LocalityName)).TrimEnd(' ', ',');
                    if (!string.IsNullOrWhiteSpace(address))
                    {
                        // The first piece becomes address1 untrimmed. Later pieces are trimmed and
                        // joined into address2 with ", ", so "Unit 3, 12 Main St" gives "Unit 3"
                        // and "12 Main St".
                        var address_components = address.Split(new[] { "\r\n", "\r", "\n", "," }, StringSplitOptions.RemoveEmptyEntries);
                        result.address1 = address_components[0];
                        for (int i = 1; i < address_components.Length; i++)
                        {
                            if (string.IsNullOrWhiteSpace(result.address2))
                                result.address2 = address_components[i].Trim(' ');
                            else
                                result.address2 += ", " + address_components[i].Trim(' ');
                        }
                    }
                    result.suburb = loc.LocalityName;
                    result.state = loc.StateName;
                    result.country = loc.Country;
                    // The postcode is the first run of digits after the first case-sensitive
                    // occurrence of the state text. If no digits follow, postcode stays null.
                    if (!string.IsNullOrWhiteSpace(loc.StateName))
                    {
                        var poscode = Regex.Match(original_address.Substring(original_address.IndexOf(loc.StateName) + loc.StateName.Length), @"\d+").Value;
                        if (!string.IsNullOrWhiteSpace(poscode))
                            result.postcode = poscode;
                    }
                }
                else
                    result.address1 = original_address;
            }
            // Defaults apply whether or not a locality matched. A blank setting leaves the field
            // as parsed.
            var default_suburb = Entities.Server.GetSetting("DefaulTSuburb");
            var default_state = Entities.Server.GetSetting("DefaultStateOrRegion");
            var default_country = Entities.Server.GetSetting("DefaultCountry");
            if (string.IsNullOrWhiteSpace(result.suburb) && !string.IsNullOrWhiteSpace(default_suburb))
                result.suburb = default_suburb;
            if (string.IsNullOrWhiteSpace(result.state) && !string.IsNullOrWhiteSpace(default_state))
                result.state = default_state;
            if (string.IsNullOrWhiteSpace(result.country) && !string.IsNullOrWhiteSpace(default_country))
                result.country = default_country;
            return result;
        }

        /// <summary>
        /// Returns a new Locality that holds the address text as written, with the abbreviation
        /// empty or null. Returns null when no known locality matches at this node or when the
        /// token is signalled.
        /// </summary>
        private static Locality GetLocality(LinkedListNode<string> current_address_components, List<Locality> known_localities, CancellationToken token = new CancellationToken())
        {
            var ad = current_address_components.Value.Trim(' ');
            foreach (var item in known_localities)
            {
                if (token.IsCancellationRequested)
                    return null;
                // Exact name match: at the last component the name alone is enough. Otherwise the
                // next component must match the state, or the country for localities with no
                // state, and a failed look-ahead moves on to the next known locality.
                if (ad.Equals(item.LocalityName, StringComparison.OrdinalIgnoreCase))
                {
                    if (current_address_components.Next != null)
                    {
                        if (!string.IsNullOrEmpty(item.StateName) || !string.IsNullOrEmpty(item.StateNameAbbr))
                        {
                            if (item.IsStateMatched(current_address_components.Next.Value))
                            {
                                // With nothing after the state, or no country on record, the state
                                // match is enough. CSV-loaded localities carry an empty country,
                                // so for them only the state is checked.
                                if (current_address_components.Next.Next != null && !string.IsNullOrEmpty(item.Country))
                                {
                                    if (item.Country.Equals(current_address_components.Next.Next.Value, StringComparison.OrdinalIgnoreCase))
                                        return new Locality(
                                            current_address_components.Value,
                                            current_address_components.Next.Value,
                                            "",
                                            current_address_components.Next.Next.Value);
                                }
                                else
                                    return new Locality(
                                        current_address_components.Value,
                                        current_address_components.Next.Value,
                                        "",
                                        null);
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(item.Country) && item.Country.Equals(current_address_components.Next.Value, StringComparison.OrdinalIgnoreCase))
                                return new Locality(
                                    current_address_components.Value,
                                    null,
                                    null,
                                    current_address_components.Next.Value);
                        }
                    }
                    else
                        return new Locality(current_address_components.Value, null, null, null);
                }
                else if (ad.Equals(item.LocalityName + " " + item.StateNameAbbr, StringComparison.OrdinalIgnoreCase)
                        || ad.Equals(item.LocalityName + " " + item.StateName, StringComparison.OrdinalIgnoreCase))
                {
                    // Name and state in one component, joined by one space, e.g. "Springfield
                    // QLD". The first LocalityName.Length characters are the name and the rest
                    // after the space is the state. A following component must equal the country
                    // only when the locality has one on record.
                    var loadlityname = current_address_components.Value.Substring(0, item.LocalityName.Length);
                    var state_name = current_address_components.Value.Substring(item.LocalityName.Length + 1);
                    if (current_address_components.Next != null && !string.IsNullOrEmpty(item.Country))
                    {
                        if (item.Country.Equals(current_address_components.Next.Value, StringComparison.OrdinalIgnoreCase))
                            return new Locality(
                                loadlityname,
                                state_name,
                                null,
                                current_address_components.Next.Value);
                    }
                    else
                        return new Locality(
                                loadlityname,
                                state_name,
                                null,
                                null);
                }
                else if (ad.Equals(item.LocalityName + " " + item.Country, StringComparison.OrdinalIgnoreCase))
                {
                    // Name and country in one component, split the same way. Components that
                    // follow are not checked.
                    var loadlityname = current_address_components.Value.Substring(0, item.LocalityName.Length);
                    var country_name = current_address_components.Value.Substring(item.LocalityName.Length + 1);
                    return new Locality(
                                loadlityname,
                                null,
                                null,
                                country_name);
                }
            }
            return null;
        }

        /// <summary>
        /// A missing file gives an empty list, which ParseAddress then caches.
        /// </summary>
        public static List<Locality> LoadLocality()
        {
            var source_dir = Entities.Server.GetSetting("GeneralStorage");
            var path = Contracts.IO.Path.Combine(source_dir, "Localities", "localities.csv");
            if (System.IO.File.Exists(path))
                return LoadLocality(Contracts.IO.File.Open(path, FileMode.Open));
            return new List<Locality>();
        }

        /// <summary>
        /// Each line is read as name, state and abbreviation. Extra fields are ignored and lines
        /// with fewer than three fields are skipped. Commas are not quote-aware, country is set to
        /// an empty string, and the reader disposes the stream.
        /// </summary>
        public static List<Locality> LoadLocality(Stream file_stream)
        {
            var result = new List<Locality>();
            using (StreamReader localities_file = new StreamReader(file_stream))
            {
                while (!localities_file.EndOfStream)
                {
                    var comaseparated = localities_file.ReadLine().Split(',');
                    if (comaseparated.Length >= 3)
                        result.Add(new Locality(comaseparated[0], comaseparated[1], comaseparated[2], ""));
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike the parameterless overload, a missing file here throws instead of giving an empty
        /// list.
        /// </summary>
        public static List<Locality> LoadLocality(string csv_path)
        {
            using (var localities_file_stream = new FileStream(csv_path, FileMode.Open))
            {
                return LoadLocality(localities_file_stream);
            }
        }

        /// <summary>
        /// Splits on commas and line breaks, then splits any piece that contains a space around
        /// digit runs next to a space. So "12 Main St, Springfield, QLD 4000" gives "12", "Main
        /// St", "Springfield", "QLD" and "4000".
        /// </summary>
        private static List<string> BreakDownAddress(string address)
        {
            var result = new List<string>();
            var splits = address.Split(new[] { ",", "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .ToList();
            foreach (var item in splits)
            {
                if (item.Contains(" "))
                {
                    // The capture groups make Regex.Split keep the digits in its output. The trim
                    // and blank filter remove spaces and empty pieces, while pieces with no space
                    // are kept untrimmed.
                    var sp = Regex.Split(item, @"( \d+)|(\d+ )");
                    result.AddRange(sp.Select(x => x.Trim(' ')).Where(x => !string.IsNullOrWhiteSpace(x)));
                }
                else
                    result.Add(item);
            }
            return result;
        }
    }
}
