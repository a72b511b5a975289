/*
 * Resolves DNS names by sending its own UDP queries to the machine's IPv4 DNS servers. When a
 * response holds no answers, ResolveRecords follows the name servers in its authority section,
 * using their A records from the additional section or resolving them recursively, until some
 * response answers. ResolveHost collects A and AAAA addresses from an ANY query and follows CNAME
 * and PTR targets; ResolveMailExchangers returns each MX record's exchange host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

internal sealed class DnsResolver
{
  public static System.Collections.Generic.IList<IPAddress> GetSystemDnsServers(AddressFamily family)
  {
    var servers = new List<IPAddress>();

    foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
      foreach (var address in networkInterface.GetIPProperties().DnsAddresses)
        if (address.AddressFamily == family && !servers.Contains(address))
          servers.Add(address);

    return servers.AsReadOnly();
  }

  private static DnsMessage SendQuery(DnsMessage query, IList<IPAddress> servers)
  {
    // One IPv4 UDP socket serves every server in turn; 512 bytes is the usual size limit of a DNS
    // message over UDP.
    var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
    var buffer = new byte[512];

    try
    {
      // A receive that waits longer than five seconds throws, and the inner catch moves on to the
      // next server.
      socket.ReceiveTimeout = 5000;
      socket.Bind(new IPEndPoint(IPAddress.Any, 0));

      foreach (var server in servers)
      {
        EndPoint serverEndPoint = new IPEndPoint(server, 53);

        socket.SendTo(query.ToBytes(), serverEndPoint);

        var anyEndPoint = new IPEndPoint(IPAddress.Any, 0);
        EndPoint remoteEndPoint = anyEndPoint;

        try
        {
          // Datagrams from any other endpoint are discarded until the queried server replies.
          do
          {
            socket.ReceiveFrom(buffer, ref remoteEndPoint);
          }
          while (!serverEndPoint.Equals(remoteEndPoint));

          var response = new DnsMessage(buffer);

          // A reply that is not a response, or that carries another transaction id, is dropped and
          // the next server is tried.
          if (response.GetMessageDirection() == DnsMessageType.Response && query.GetTransactionId() == response.GetTransactionId())
            return response;
        }
        catch
        {
        }
      }

      throw new InvalidOperationException("DNS lookup failed.");
    }
    finally
    {
      socket.Dispose();
    }
  }

  public static System.Collections.Generic.IList<ResourceRecord> ResolveRecords(string name, DnsRecordType type)
  {
    var servers = new List<IPAddress>(GetSystemDnsServers(AddressFamily.InterNetwork));
    var query = new DnsMessage(DnsOpCodes.StandardQuery);
    query.GetQuestions().Add(new ResourceRecord(name, type));

    // Each round replaces the server list with referral servers; the loop ends when a response has
    // answers or when no referral address is found.
    while (servers.Count != 0)
    {
      var response = SendQuery(query, servers);

      if (response.GetAnswers().Count > 0)
        return response.GetAnswers();

      servers.Clear();

      foreach (var authority in response.GetAuthorities())
      {
        ResourceRecord? address = null;

        if (authority.Type() == DnsRecordType.NS && response.GetAdditionals().TryFind(authority.Name(), DnsRecordType.A, out address))
          servers.Add((IPAddress)address.Data());
      }

      // Without glue records, each NS name is resolved recursively; a failure for one name server
      // is ignored so the others can still be tried.
      if (servers.Count == 0)
        foreach (var authority in response.GetAuthorities())
        {
          if (authority.Type() == DnsRecordType.NS)
            try
            {
              foreach (var record in ResolveRecords(authority.Name(), DnsRecordType.A))
                servers.Add((IPAddress)record.Data());
            }
            catch { }
        }
    }

    throw new InvalidOperationException("DNS lookup failed for '" + name + "'.");
  }

  public static IPHostEntry ResolveHost(string host)
  {
    return ResolveHost(host, new HashSet<string>(StringComparer.OrdinalIgnoreCase) { host });
  }

  private static IPHostEntry ResolveHost(string host, HashSet<string> visited)
  {
    var addresses = new List<IPAddress>();

    // Aliases are followed recursively; a name already visited is not followed again.
    foreach (var record in ResolveRecords(host, DnsRecordType.ANY))
      switch (record.Type())
      {
        case DnsRecordType.A:
        case DnsRecordType.AAAA:
          addresses.Add((IPAddress)record.Data());
          break;

        case DnsRecordType.CNAME:
        case DnsRecordType.PTR:
          // Example: if a aliases b and b aliases a, a is already in the set, so b's alias is not
          // followed; b then has no addresses and its lookup throws.
          if (visited.Add((string)record.Data()))
            addresses.AddRange(ResolveHost((string)record.Data(), visited).AddressList);
          break;
      }

    if (addresses.Count == 0)
      throw new InvalidOperationException("DNS lookup failed for '" + host + "'.");

    return new IPHostEntry{ HostName = host, AddressList = addresses.ToArray() };
  }

  public static System.Collections.Generic.IList<string> ResolveMailExchangers(string domain)
  {
    var exchangers = new List<string>();

    foreach (var record in ResolveRecords(domain, DnsRecordType.MX))
      exchangers.Add((string)((object[])record.Data())[1]);

    if (exchangers.Count == 0)
      throw new InvalidOperationException("DNS lookup failed for '" + domain + "'.");

    return exchangers;
  }
}
