using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using System.Runtime.InteropServices;

namespace TaldaLor.IP.Interface.Connection
{
	public partial class IPConnection : IIPConnection
	{
		#region Fields

		/// <summary>
		/// The Common Logger Reference
		/// </summary>
		static readonly LogManagerFactory _logger = LogManager.GetLogger<IPConnection>();

		/// <summary>
		/// disposed?
		/// </summary>
		bool _disposed;

		/// <summary>
		/// disposing?
		/// </summary>
		bool _disposing;

		Socket _socket;
		readonly byte[] _receiveBuffer;
		EndPoint _endPoint;
		readonly object _sendLock;
		readonly Dictionary<IPAddress, byte[]> _physicalAddressDictionary;

		#endregion

		#region events

		/// <summary>
		/// The Event that is fired if an Messag is Received
		/// </summary>
		public event EventHandler<IPMessageReceivedEventArgs> DataReceived;

		/// <summary>
		/// The Event that is Fired if the Connection is Changed (Cable or Connection State)
		/// </summary>
		public event EventHandler<BaseMessage> ConnectionStateChanged;
		#endregion

		#region Property

		/// <summary>
		/// Returns the Endpoint the IPConnection is connected to
		/// </summary>
		public System.Net.IPEndPoint LocalEndPoint => _socket?.LocalEndPoint is System.Net.IPEndPoint localEndpoint ? localEndpoint : null;

		public uint NumberOfMessagesSent
        {
			get; private set;
        }
		/// <summary>
		/// Gets the state of the Connection to the KNX
		/// </summary>
		public ConnectionState State
		{
			get; private set;
		}

		/// <summary>
		/// Gets the state of the KNX Bus Cable
		/// </summary>
		public KNXCableState KNXCableState
        {
			get; set;
        }
		#endregion

		#region ctor
		public IPConnection()
		{
			_disposed = false;
			_disposing = false;

			// Receive buffer holds at most 1024 bytes per datagram.
			_receiveBuffer = new byte[1024];
			_sendLock = new object();

			_physicalAddressDictionary = new Dictionary<IPAddress, byte[]>();
		}
		#endregion

		#region IConnection

		/// <summary>
		/// Connects to the KNX BUS
		/// </summary>
		public DriverResult Connect()
		{
			var result = new DriverResult();
			// The state is set before the event is raised so listeners see Connecting together
			// with an Unknown cable state.
			State = ConnectionState.Connecting;

			KNXCableState = KNXCableState.Unknown;
			OnConnectionStateChanged(ConnectionStateChangedReason.Connecting);

			return result;
		}

		/// <summary>
		/// Disconnects from the KNX BUS
		/// </summary>
		public DriverResult Disconnect(ConnectionStateChangedReason reason)
		{
			var result = new DriverResult();
			State = ConnectionState.Disconnecting;
			OnConnectionStateChanged(reason);

			return result;
		}
		#endregion

		#region IIPConnection
		/// <summary>
		/// Initializes the IPConnection with the provided Endpoint and Multicast Connection Parameters
		/// </summary>
		/// <param name="endPoint">The local endpoint on the OS that is used to talk to the KNX BUS - Multicast based connections this is typically the host ip address and typically on port 0</param>
		/// <param name="multicastAddresses">The list of Multicast addresses to use to connect to the KNX BUS. If empty use the standard KNX Multicast Address (see static IPInterfaceDescription class)</param>
		public bool Initialize(IPEndPoint endPoint, List<IPAddress> multicastAddresses)
		{
			return InitializeMultiCastBased(endPoint, multicastAddresses);
		}

		/// <summary>
		/// Initializes the IPConnection with the given EndPoint and with default Parameter for use with unicast based connections (directly the device e.g. STORY) or tunneling  
		/// </summary>
		public bool Initialize(IPEndPoint endPoint)
		{
			return Initialize(endPoint, new List<IPAddress> { });
		}

		#endregion

		/// <summary>
		/// Send data 
		/// </summary>
		/// <param name="destination"></param>
		/// <param name="sendBuffer"></param>
		public DriverResult SendData(IPEndPoint destination, byte[] sendBuffer)
		{
			_logger.Debug("Sending Data to {0} Data {1}", destination, BitConverter.ToString(sendBuffer));
			try
			{
				lock (_sendLock)
				{
					// SendTo throws if Initialize never succeeded or the connection was disposed,
					// because _socket is then null. The catch below turns this into a failed
					// DriverResult.
					_socket.SendTo(sendBuffer, destination);
					// we lock on send because send isn't thread safe for counting 
					NumberOfMessagesSent = NumberOfMessagesSent + 1;
					// Runs under the same lock as the counter so that send, count and stored
					// buffer stay consistent across threads.
					StoreProvidedHardwareAddressForDestination(destination, sendBuffer);
				}
				return new DriverResult();
			}
			catch (Exception ex)
			{
				var message = string.Format("SendData failed with Exception {0}.", ex.ToString());
				_logger.Warn(message);

				return new DriverResult(ex, "SendData failed on Send");
			}
		}

