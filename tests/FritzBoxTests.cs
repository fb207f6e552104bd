/*
 * Drives FritzBoxController through IPbxController against fritzbox_monitor.py on port 1012. It
 * records each call event and each connection state the controller reports. The events list is
 * locked because the assertions poll it while a handler may still be adding to it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using CylaRio.Domain;
using CylaRio.FritzBox;
using Xunit;

namespace CylaRio.Tests
{
    public class FritzBoxTests
    {
        private readonly List<CallEvent> events = new List<CallEvent>();
        private readonly List<bool> states = new List<bool>();

        private IPbxController Prepared()
        {
            FritzBoxController controller = new FritzBoxController();
            // The test below expects a ring on this number, written without the space, to raise an
            // event.
            controller.PrepareConnection("030 1234567", "DE", "localhost");
            IPbxController pbx = controller;
            pbx.AddCallEventHandler((s, e) => { lock (events) events.Add(e); });
            pbx.AddConnectionStateHandler((s, e) => states.Add(e.State));
            return pbx;
        }

        [Fact]
        public void RingOnOwnNumber_RaisesIncomingCallEvent()
        {
            using (StandIn monitor = new StandIn("fritzbox_monitor.py", "--port 1012"))
            {
                IPbxController pbx = Prepared();
                pbx.OpenConnection();
                // A successful open reports true exactly once.
                Assert.Equal(new[] { true }, states);
                System.Threading.Thread.Sleep(300);

                monitor.Send("0309876543 0301234567");
                Assert.True(StandIn.WaitFor(() => { lock (events) return events.Count == 1; }));
                // A ring on another number must raise nothing; the sleep gives time for such an
                // event to appear if one would.
                monitor.Send("0309876543 0307777777");
                System.Threading.Thread.Sleep(800);

                pbx.CloseConnection();
                // Closing reports false after the earlier true.
                Assert.Equal(new[] { true, false }, states);
                CallEvent e = Assert.Single(events);
                Assert.Equal(CallEventState.Dialing, e.State);
                Assert.Equal("0309876543", e.CallerNumber);
                Assert.Equal("0301234567", e.CalledNumber);
            }
        }

        [Fact]
        public void OpenConnection_WithNothingListening_ThrowsFritzBoxException()
        {
            // A failed open reports no state change.
            Assert.Throws<FritzBoxException>(() => Prepared().OpenConnection());
            Assert.Empty(states);
        }

        [Fact]
        public void RouterClosingTheConnection_EndsTheListener()
        {
            IPbxController pbx = Prepared();
            using (new StandIn("fritzbox_monitor.py", "--port 1012"))
            {
                pbx.OpenConnection();
                System.Threading.Thread.Sleep(300);
            }
            // After the script has ended, the process may use at most half a second of CPU within
            // one second, so the listener must not keep looping on the closed stream.
            TimeSpan before = Process.GetCurrentProcess().TotalProcessorTime;
            System.Threading.Thread.Sleep(1000);
            Assert.True(Process.GetCurrentProcess().TotalProcessorTime - before < TimeSpan.FromMilliseconds(500));
            pbx.CloseConnection();
        }
    }
}
