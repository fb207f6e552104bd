/*
 * Tests both dialing connectors end to end. TorderelController runs against the torderel.py script
 * started through StandIn, which logs the CALL lines it receives to a file and can send lines to
 * the client. WebhookController runs against an HttpListener in the test process, with a helper
 * thread that answers one request. Because the controller is static, each test instance clears the
 * dial handlers when constructed and closes the connection when disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CylaRio.Domain;
using CylaRio.ITorderel;
using CylaRio.Service;
using CylaRio.Webhook;
using Xunit;

namespace CylaRio.Tests
{
    public class TorderelTests : IDisposable
    {
        private readonly string log = Path.Combine(StandIn.TempDir(), "calls.log");

        public TorderelTests()
        {
            // TorderelController keeps handlers across connections, so handlers from earlier tests
            // would otherwise run here too.
            Gui.ForgetHandlers();
        }

        public void Dispose()
        {
            TorderelController.CloseConnections();
        }

        [Fact]
        public void DialLine_RaisesEveryDialHandler()
        {
            List<string> dials = new List<string>();
            TorderelController.AddDialHandler((s, e) => { lock (dials) dials.Add("a " + e.CallID + " " + e.CalledNumber); });
            TorderelController.AddDialHandler((s, e) => { lock (dials) dials.Add("b " + e.CallID + " " + e.CalledNumber); });
            using (StandIn torderel = new StandIn("torderel.py", "--log " + log))
            {
                TorderelController.OpenConnections();
                // Gives the script time to accept the connection before it is asked to send the
                // DIAL line.
                Thread.Sleep(300);
                torderel.Send("DIAL;77;0301234567");

                Assert.True(StandIn.WaitFor(() => { lock (dials) return dials.Count == 2; }));
                // Both handlers see the same call ID and number; sorting makes the check
                // independent of the order they ran in.
                Assert.Equal(new[] { "a 77 0301234567", "b 77 0301234567" }, dials.OrderBy(d => d));
            }
        }

        [Fact]
        public void SendCallInfo_WritesOneCallLine_AndNeedsTheConnection()
        {
            string id = Guid.NewGuid().ToString("N");
            CallService service = new CallService(false, false);
            DateTime start = new DateTime(2026, 12, 1, 9, 30, 0);
            Call call = service.UpdateOrInsert(new CallEvent(id, "Dialing", start, "+4930999", "", "+49301234567", ""));
            // The Connected event marks the call successful, which SendCallInfo sends as 1.
            service.UpdateOrInsert(new CallEvent(id, "Connected", start.AddSeconds(4), "+4930999", "", "+49301234567", ""));
            // Because the contact is a webservice contact, the contact field carries the
            // institution ID rather than the numeric Id.
            call.Contact = new Contact { Id = 3, institutionId = "I-9", Source = CallDataSource.TorderelWebservice };
            call.Notes = "Rückruf morgen\r\nwegen Termin";

            using (new StandIn("torderel.py", "--log " + log))
            {
                TorderelController.OpenConnections();
                TorderelController.SendCallInfo(call);
                Assert.True(StandIn.WaitFor(() => File.Exists(log)));
                TorderelController.CloseConnections();
            }

            // The CR LF in the notes arrives as a single space, and exactly one line was written.
            Assert.Equal("CALL;" + id + ";Inbound;+49301234567;2026-12-01T09:30:00;1;I-9;Rückruf morgen wegen Termin", File.ReadAllLines(log).Single());
            // After CloseConnections the writer is null, so sending throws instead of doing
            // nothing.
            Assert.Throws<TorderelConnectionException>(() => TorderelController.SendCallInfo(call));
        }

        [Fact]
        public void WithNothingListening_OpenThrows_AndCloseIsSilent()
        {
            TorderelController.CloseConnections();
            // Nothing is started on the TORDEREL port here, so the failed connect comes back as
            // TorderelConnectionException; the close calls around it must not throw.
            Assert.Throws<TorderelConnectionException>(() => TorderelController.OpenConnections());
            TorderelController.CloseConnections();
        }
    }

    public class WebhookTests
    {
        private static int FreePort()
        {
            // Port 0 lets the system pick an unused port, which is then released for the
            // HttpListener to bind.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static IPbxController Prepared(int port)
        {
            WebhookController controller = new WebhookController();
            controller.PrepareConnection("http://127.0.0.1:" + port + "/dial?to=#tel#", "anna", "geheim");
            return controller;
        }

        /// <summary>Answers the next request with the status and returns its query and Authorization header.</summary>
        private static Thread Answer(HttpListener listener, int status, List<string> seen)
        {
            // Serves exactly one request and then ends, so a second request would go unanswered.
            Thread t = new Thread(() =>
            {
                HttpListenerContext ctx = listener.GetContext();
                seen.Add(ctx.Request.HttpMethod + " " + ctx.Request.RawUrl + " " + ctx.Request.Headers["Authorization"]);
                ctx.Response.StatusCode = status;
                ctx.Response.Close();
            });
            t.Start();
            return t;
        }

        [Fact]
        public void Dial_SendsOneGetWithEscapedNumberAndBasicAuth()
        {
            int port = FreePort();
            List<string> seen = new List<string>();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                Thread server = Answer(listener, 200, seen);

                Prepared(port).Dial("+49 30 1234567", "1");

                // Joining the server thread ensures the recorded request is in the list before it
                // is checked.
                server.Join();
                string auth = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("anna:geheim"));
                // EscapeDataString turns the plus into %2B and each space into %20; the header is
                // Basic followed by the Base64 of user:password in UTF-8.
                Assert.Equal("GET /dial?to=%2B49%2030%201234567 " + auth, Assert.Single(seen));
            }
        }

        [Fact]
        public void Dial_ServerErrorOrNoServer_ThrowsWebhookException()
        {
            int port = FreePort();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                Thread server = Answer(listener, 500, new List<string>());
                // A 500 answer is not successful, so Dial throws even though the request reached
                // the server.
                Assert.Throws<WebhookException>(() => Prepared(port).Dial("0301234567", "1"));
                server.Join();
            }
            // The listener is disposed by now, so the request itself fails and ErrorException
            // leads to the same exception.
            Assert.Throws<WebhookException>(() => Prepared(port).Dial("0301234567", "1"));
        }
    }
}