		#region Private Methods 
		/// <summary>
		/// InitializeMethodBased
		/// </summary>
		bool InitializeMultiCastBased(IPEndPoint endPoint, List<IPAddress> multicastAddresses)
		{
			int port = 0;
			int retryCounter = 0;
			bool initialized = false;
			// Retries until the socket is bound, at most Constants.ProtocolRevision attempts. A
			// limit of zero or less means no attempt is made and false is returned.
			while (!initialized && retryCounter < Constants.ProtocolRevision)
			{
				try
				{
					_logger.Info("Initialize MultiCast Based based on {0} and MultiCast Addreses {1}.", endPoint, string.Join(", ", multicastAddresses));

					_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)
					{
						ExclusiveAddressUse = false,
						MulticastLoopback = true
					};

					// Address reuse together with ExclusiveAddressUse = false lets other sockets
					// on this host bind the same port, as several multicast listeners may need to.
					_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);

					foreach (var multicastAddress in multicastAddresses)
					{
						// Joins each group on the interface given by endPoint.Address. With an
						// empty list no group is joined and the socket only receives unicast
						// traffic.
						_socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(multicastAddress, endPoint.Address));
					}

					// On Linux the socket binds to the wildcard address on the requested port
					// instead of the given host address; elsewhere the given endpoint is bound
					// unchanged. Group membership above still uses the host address as the
					// interface.
					_endPoint = RuntimeInformation.IsOSPlatform(OSPlatform.Linux)
						? new IPEndPoint(IPAddress.Any, endPoint.Port)
						: endPoint;

					//Bind the listening socket to the Local port 
					_socket.Bind(_endPoint);

					// Listening starts only after Bind, since receiving needs a bound local
					// endpoint.
					StartListening();

					_logger.Info("Created and Bound {0}.", _endPoint);

					// Reads back the actual port, which differs from the requested one when port 0
					// was requested.
					port = ((IPEndPoint)_socket.LocalEndPoint).Port;
					_logger.Info("Bound to local port {0}.", port);

					initialized = true;
				}
				catch (Exception ex)
				{
					_logger.Error("Initialize Method Based Failed with Exception.", ex);
					try
					{
						// A failed attempt closes and clears the half-built socket so the next
						// attempt starts from a fresh one. Errors while closing are ignored so the
						// retry loop keeps going.
						if (_socket != null)
						{
							_socket.Close();
							_socket = null;
						}
					}
					catch (Exception) { }
					initialized = false;
					retryCounter++;
				}
			}
			return initialized;
		}


		/// <summary>
		/// Checks if the passed address is in the Individual Address Range
		/// </summary>
		bool IsInIndividualAddressRange(IPAddress endpoint)
		{
			var byteArray = endpoint.GetAddressBytes();
			// Only the first octet is checked: 1 to 239 counts as individual, so 0.x.x.x and 240
			// and above are excluded. The range 224 to 239 is still included.
			return (byteArray[0] >= 1 && byteArray[0] <= 239);
		}


		void StoreProvidedHardwareAddressForDestination(IPEndPoint destination, byte[] sendBuffer)
		{
			var isIndividualAdress = IsInIndividualAddressRange(destination.Address);
			if (isIndividualAdress)
			{
				if (_physicalAddressDictionary.ContainsKey(destination.Address))
				{
					// Only the latest buffer sent to each address is kept; a later send overwrites
					// the earlier one. The array is stored by reference, so later changes by the
					// caller show up here.
					_physicalAddressDictionary[destination.Address] = sendBuffer;
				}
				else
				{
					_physicalAddressDictionary.Add(destination.Address, sendBuffer);
				}
			}
		}

		bool IsPhysicalAddressAlreadyProvided(IPAddress sourceIP, byte[] receivedData)
		{
			if (_physicalAddressDictionary.ContainsKey(sourceIP))
			{
				// A match requires the same length and the same bytes in the same order as the
				// last buffer sent to that address.
				if (_physicalAddressDictionary[sourceIP].SequenceEqual(receivedData))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Fires then <see cref="DataReceived"/> when receied data
		/// </summary>
		/// <param name="remote"></param>
		/// <param name="ipPackageInfo"></param>
		/// <param name="message"></param>
		void OnDataReceived(EndPoint remote, IPPacketInformation ipPackageInfo, byte[] message)
		{
			// Copying the delegate first keeps a listener that unsubscribes between the null check
			// and the call from causing a null reference.
			var handler = DataReceived;
			// Raise the event by using the () operator.
			if (handler != null)
			{
				handler(this, new IPMessageReceivedEventArgs(remote, ipPackageInfo, message));
			}
		}

		/// <summary>
		/// Fires then <see cref="ConnectionStateChanged"/> when State or KnxBusCable state changes
		/// </summary>
		/// <param name="reason"></param>
		void OnConnectionStateChanged(ConnectionStateChangedReason reason)
		{
			_lastReason = reason;
			var handler = ConnectionStateChanged;
			// Raise the event by using the () operator.
			if (handler != null)
			{
				handler(this, new ConnectionStateMessage(State, KNXCableState, reason));
			}
		}

		/// <summary>
		/// Disposes the Object
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		void Dispose(bool disposing)
		{
			_logger.Info("Dispose is called.");

			// Repeated calls are ignored after the first. The socket is closed only when called
			// with disposing true.
			if (!_disposed)
			{
				_disposing = disposing;
				if (disposing)
				{
					if (_socket != null)
					{
						_socket.Close();
						_socket = null;
					}
				}

				_disposed = true;
			}
		}
		#endregion
	}
}
