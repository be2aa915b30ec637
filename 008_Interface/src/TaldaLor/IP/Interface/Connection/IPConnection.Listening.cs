using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TaldaLor.Interface.Connection;

namespace TaldaLor.IP.Interface.Connection
{
	public partial class IPConnection
	{
		ConnectionStateChangedReason _lastReason;

		/// <summary>
		/// Starts the receive loop on the bound socket. It raises <see cref="DataReceived"/> for each
		/// datagram except the echo of our own last send, completes Connecting and Disconnecting,
		/// and sets Disconnected when the socket ends.
		/// </summary>
		void StartListening()
		{
			var socket = _socket;
			// The packet information carries the datagram's destination, which identifies the echo
			// of a multicast send.
			socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.PacketInformation, true);
			new Thread(() => Listen(socket)) { IsBackground = true, Name = "IPConnection" }.Start();
		}

		void Listen(Socket socket)
		{
			try
			{
				while (true)
				{
					if (State == ConnectionState.Connecting || State == ConnectionState.Disconnecting)
					{
						State = State == ConnectionState.Connecting ? ConnectionState.Connected : ConnectionState.Disconnected;
						OnConnectionStateChanged(_lastReason);
					}
					if (!socket.Poll(100000, SelectMode.SelectRead))
						continue;

					EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
					var flags = SocketFlags.None;
					var read = socket.ReceiveMessageFrom(_receiveBuffer, 0, _receiveBuffer.Length, ref flags, ref remote, out var packetInformation);
					var message = new byte[read];
					Array.Copy(_receiveBuffer, message, read);

					bool echo;
					lock (_sendLock)
					{
						echo = IsPhysicalAddressAlreadyProvided(packetInformation.Address, message);
					}
					if (echo)
						continue;

					OnDataReceived(remote, packetInformation, message);
				}
			}
			catch (Exception ex)
			{
				if (!_disposed && !_disposing)
					_logger.Warn("Receiving stopped with exception {0}.", ex);
				State = ConnectionState.Disconnected;
				OnConnectionStateChanged(_disposed || _disposing ? ConnectionStateChangedReason.DriverDisposed : ConnectionStateChangedReason.ConnectionLost);
			}
		}
	}
}
