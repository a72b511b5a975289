/*
 * Describes a clash detection request and the two selections it compares, plus the selection set
 * and item types that hold them. Each side can be given as a comma-separated string or as a
 * ClashDetectionSelectionSet, and whichever non-null value arrives first fills in the other. Only
 * the set objects are data members; the strings and offsets are not serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

using Contracts.Shared;

namespace Contracts.Data.ClashDetection {

    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ClashDetectionRequestInfo {
        private string _selection1;
        private string _selection2;

        private ClashDetectionSelectionSet _set1;
        private ClashDetectionSelectionSet _set2;

        [DataMember]
        public EntityID Id { get; set; }

        [DataMember]
        public string CosmeticName { get; set; }
        [DataMember]
        public EntityID SourceID { get; set; }

        /// <summary>
        /// Each backing field is assigned before the null check. When the cross-assignment
        /// re-enters the Set1 setter, SelectionSet1 is then already non-null, so there is no
        /// recursion. Once Set1 exists, later string changes no longer re-parse it, so the two can
        /// differ.
        /// </summary>
        public string SelectionSet1 {
            get {
                return _selection1;
            }
            set {
                _selection1 = value;
                if(Set1 is null && _selection1 is not null) {
                    Set1 = new ClashDetectionSelectionSet(_selection1);
                }
            }
        }

        public string SelectionSet1Offsets { get; set; }

        [DataMember]
        public ClashDetectionSelectionSet Set1 {
            get {
                return _set1;
            }
            // Setting a set while the string is null writes the set's ToString back, for example
            // "a,b" or "ALL". The re-entered string setter sees Set1 already assigned and does not
            // re-parse.
            set {
                _set1 = value;
                if(SelectionSet1 is null && _set1 is not null) {
                    SelectionSet1 = _set1.ToString();
                }
            }
        }

        public string SelectionSet2 {
            get {
                return _selection2;
            }
            set {
                _selection2 = value;
                if(Set2 is null && _selection2 is not null) {
                    Set2 = new ClashDetectionSelectionSet(_selection2);
                }
            }
        }

        public string SelectionSet2Offsets { get; set; }
        [DataMember]
        public ClashDetectionSelectionSet Set2 {
            get {
                return _set2;
            }
            set {
                _set2 = value;
                if(SelectionSet2 is null && _set2 is not null) {
                    SelectionSet2 = _set2.ToString();
                }
            }
        }
        [DataMember]
        public double Tolerance { get; set; }
        [DataMember]
        public CollisionType CollisionType { get; set; }
        [DataMember]
        public DateTime? TimeStarted { get; set; }
        [DataMember]
        public EntityID CreatedByID { get; set; }
    }

    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ClashDetectionSelectionSet {
        /// <summary>
        /// A null selection leaves Items null and IncludeAll false.
        /// </summary>
        public ClashDetectionSelectionSet(string selection) {
            SetClashDetectionSelection(selection);
        }

        public ClashDetectionSelectionSet() { }

        [DataMember]
        public bool IncludeAll { get; set; }

        [DataMember]
        public List<ClashDetectionSelectionItem> Items { get; set; }

        /// <summary>
        /// IncludeAll wins over Items. Otherwise item names are joined with "," and nothing else,
        /// so null Items or an empty list gives "".
        /// </summary>
        public override string ToString() {
            if(IncludeAll) {
                return "ALL";
            }
            var res = string.Empty;
            var split_items = Items?.Select(x => x.Name);
            if(split_items is not null) {
                res = string.Join(",", split_items);
            }
            return res;
        }

        private void SetClashDetectionSelection(string selection) {
            if(selection is null) {
                return;
            }

            Items = new List<ClashDetectionSelectionItem>();

            // Matching is case-insensitive. The split below still runs, so "all" also becomes an
            // item, which ToString never reads because IncludeAll returns first.
            if(selection.Equals("ALL", StringComparison.OrdinalIgnoreCase)) {
                IncludeAll = true;
            }

            // Parts are not trimmed, and only blank parts are dropped. For example "a, ,b" gives
            // the items "a" and "b", while "a, b" keeps " b" with its leading space.
            var split_selections = selection.Split(',');
            foreach(var s in split_selections) {
                if(!string.IsNullOrWhiteSpace(s)) {
                    Items.Add(new ClashDetectionSelectionItem() { Name = s });
                }
            }

        }
    }
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ClashDetectionSelectionItem {
        [DataMember]
        public EntityID ID { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
