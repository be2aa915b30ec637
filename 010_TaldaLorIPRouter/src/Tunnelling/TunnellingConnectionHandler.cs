/*
 * Manages a fixed pool of tunnelling connections plus one separate device-configuration
 * connection, all created once in the constructor. A connect request takes a free entry, gives it
 * the lowest unused channel ID and chooses endpoints from the request's address information or
 * from the sender. Release and lookup by channel ID search the pool first and then the
 * device-configuration connection. Pool entries get individual addresses counted upward from the
 * router's own address, and these can be read or replaced as encoded byte ranges.
 */
using System.Collections.Generic;
using System.Linq;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using TaldaLor.IP.Interface.ProtocolData;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using TaldaLor.IP.Router.Connection;
using TaldaLor.IP.Router.Log;

namespace TaldaLor.IP.Router.Tunnelling
{
  internal class TunnellingConnectionHandler
  {
    #region Fields

    private static readonly LogManagerFactory log = LogManager.GetLogger<TunnellingConnectionHandler>();

    private TunnellingConnection deviceConfigurationConnection;
    /// <summary>
    /// Its size is fixed by the constructor; entries are reused through take and release, never
    /// added or removed.
    /// </summary>
    private List<TunnellingConnection> tunnellingConnections = new List<TunnellingConnection>();

    #endregion Fields

    #region Constructor

    internal TunnellingConnectionHandler(RouterIpConnection rmi)
    {
      // Each entry receives the next address not already held by the entries created before it, so
      // the pool starts with distinct addresses.
      for (byte i = 0; i < IPRouterConstants.MAX_NUMBER_OF_TUNNELLING_CHANNELS; i++)
      {
        var tunnellingConnection = new TunnellingConnection(CreateNewChannelPhysicalAddress(), rmi);
        tunnellingConnections.Add(tunnellingConnection);
      }

      // The device-configuration connection has no physical address and is kept outside the pool,
      // so the address and uniqueness checks skip it.
      deviceConfigurationConnection = new TunnellingConnection(null, rmi);
    }

    #endregion Constructor

    #region Methods Internal

    internal ConnectResponseStatus TakeConnection(bool emptyRequest, HostProtocolAddressInformation ho,
      HostProtocolAddressInformation hd, System.Net.IPEndPoint rmiEndPoint, out TunnellingConnection usedConnection)
    {
      // These checks only log; the endpoint decision is made below.
      if (ho.IPAddress.Equals(System.Net.IPAddress.Any) && hd.IPAddress.Equals(System.Net.IPAddress.Any))
        log.Warn(Localization.ip_sender_rmi_connect_endpoint, ho.IPAddress, ho.PortNumber, hd.IPAddress, hd.PortNumber);

      if (ho.PortNumber == 0 && hd.PortNumber != 0)
        log.Warn(Localization.ip_port_not_used, ho.IPAddress, ho.PortNumber, hd.IPAddress, hd.PortNumber);

      // If the control endpoint's address is Any or its port is 0, both endpoints fall back to the
      // sender's endpoint; the flag is passed on to the connection.
      var useSenderRmiEndpoint = ho.IPAddress.Equals(System.Net.IPAddress.Any) || ho.PortNumber == 0;

      var ownEndpoint = useSenderRmiEndpoint ? rmiEndPoint : IPRouterHelper.CreateEndPoint(ho);
      var connectionEndpoint = useSenderRmiEndpoint ? rmiEndPoint : IPRouterHelper.CreateEndPoint(hd);

      // An empty request asks for the single device-configuration connection; a second one is
      // refused while the first is in use.
      if (emptyRequest)
      {
        if (!deviceConfigurationConnection.IsUsed)
        {
          deviceConfigurationConnection.TakeConnection(GetCommunicationChannelID(), ownEndpoint, connectionEndpoint,
            useSenderRmiEndpoint);

          usedConnection = deviceConfigurationConnection;

          return ConnectResponseStatus.NoError;
        }

        log.Warn(Localization.DeviceManagementConnection_already_taken);
        usedConnection = null;
        return ConnectResponseStatus.NoMoreConnectionsError;
      }

      // A free entry qualifies only if its address is not the router's own and no active
      // connection already uses it.
      usedConnection = tunnellingConnections.FirstOrDefault(c =>
        !c.IsUsed && HasUniquePhysicalAddress(c));
      if (usedConnection == null)
      {
        // Separates the two failures: free entries exist but every one has a clashing address, or
        // no entry is free. usedConnection is null on both paths.
        if (tunnellingConnections.FirstOrDefault(c => !c.IsUsed) != null)
        {
          log.Warn(Localization.connect_no_free_address);
          return ConnectResponseStatus.NoMoreUniqueConnectionsError;
        }

        log.Warn(Localization.connect_no_available_connection);
        return ConnectResponseStatus.NoMoreConnectionsError;
      }

      // The ID is chosen before taking the entry, so the entry's own old ID does not block it.
      usedConnection.TakeConnection(GetCommunicationChannelID(), ownEndpoint, connectionEndpoint, useSenderRmiEndpoint);

      return ConnectResponseStatus.NoError;
    }

