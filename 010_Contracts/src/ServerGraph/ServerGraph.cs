/*
 * Keeps a directed graph of servers keyed by Guid and saves or loads it with
 * DataContractSerializer. Each ServerNode owns its outgoing links as a map from target id to an
 * integer metric. ServerGraphData routes Link and HasLink through the source node, so a node must
 * be registered before links from it can be added. Target ids are never checked against the
 * registered nodes. ServerNode takes a lock on its link map for each read or write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Contracts.ServerGraph
{
    /// <summary>
    /// The private node map is marked DataMember, so serialization writes and reads the dictionary
    /// itself rather than the Nodes property.
    /// </summary>
    [DataContract]
    public class ServerGraphData
    {
        [DataMember]
        private Dictionary<Guid, ServerNode> _nodes = new Dictionary<Guid, ServerNode>();

        /// <summary>
        /// The first node registered under an ID wins; registering a node with the same ID again is
        /// ignored and does not replace it.
        /// </summary>
        public void RegisterNode(ServerNode node)
        {
            if (_nodes.ContainsKey(node.ID))
                return;

            _nodes[node.ID] = node;
        }

        /// <summary>
        /// Throws when the source is not registered. Linking the same pair again overwrites the
        /// metric, for example from 5 to 3.
        /// </summary>
        public void Link(Guid from, int metric, Guid to)
        {
            if (_nodes.ContainsKey(from) == false)
                throw new Exception("No such 'from' node exists!");

            _nodes[from].Link(to, metric);
        }

        /// <summary>
        /// Returns the dictionary's live value collection, not a copy.
        /// </summary>
        public IEnumerable<ServerNode> Nodes
        {
            get
            {
                return _nodes.Values;
            }
        }

        public static ServerGraphData Deserialize(Stream stream)
        {
            var serialiser = new DataContractSerializer(typeof(ServerGraphData));
            return (ServerGraphData)serialiser.ReadObject(stream);
        }

        public void Serialize(Stream stream)
        {
            var serialiser = new DataContractSerializer(typeof(ServerGraphData));
            serialiser.WriteObject(stream, this);
        }

        /// <summary>
        /// Unlike Link, an unknown source gives false instead of an exception.
        /// </summary>
        public bool HasLink(Guid from_server, Guid to_server)
        {
            if (_nodes.ContainsKey(from_server) == false)
                return false;

            return _nodes[from_server].HasLink(to_server);
        }
    }

    /// <summary>
    /// Stores the id, the name, the public key bytes and the outgoing link metrics.
    /// </summary>
    [DataContract]
    public class ServerNode
    {
        [DataMember]
        private Guid _guid;

        [DataMember]
        private string _name;

        [DataMember]
        public byte[] public_key;

        [DataMember]
        private Dictionary<Guid, int> _links = new Dictionary<Guid, int>();

        /// <summary>
        /// A parameterless constructor for callers that need one; it leaves the id empty and the
        /// name null.
        /// </summary>
        public ServerNode()
        {
        }

        public ServerNode(Guid guid, string name, byte[] public_key)
        {
            _guid = guid;
            _name = name;
            this.public_key = public_key;
        }

        public Guid ID
        {
            get
            {
                return _guid;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public bool HasLink(Guid link)
        {
            lock (_links)
            {
                return _links.ContainsKey(link);
            }
        }

        public void Link(Guid link, int metric)
        {
            lock (_links)
            {
                _links[link] = metric;
            }
        }

        /// <summary>
        /// Returns the dictionary's own key collection, so later Link calls show up in it.
        /// </summary>
        public IEnumerable<Guid> GetLinks()
        {
            lock (_links)
            {
                return _links.Keys;
            }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a target with no link, so check
        /// HasLink first.
        /// </summary>
        public int GetLinkCost(Guid link)
        {
            lock (_links)
            {
                return _links[link];
            }
        }
    }

    /// <summary>
    /// Pairs a target node id with a link metric, the same data ServerNode keeps in its link map.
    /// </summary>
    public class ServerLink
    {
        [DataMember]
        public int metric;

        [DataMember]
        public Guid to;
    }
}
