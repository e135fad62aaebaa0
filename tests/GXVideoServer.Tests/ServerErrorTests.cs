/*
 * Checks that the shared server drops input it cannot parse or does not handle, and that calls
 * naming an unregistered or already registered DVR fail. Each test works through one client
 * connection: bad input must raise no event and no bytes may come back.
 */
namespace GXVideoServer.Tests
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Xunit;

    /// <summary>
    /// Joins the "server" collection, so it uses the one fixture server and xUnit runs it apart
    /// from the other classes in that collection.
    /// </summary>
    [Collection("server")]
    public class ServerErrorTests
    {
        private const string Dvr = ServerFixture.Dvr;
        private readonly ServerFixture fixture;

        public ServerErrorTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void MalformedCommandsRaiseNoEvent()
        {
            using (var client = fixture.Connect())
            {
                // Sends the text, waits, then sends a Polling whose event must come next, so any
                // event raised by the bad text fails here.
                client.AssertIgnored("16");                              // too few fields
                client.AssertIgnored("12|" + Dvr + "|cam1|4660|300|");   // OpenLive without its size
                client.AssertIgnored("13|" + Dvr + "|cam1|4660|300|200|20261201|1|"); // OpenArchive without its frames
                client.AssertIgnored("12|" + Dvr + "|cam1|window|300|200|"); // a handle that is not a number
                client.AssertIgnored("14|" + Dvr + "|cam1|window|");
                client.AssertIgnored("21|" + Dvr + "|cam1|4660|0|480|"); // a zero size on resize
                client.AssertIgnored("21|" + Dvr + "|cam1|4660|640|0|");
                client.AssertIgnored("1|" + Dvr + "|");                 // a command the server does not take
                client.AssertIgnored("99|" + Dvr + "|");
                client.AssertIgnored("move|" + Dvr + "|");
                // Neither the dropped texts nor the Pollings may have written anything back.
                Assert.True(client.Silent(200));
            }
        }

        [Fact]
        public void UnknownOrRepeatedDvrsAreRefused()
        {
            var server = fixture.Server;
            using (var client = fixture.Connect())
            {
                // The Polling's event carries this connection's server-side socket, which the Send
                // methods need as their target.
                var handler = client.Command("16|" + Dvr + "|").handler;

                // The fixture registered this address already, so a second registration is
                // refused.
                Assert.False(server.SetDVR(Dvr));
                Assert.False(server.SetCameraList("10.9.9.9", new Collection<string> { "cam1" }));
                Assert.False(server.SetCameraList("10.9.9.9", new Dictionary<string, string> { { "cam1", "1" } }));
                Assert.False(server.SendResultAsCameraList(handler, "10.9.9.9"));
                Assert.False(server.SendResultAsCameraListEx(handler, "10.9.9.9"));
                Assert.False(server.SendEventRaised(TCommand.MotionDetectedEvent, "10.9.9.9", "cam1", "now"));
                Assert.False(server.SendEventRaisedEx(TCommand.MotionDetectedEvent, "10.9.9.9", "cam1", "1", "now"));
                Assert.True(client.Silent(300));
            }
        }
    }
}