    internal ConnectionStateResponseStatus ReleaseConnection(byte communicationChannelID)
    {
      // SingleOrDefault throws if two active connections share an ID; GetCommunicationChannelID
      // keeps active IDs distinct.
      var connection =
        tunnellingConnections.SingleOrDefault(c =>
          c.IsUsed && c.CommunicationChannelID == communicationChannelID);
      if (connection != null)
      {
        connection.ReleaseConnection();
        return ConnectionStateResponseStatus.NoError;
      }

      if (deviceConfigurationConnection.IsUsed &&
          deviceConfigurationConnection.CommunicationChannelID == communicationChannelID)
      {
        deviceConfigurationConnection.ReleaseConnection();
        return ConnectionStateResponseStatus.NoError;
      }

      // An ID held by no active connection yields ConnectionIDError.
      log.Warn(Localization.connection_id_not_RMI, communicationChannelID);
      return ConnectionStateResponseStatus.ConnectionIDError;
    }

    internal TunnellingConnection GetConnection(byte communicationChannelID)
    {
      var connection =
        tunnellingConnections.SingleOrDefault(c =>
          c.IsUsed && c.CommunicationChannelID == communicationChannelID);
      if (connection != null)
        return connection;

      if (deviceConfigurationConnection.IsUsed &&
          deviceConfigurationConnection.CommunicationChannelID == communicationChannelID)
        return deviceConfigurationConnection;

      // Null when no active connection, in the pool or not, has this ID.
      return null;
    }

    internal List<TunnellingConnection> GetAllConnections(bool withDeviceManagementConnection)
    {
      var result = tunnellingConnections.Where(x => x.IsUsed).ToList();

      if (withDeviceManagementConnection && deviceConfigurationConnection.IsUsed)
        result.Add(deviceConfigurationConnection);

      return result;
    }

    internal int GetTunnellingConnectionsCount()
    {
      // Counts every pool entry, used or free, so this is the pool size.
      return tunnellingConnections.Count;
    }

    internal byte[] GetTunnellingConnectionsPhysicalAddresses(int countTunnellingConnections, int startIndex)
    {
      // Example: count 2 from index 3 on a pool of 4 gives 5 > 4, so an empty array is returned.
      if (startIndex + countTunnellingConnections > tunnellingConnections.Count)
      {
        log.Warn(Localization.ip_wrong_tunnelling_addresses_count);

        return new byte[0];
      }

      // Addresses are encoded one after another in pool order, each taking
      // IndividualAddress.Length bytes.
      var propertyValue = new byte[countTunnellingConnections * IndividualAddress.Length];
      int destinationIndex = 0;
      for (int i = startIndex; i < startIndex + countTunnellingConnections; i++)
      {
        byte[] currentPhysicalAddress = tunnellingConnections[i].PhysicalAddress.EncodeAddress();

        System.Array.Copy(currentPhysicalAddress, 0, propertyValue, destinationIndex, currentPhysicalAddress.Length);
        destinationIndex += currentPhysicalAddress.Length;
      }

      return propertyValue;
    }

    internal void SetTunnellingConnectionsPhysicalAddresses(int countTunnellingConnections, int startIndex,
      List<IndividualAddress> newTunnellingAddresses)
    {
      if (startIndex + countTunnellingConnections > tunnellingConnections.Count)
      {
        log.Warn(Localization.ip_wrong_tunnelling_addresses_count);

        return;
      }

      // If the list length differs from the count, nothing is changed. Uniqueness is not checked
      // here but when a connection is taken.
      if (countTunnellingConnections != newTunnellingAddresses.Count)
      {
        log.Warn(Localization.ip_tunnelling_count_not_equals_address_count);

        return;
      }

      var startPosition = 0;
      while (startPosition < countTunnellingConnections)
      {
        tunnellingConnections[startIndex + startPosition].PhysicalAddress = newTunnellingAddresses[startPosition];
        startPosition++;
      }
    }

    #endregion Methods Internal

    #region Methods Private

    private static void IncrementPhysicalAddress(IndividualAddress currentTunnellingAddress)
    {
      // Only DeviceAddress changes, and 255 wraps to 0.
      currentTunnellingAddress.DeviceAddress =
        currentTunnellingAddress.DeviceAddress == 255 ? 0 : currentTunnellingAddress.DeviceAddress + 1;
    }

    private IndividualAddress CreateNewChannelPhysicalAddress()
    {
      // The increments are applied to a clone, not to the settings object, and begin one above the
      // router's own address. For example, own device 254 gives 255, then 0.
      var currentTunnellingAddress = IPRouterHelper.IPRouterSettings.IndividualAddress.Clone();

      bool goOn;
      do
      {
        IncrementPhysicalAddress(currentTunnellingAddress);
        goOn = tunnellingConnections.Any(c => c.PhysicalAddress.Equals(currentTunnellingAddress));
      } while (goOn);

      return currentTunnellingAddress;
    }

    private byte GetCommunicationChannelID()
    {
      // Returns the lowest ID from 1 upward not held by any active connection, including the
      // device-configuration one. For example, with 1, 2 and 4 in use it returns 3.
      byte newID = 1;

      while (GetAllConnections(true).FirstOrDefault(c => c.CommunicationChannelID == newID) != null)
        newID++;

      return newID;
    }

    private bool HasUniquePhysicalAddress(TunnellingConnection checkEntry)
    {
      if (checkEntry.PhysicalAddress.Equals(IPRouterHelper.IPRouterSettings.IndividualAddress))
      {
        log.Warn(Localization.ip_physicalAddress_own_physical_address);
        return false;
      }

      // The candidate is free, so it cannot match itself; only active connections are compared.
      return tunnellingConnections.FirstOrDefault(
        c => c.IsUsed && c.PhysicalAddress.Equals(checkEntry.PhysicalAddress)) == null;
    }

    #endregion Methods Private
  }
}
