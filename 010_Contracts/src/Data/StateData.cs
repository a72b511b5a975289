/*
 * Pairs a service name with a Guid nonce and has a parameterless constructor.
 */
using System;

namespace Contracts.Data
{
    public class StateData
    {
        public String Service { get; set; }
        public Guid Nonce { get; set; }

        public StateData() { }
    }
}
