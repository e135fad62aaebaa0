namespace GXVideoServer.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// One CGXVideoServer for every test: its listener socket and accept signal are static, so a
    /// second server in the process would disturb the first.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public const string Dvr = "10.20.30.40";
        public CGXVideoServer Server { get; }
        public int Port { get; }
        private readonly List<TestClient> clients = new List<TestClient>();
        private readonly Dictionary<Socket, TestClient> byServerSocket = new Dictionary<Socket, TestClient>();

        public ServerFixture()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Server = new CGXVideoServer(Port);
            Server.DVREvent += OnDVREvent;
            Server.SetDVR(Dvr);
        }

        public TestClient Connect()
        {
            var client = new TestClient(Port);
            lock (clients) clients.Add(client);
            return client;
        }

        /// <summary>Hands each event to the client whose connection it came from.</summary>
        private void OnDVREvent(object sender, CommandEventArgs e)
        {
            TestClient client;
            lock (clients)
            {
                if (!byServerSocket.TryGetValue(e.handler, out client))
                {
                    string remote = e.handler.RemoteEndPoint.ToString();
                    client = clients.First(c => c.LocalEndPoint == remote);
                    byServerSocket[e.handler] = client;
                }
            }
            client.Events.Add(e);
        }

        public void Dispose()
        {
            Server.Closing();
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>A client on loopback, with the events that the server raised for its commands.</summary>
    public sealed class TestClient : IDisposable
    {
        private readonly TcpClient tcp;
        private readonly StringBuilder received = new StringBuilder();
        public BlockingCollection<CommandEventArgs> Events { get; } = new BlockingCollection<CommandEventArgs>();
        public string LocalEndPoint { get; }

        public TestClient(int port)
        {
            tcp = new TcpClient(AddressFamily.InterNetwork);
            tcp.Connect(IPAddress.Loopback, port);
            LocalEndPoint = tcp.Client.LocalEndPoint.ToString();
        }

        /// <summary>Sends one command, then waits for its event.</summary>
        public CommandEventArgs Command(string wire)
        {
            Send(wire);
            return NextEvent();
        }

        public void Send(string wire)
        {
            byte[] data = Encoding.UTF8.GetBytes(wire);
            tcp.GetStream().Write(data, 0, data.Length);
        }

        public CommandEventArgs NextEvent()
        {
            CommandEventArgs e;
            Assert.True(Events.TryTake(out e, 5000), "no event raised");
            return e;
        }

        /// <summary>Reads until the text received so far ends with the given text, and returns it all.</summary>
        public string ReadUntil(string end)
        {
            var stream = tcp.GetStream();
            var buffer = new byte[65536];
            stream.ReadTimeout = 5000;
            while (!received.ToString().EndsWith(end))
            {
                int n = stream.Read(buffer, 0, buffer.Length);
                Assert.True(n > 0, "connection closed");
                received.Append(Encoding.UTF8.GetString(buffer, 0, n));
            }
            string text = received.ToString();
            received.Clear();
            return text;
        }

        /// <summary>True when nothing arrives within the given time.</summary>
        public bool Silent(int milliseconds)
        {
            tcp.Client.Poll(milliseconds * 1000, SelectMode.SelectRead);
            return tcp.Available == 0;
        }

        /// <summary>
        /// Sends a command that the server must drop, then a Polling: the next event is the Polling's.
        /// </summary>
        public void AssertIgnored(string wire)
        {
            Send(wire);
            Thread.Sleep(300);
            Assert.Equal(TCommand.Polling, Command("16|" + ServerFixture.Dvr + "|").message);
        }

        public void Dispose()
        {
            tcp.Close();
        }
    }
}
