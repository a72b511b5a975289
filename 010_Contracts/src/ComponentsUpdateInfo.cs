/*
 * Holds the state shared across one pass over naming components: an id counter, a random id for
 * generated attributes, a first-free-text flag, and the original name.
 */
using System;

namespace Contracts
{
    public class ComponentsUpdateInfo
    {
        public ComponentsUpdateInfo(string original_name)
        {
            ID = 0;
            FakeServerID = Guid.NewGuid();
            FoundFree = false;
            // Null becomes empty, so later checks can compare OriginalName against string.Empty
            // without a null test.
            OriginalName = original_name ?? string.Empty;
        }

        public int ID
        {
            get;
            set;
        }

        public Guid FakeServerID
        {
            get;
            private set;
        }

        public bool FoundFree
        {
            get;
            set;
        }

        public string OriginalName
        {
            get;
            private set;
        }
    }
}
