/*
 * Drives the shared server over loopback and checks both directions of its pipe-delimited
 * protocol. Client text is parsed into a CommandEventArgs raised through the fixture. Send*
 * replies written to the event's handler socket are compared with the exact bytes read back. The
 * tests also cover splitting long camera lists, service-only event delivery, sending while clients
 * connect, disconnect handling, and detecting a taken port.
 */
namespace GXVideoServer.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using Xunit;

    [Collection("server")]
    public class ServerJobTests
    {
        private const string Dvr = ServerFixture.Dvr;
        private readonly ServerFixture fixture;
        private CGXVideoServer Server { get { return fixture.Server; } }

        public ServerJobTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void LogonAnswersWithTheFileVersionAndRaisesTheLogonEvent()
        {
            // The logon reply carries the assembly's file version, read here the same way.
            string version = typeof(CGXVideoServer).Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version;
            using (var client = fixture.Connect())
            {
                client.Send("2|" + Dvr + "|8000|3|admin|secret|2|");

                // Waits for the reply, whose DVR field is empty, before taking the event.
                Assert.Equal("34||" + version + "|", client.ReadUntil(version + "|"));
                var e = client.NextEvent();
                Assert.Equal(TCommand.Logon, e.message);
                // The third and fourth wire fields land in DVRType and DVRPort in that order, and
                // app type 2 becomes ClientType.Service.
                Assert.Equal(new object[] { Dvr, "admin", "secret", 8000, 3, ClientType.Service },
                             new object[] { e.DVRAddress, e.User, e.Pass, e.DVRType, e.DVRPort, e.AppType });
            }
        }

        /// <summary>
        /// The address "D" is not the fixture's registered DVR, yet each command still raises its
        /// event carrying "D". Fields a command lacks stay empty, 0 or None. PTZ codes 2 and 12
        /// become Up and ZoomOut. An optional trailing field becomes CameraID.
        /// </summary>
        public static IEnumerable<object[]> Commands()
        {
            // wire text, then the fields that the event carries (see Describe)
            yield return new object[] { "3|D|", "Logoff D cam= action= id= None handle=0 0x0 archive= 0/0/0" };
            yield return new object[] { "4|D|cam1|2|", "GotoPTZ D cam=cam1 action= id= Up handle=0 0x0 archive= 0/0/0" };
            yield return new object[] { "4|D|cam1|12|key|", "GotoPTZ D cam=cam1 action= id=key ZoomOut handle=0 0x0 archive= 0/0/0" };
            yield return new object[] { "10|D|cam1|preset3|", "PTZPreset D cam=cam1 action=preset3 id= None handle=0 0x0 archive= 0/0/0" };
            yield return new object[] { "11|D|cam1|lights|key|", "CustomAction D cam=cam1 action=lights id=key None handle=0 0x0 archive= 0/0/0" };
            yield return new object[] { "12|D|cam1|4660|300|200|", "OpenLive D cam=cam1 action= id= None handle=4660 300x200 archive= 0/0/0" };
            yield return new object[] { "12|D|cam1|4660|300|200|key|", "OpenLive D cam=cam1 action= id=key None handle=4660 300x200 archive= 0/0/0" };
            yield return new object[] { "14|D|cam1|4660|", "StopLive D cam=cam1 action= id= None handle=4660 0x0 archive= 0/0/0" };
            // The date and the three numbers after it fill ArchiveDate, UseBoundary, BundaryValue
            // and Repeat.
            yield return new object[] { "13|D|cam1|4660|300|200|20261201|1|9|5|", "OpenArchive D cam=cam1 action= id= None handle=4660 300x200 archive=20261201 1/9/5" };
            yield return new object[] { "15|D|cam1|4660|", "StopArchive D cam=cam1 action= id= None handle=4660 0x0 archive= 0/0/0" };
            yield return new object[] { "17|D|cam1|4660|20261201|1|9|6|", "SetPosition D cam=cam1 action= id= None handle=4660 0x0 archive=20261201 1/9/6" };
            yield return new object[] { "18|D|cam1|4660|", "PlayFrame D cam=cam1 action= id= None handle=4660 0x0 archive= 0/0/0" };
            yield return new object[] { "19|D|cam1|4660|", "PauseFrame D cam=cam1 action= id= None handle=4660 0x0 archive= 0/0/0" };
            yield return new object[] { "21|D|cam1|4660|640|480|", "ResizeWindow D cam=cam1 action= id= None handle=4660 640x480 archive= 0/0/0" };
            yield return new object[] { "16|D|", "Polling D cam= action= id= None handle=0 0x0 archive= 0/0/0" };
            yield return new object[] { "5|D|", "GetCameraList D cam= action= id= None handle=0 0x0 archive= 0/0/0" };
            yield return new object[] { "33|D|", "GetCameraListEx D cam= action= id= None handle=0 0x0 archive= 0/0/0" };
        }

        [Theory]
        [MemberData(nameof(Commands))]
        public void EachCommandIsParsedIntoItsEvent(string wire, string expected)
        {
            using (var client = fixture.Connect())
            {
                Assert.Equal(expected, Describe(client.Command(wire)));
            }
        }

        /// <summary>
        /// Flattens every field a command can set into one line, so each case is checked with a
        /// single string comparison.
        /// </summary>
        private static string Describe(CommandEventArgs e)
        {
            return string.Format("{0} {1} cam={2} action={3} id={4} {5} handle={6} {7}x{8} archive={9} {10}/{11}/{12}",
                e.message, e.DVRAddress, e.CameraName, e.Actioncommand, e.CameraID, e.direction, e.ClientHandle,
                e.ClientWidth, e.ClientHeight, e.ArchiveDate, e.UseBoundary, e.BundaryValue, e.Repeat);
        }

        [Fact]
        public void EachReplyHasItsWireFormat()
        {
            // The plain and Ex camera-list replies read separate lists, so both are loaded.
            Server.SetCameraList(Dvr, new Collection<string> { "cam1", "cam2" });
            Server.SetCameraList(Dvr, new Dictionary<string, string> { { "cam1", "1" }, { "cam2", "2" } });
            using (var client = fixture.Connect())
            {
                var handler = client.Command("16|" + Dvr + "|").handler;
                // Booleans go out as 1 or 0. Handle replies send the two IntPtr values as
                // decimals. The Ex forms add the id as an extra field, or join it to the name with
                // a comma. Each camera-list message starts with a flag, 1 for the last message.
                var replies = new List<KeyValuePair<Action, string>>
                {
                    Reply(() => Server.SendResultAsBoolean(handler, TCommand.StopLive, Dvr, true), "14|" + Dvr + "|1|"),
                    Reply(() => Server.SendResultAsBoolean(handler, TCommand.Polling, Dvr, false), "16|" + Dvr + "|0|"),
                    Reply(() => Server.SendResultAsString(handler, TCommand.GetVersion, Dvr, "text"), "34|" + Dvr + "|text|"),
                    Reply(() => Server.SendResultAsHandle(handler, TCommand.OpenLive, Dvr, "cam1", new IntPtr(10), new IntPtr(20)), "12|" + Dvr + "|cam1|10|20|"),
                    Reply(() => Server.SendResultAsHandleEx(handler, TCommand.OpenLive, Dvr, "cam1", "7", new IntPtr(10), new IntPtr(20)), "12|" + Dvr + "|cam1|7|10|20|"),
                    Reply(() => Server.SendResultAsCameraList(handler, Dvr), "5|" + Dvr + "|1|cam1|cam2|"),
                    Reply(() => Server.SendResultAsCameraListEx(handler, Dvr), "33|" + Dvr + "|1|cam1,1|cam2,2|"),
                };
                foreach (var reply in replies)
                {
                    reply.Key();
                    // ReadUntil stops at the expected ending, so equality also proves nothing else
                    // arrived before it.
                    Assert.Equal(reply.Value, client.ReadUntil(reply.Value));
                }

                // A name that a command brings in UTF-8 goes back in UTF-8.
                var e = client.Command("12|" + Dvr + "|Kamera Süd|4660|300|200|");
                // Answers with the parsed event's own fields, so the name goes through the server
                // twice.
                Server.SendResultAsHandle(e.handler, e.message, e.DVRAddress, e.CameraName, e.ClientHandle, new IntPtr(20));
                Assert.Equal("12|" + Dvr + "|Kamera Süd|4660|20|", client.ReadUntil("|20|"));
            }
        }

        /// <summary>
        /// Pairs a send with the exact text it must produce, keeping the list above in order.
        /// </summary>
        private static KeyValuePair<Action, string> Reply(Action send, string expected)
        {
            return new KeyValuePair<Action, string>(send, expected);
        }

        [Fact]
        public void ALongCameraListIsSplitIntoMessagesFlaggedZeroButTheLast()
        {
            // Each name is 6 + 3 + 991 = 1000 characters, so 40 names make 40000, which cannot fit
            // in one message of at most 16000.
            var names = Enumerable.Range(1, 40).Select(i => "Camera" + i.ToString("D3") + new string('x', 991)).ToList();
            Server.SetCameraList(Dvr, new Collection<string>(names));
            // Each name's id is its 1-based position, so the last Ex item ends in ",40".
            Server.SetCameraList(Dvr, names.ToDictionary(n => n, n => (names.IndexOf(n) + 1).ToString()));
            using (var client = fixture.Connect())
            {
                var handler = client.Command("5|" + Dvr + "|").handler;

                Assert.True(Server.SendResultAsCameraList(handler, Dvr));
                AssertSplit("5", client.ReadUntil(names.Last() + "|"), names);

                Assert.True(Server.SendResultAsCameraListEx(handler, Dvr));
                AssertSplit("33", client.ReadUntil(names.Last() + ",40|"), names.Select(n => n + "," + (names.IndexOf(n) + 1)).ToList());
            }
        }

        /// <summary>
        /// Splits the stream on '|'. The empty token after the final '|' is skipped by stopping one
        /// short. A header is the command followed by the DVR address. The token after that is the
        /// flag, and the i += 2 plus the loop step moves past all three. Every other token belongs
        /// to the latest message.
        /// </summary>
        private static void AssertSplit(string command, string stream, List<string> items)
        {
            var messages = new List<KeyValuePair<string, List<string>>>();
            string[] tokens = stream.Split('|');
            for (int i = 0; i < tokens.Length - 1; i++)
            {
                if (tokens[i] == command && tokens[i + 1] == Dvr)
                {
                    messages.Add(new KeyValuePair<string, List<string>>(tokens[i + 2], new List<string>()));
                    i += 2;
                }
                else
                {
                    messages.Last().Value.Add(tokens[i]);
                }
            }
            Assert.True(messages.Count > 1);
            Assert.Equal(Enumerable.Repeat("0", messages.Count - 1).Concat(new[] { "1" }), messages.Select(m => m.Key));
            // Counts at most 16000 characters per message, leaving out the comma an Ex item adds
            // between name and id.
            Assert.All(messages, m => Assert.True(m.Value.Sum(item => item.Length - (item.Contains(",") ? 1 : 0)) <= 16000));
            // Joined back in order, the messages must give the whole list with nothing lost or
            // repeated.
            Assert.Equal(items, messages.SelectMany(m => m.Value));
        }

        [Fact]
        public void EventsReachServiceClientsOnly()
        {
            using (var service = fixture.Connect())
            using (var application = fixture.Connect())
            {
                // Last field 2 logs on as a service, 1 as an application. Each logon's event and
                // reply are used up, so the later reads start at the event text.
                service.Send("2|" + Dvr + "|0|0|svc||2|");
                service.NextEvent();
                application.Send("2|" + Dvr + "|0|0|app||1|");
                application.NextEvent();
                service.ReadUntil("|");
                application.ReadUntil("|");

                Assert.True(Server.SendEventRaised(TCommand.MotionDetectedEvent, Dvr, "cam1", "2026-12-14 10:00:00"));
                // A plain event ends with an empty field, while the Ex form puts the description
                // before the id.
                Assert.Equal("6|" + Dvr + "|cam1|2026-12-14 10:00:00||", service.ReadUntil("00||"));
                Assert.True(Server.SendEventRaisedEx(TCommand.AlarmOnEvent, Dvr, "cam1", "7", "2026-12-14 10:00:01", "door"));
                Assert.Equal("29|" + Dvr + "|cam1|2026-12-14 10:00:01|door|7|", service.ReadUntil("|7|"));
                // The application client gets neither event.
                Assert.True(application.Silent(500));
            }
        }

        [Fact]
        public void EventsAreSentWhileClientsConnect()
        {
            var clients = Enumerable.Range(0, 20).Select(i => fixture.Connect()).ToList();
            // Twenty more clients connect on another task while this loop sends events, and no
            // send may fail in the meantime.
            var joining = System.Threading.Tasks.Task.Run(() => Enumerable.Range(0, 20).Select(i => fixture.Connect()).ToList());
            bool sent = true;
            while (!joining.IsCompleted)
            {
                sent &= Server.SendEventRaised(TCommand.MotionDetectedEvent, Dvr, "cam1", "now");
            }

            Assert.True(sent);
            foreach (var client in clients.Concat(joining.Result))
            {
                client.Dispose();
            }
        }

        [Fact]
        public void ADisconnectRaisesAllClear()
        {
            var client = fixture.Connect();
            // The Polling makes the fixture map the server socket to this client while the
            // connection is still open, so the later AllClear event reaches this client.
            client.Command("16|" + Dvr + "|");
            client.Dispose();
            Assert.Equal(TCommand.AllClear, client.NextEvent().message);
        }

        [Fact]
        public void ListeningStatusReportsATakenPort()
        {
            // False for the fixture's server, which holds the port; true means the port was taken.
            Assert.False(Server.GetListeningStatus());

            // A second server in this AppDomain would share the first one's static listener.
            AppDomain domain = AppDomain.CreateDomain("second server", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("port", fixture.Port);
                domain.DoCallBack(StartSecondServer);
                Assert.Equal(true, domain.GetData("taken"));
            }
            finally
            {
                // Unloading also removes the second server's statics.
                AppDomain.Unload(domain);
            }
        }

        private static void StartSecondServer()
        {
            var server = new CGXVideoServer((int)AppDomain.CurrentDomain.GetData("port"));
            AppDomain.CurrentDomain.SetData("taken", server.GetListeningStatus());
            // Closes the second server before its domain is unloaded.
            server.Closing();
        }
    }
}
