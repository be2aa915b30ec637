/*
 * Tests the TCP link in two parts: FrameAssembler must rebuild length-prefixed frames however the
 * incoming bytes are cut into writes, and a TcpServer and TcpClient must exchange frames in both
 * directions over loopback. Received frames and messages are collected from the components' events
 * and then compared with what was sent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TaldaLor.IP.Interface.Connection.TCP;
using Xunit;

namespace TaldaLor.IP.Interface.Tests
{
    public class TcpLinkTests
    {
        // Two length-prefixed frames fed in chunks of the given size: whole, split inside the
        // prefix and the body, and byte by byte.
        [Theory]
        [InlineData(100)]
        [InlineData(3)]
        [InlineData(1)]
        public void FrameAssemblerRebuildsSplitAndJoinedFrames(int chunk)
        {
            // One stream holds both frames back to back, so chunk boundaries can fall inside
            // either frame or across the join between them.
            var stream = FrameAssembler.Concatenate(new byte[] { 1, 2, 3 }).Concat(FrameAssembler.Concatenate(new byte[] { 4, 5 })).ToArray();
            var frames = new List<byte[]>();
            var assembler = new FrameAssembler(0);
            assembler.FrameReceived += (s, f) => frames.Add(f);

            // The last Take may return fewer bytes than chunk, so no bytes are lost at the end of
            // the stream.
            for (var i = 0; i < stream.Length; i += chunk)
                assembler.Write(stream.Skip(i).Take(chunk).ToArray());

            // Assert.Equal compares the list element by element, so both the order of the frames
            // and their contents must match.
            Assert.Equal(new[] { new byte[] { 1, 2, 3 }, new byte[] { 4, 5 } }, frames);
        }

        [Fact]
        public void ServerAndClientExchangeFramesOverLoopback()
        {
            // Binding to port 0 lets the operating system choose a free loopback port; the probe
            // is closed again so the server can bind that same endpoint.
            var probe = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            probe.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            var endPoint = (IPEndPoint)probe.LocalEndPoint;
            probe.Close();

            // Events arrive on other threads, and BlockingCollection lets the test thread wait for
            // them with a timeout.
            var atServer = new BlockingCollection<TcpMessageReceivedEventArgs>();
            var atClient = new BlockingCollection<byte[]>();
            using var server = new TcpServer(endPoint);
            server.DataReceived += (s, e) => atServer.Add(e);
            // The full qualification is needed because System.Net.Sockets, imported above, also
            // declares a TcpClient.
            using var client = new Connection.TCP.TcpClient();
            client.DataReceived += (s, e) => atClient.Add(e.Data);

            Assert.True(client.Connect(endPoint));
            client.Send(new byte[] { 0x06, 0x10, 0xFF, 0x01 });
            // TryTake with 5000 ms returns false instead of blocking for ever if nothing arrives.
            Assert.True(atServer.TryTake(out var received, 5000));
            Assert.Equal(new byte[] { 0x06, 0x10, 0xFF, 0x01 }, received.Data);

            // The reply is addressed to the client's endpoint as the server saw it in the received
            // event args.
            server.Send((IPEndPoint)received.RemoteEndPoint, new byte[] { 9, 8, 7 });
            Assert.True(atClient.TryTake(out var answer, 5000));
            Assert.Equal(new byte[] { 9, 8, 7 }, answer);
        }
    }
}
