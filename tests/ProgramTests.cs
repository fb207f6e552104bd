using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CylaRio.Domain;
using CylaRio.FritzBox;
using CylaRio.GUI;
using Xunit;

namespace CylaRio.Tests
{
    /// <summary>
    /// The name sorts first under the by-name collection orderer, so this program is the one that
    /// answers the pipe.
    /// </summary>
    [Collection("0 runs first: dial from a link")]
    public class LinkDialTests : ProgramTestBase
    {
        [Fact]
        public void PbtelLink_AtStartAndThroughThePipe_IsDialled()
        {
            StandIn https = Https();
            Start("pbtel://0301234567");
            Assert.Equal(new[] { "0301234567" }, Dialled(1));
            https.Dispose();
            standIns.Remove(https);

            // The first dial fails with the webhook server down; it is back for the tel: link.
            foreach (string link in new[] { "pbtel://0309999999", "pbtel://", "tel:0307654321" })
            {
                Thread.Sleep(500);
                if (link == "pbtel://") Https();
                using (NamedPipeClientStream pipe = new NamedPipeClientStream("pridaniaCLIENTPipeToSingleton"))
                {
                    pipe.Connect(5000);
                    new StreamWriter(pipe) { AutoFlush = true }.WriteLine(link);
                }
            }
            // Only the start link and the tel: link reach the log, so the failed dial and the
            // empty link leave no entry.
            Assert.Equal(new[] { "0301234567", "0307654321" }, Dialled(2));
        }
    }

    public class DialTests : ProgramTestBase
    {
        [Fact]
        public void DialLineFromTorderel_DialsWithOutsideLinePrefix()
        {
            Https();
            StandIn torderel = Torderel();
            settings.Amts = "0";
            Start();
            Thread.Sleep(300);
            torderel.Send("DIAL;9;0301234567");
            Assert.Equal(new[] { "00301234567" }, Dialled(1));
        }

        [Fact]
        public void Hotkey_DialsClipboardNumberInE164_AndRejectsText()
        {
            Https();
            settings.Amts = "0";
            Start();
            foreach (string clip in new[] { "030 1234567", "kein Anschluss" })
            {
                // The clipboard can only be set from an STA thread.
                Thread sta = new Thread(() => Clipboard.SetText(clip));
                sta.SetApartmentState(ApartmentState.STA);
                sta.Start();
                sta.Join();
                Gui.ForgetBalloon();
                Control window = (Control)typeof(HotKeyManager).GetField("window", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                // 0x312 is the Windows WM_HOTKEY message; the key goes in the high word of lParam
                // and the modifiers, here none, in the low word.
                Message hotkey = Message.Create(window.Handle, 0x312, IntPtr.Zero, (IntPtr)((int)Keys.F8 << 16));
                window.Invoke(new MethodInvoker(() => window.GetType().GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { hotkey })));
            }
            // "030 1234567" is expected to become +49301234567, then 0049301234567, and finally
            // 00049301234567 with the outside-line "0" in front. The text clip dials nothing and
            // only raises the invalid-number balloon.
            Assert.Equal(new[] { "00049301234567" }, Dialled(1));
            Assert.Contains(Balloons(), b => b.EndsWith("Telefonnummer kein Anschluss ist ungültig."));
        }
    }
}

namespace CylaRio.Tests
{
    public class CallNoticeTests : ProgramTestBase
    {
        private int CallWindows()
        {
            return gui.Do(() => Application.OpenForms.OfType<CallWindow>().Count());
        }

        [Fact]
        public void IncomingCall_OpensCrmPage_InEachUrlForm_OncePerCall()
        {
            settings.UseFritzBox = true;
            settings.MeineNUM = "030 1234567";
            settings.openURL = true;
            settings.urlToOpen = "https://crm.example/suche?tel=#tel#";
            settings.ConnectorId = "CONNECTOR-0001";
            settings.ClientID = "C-1";
            StandIn monitor = Add(new StandIn("fritzbox_monitor.py", "--port 1012"));
            Start();
            Gui.ForgetBalloon();
            monitor.Send("0301112222 0301234567");
            // The monitor's caller 0301112222 is expected in E.164 form and URL-encoded, so "+"
            // appears as %2B.
            Assert.True(StandIn.WaitFor(() => "https://crm.example/suche?tel=%2B49301112222".Equals(Private("LastCallURL"))));

            settings.urlToOpen = "https://crm.example/#salesforce#";
            PbxEvent("sf", CallEventState.Dialing, "0302223333");
            string json = "{\"componentDef\":\"forceSearch:search\",\"attributes\":{\"term\":\"+49302223333\",\"scopeMap\":{\"type\":\"TOP_RESULTS\"},\"context\":{\"disableSpellCorrection\":false,\"SEARCH_ACTIVITY\":{\"term\":\"+49302223333\"}}}}";
            // The placeholder is replaced by the Base64 of UTF-8 JSON, which holds the E.164
            // number twice.
            Assert.Equal("https://crm.example/" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json)), Private("LastCallURL"));
            settings.openPbContacts = true;
            PbxEvent("pb", CallEventState.Dialing, "0303334444");
            // With openPbContacts set, the contacts URL replaces urlToOpen and carries the
            // connector and client ids.
            Assert.Equal("https://app.pridania.io/calls/cti.jsp?callerNumber=%2B49303334444&connectorID=CONNECTOR-0001&clientID=C-1", Private("LastCallURL"));

            settings.openPbContacts = false;
            settings.openURLSilent = true;
            // A random port lowers the chance of a clash with another listener.
            int port = new Random().Next(20000, 30000);
            settings.urlToOpen = "http://127.0.0.1:" + port + "/crm?tel=#tel#";
            var silent = new System.Collections.Generic.List<string>();
            using (HttpListener crm = new HttpListener())
            {
                crm.Prefixes.Add("http://127.0.0.1:" + port + "/");
                crm.Start();
                new Thread(() => { while (true) { var c = crm.GetContext(); silent.Add(c.Request.RawUrl); c.Response.Close(); } }) { IsBackground = true }.Start();
                // Dialing and Connected share one id, so a single request is expected: one per
                // call.
                PbxEvent("si", CallEventState.Dialing, "0304445555");
                PbxEvent("si", CallEventState.Connected, "0304445555");
            }
            Assert.Equal(new[] { "/crm?tel=%2B49304445555" }, silent);
            Assert.Equal(0, CallWindows());

            IPbxController first = UIUtils.ActivePbxController;
            // Later, because the menu item opens the settings window; OK there must replace the
            // active controller with a new one.
            gui.Later(() => ((ToolStripMenuItem)Private("einstellungenToolStripMenuItem")).PerformClick());
            gui.Click(gui.Find("Settings"), "OK");
            Assert.True(StandIn.WaitFor(() => UIUtils.ActivePbxController != first));
            Assert.IsType<FritzBoxController>(UIUtils.ActivePbxController);
            Gui.ForgetBalloon();
            Beenden();
            Assert.Contains(Balloons(), b => b.Contains("Die Verbindung ist unterbrochen."));
            // Once the program has ended, sending call info is expected to fail with a connection
            // error.
            Assert.Throws<CylaRio.ITorderel.TorderelConnectionException>(() => CylaRio.ITorderel.TorderelController.SendCallInfo(new Call("x", new PhoneNumber("1"))));
        }

        [Fact]
        public void CallNotice_BalloonOrCallWindow_AsSet()
        {
            Torderel();
            Start();
            PbxEvent("a", CallEventState.Dialing, "0301112222");
            Assert.Contains("Eingehender Anruf: Klicken Sie hier, um zu diesem Gespräch mit Anna Schmidt (0301112222) das Gesprächs- und Notizfenster zu öffnen.", Balloons());
            ClickBalloon();
            Assert.True(StandIn.WaitFor(() => CallWindows() == 1));

            settings.onlyCRMNotification = true;
            settings.AutoSelectFirstContact = true;
            PbxEvent("b", CallEventState.Dialing, "0309999999");
            // An unknown number with onlyCRMNotification set gives the CRM text instead.
            Assert.Contains("Eingehender Anruf: Klicken Sie hier, um die CRM-Infos zu 0309999999 zu öffnen.", Balloons());

            settings.OpenCallWindow = true;
            // With OpenCallWindow set, a window opens on Dialing. OpenCallWindowOnAnswer delays it
            // until Connected, and an empty caller opens none.
            PbxEvent("c", CallEventState.Dialing, "0405556666");
            Assert.Equal(2, CallWindows());
            settings.OpenCallWindowOnAnswer = true;
            PbxEvent("d", CallEventState.Dialing, "0301112222");
            Assert.Equal(2, CallWindows());
            PbxEvent("d", CallEventState.Connected, "0301112222");
            Assert.Equal(3, CallWindows());
            PbxEvent("e", CallEventState.Dialing, "");
            Assert.Equal(3, CallWindows());
        }
    }
}

namespace CylaRio.Tests
{
    public class TorderelJobTests : ProgramTestBase
    {
        [Fact]
        public void Calls_GoToTorderel_AsTheFiltersSay_AndFromTheCallWindow()
        {
            Torderel();
            settings.AutoSendCallToTorderel = true;
            settings.AutoSendCallOnlyOnSddMatch = true;
            Start();
            // The filters change between events. "n" has no SDD match and internal "12" fails the
            // external filter, so neither is sent; "w" is expected both on Dialing and on
            // Connected.
            PbxEvent("a", CallEventState.Dialing, "0301112222");
            PbxEvent("n", CallEventState.Dialing, "0309999999");
            settings.AutoSendCallOnlyOnSddMatch = false;
            settings.AutoSendCallOnlyOnExternal = true;
            PbxEvent("i", CallEventState.Dialing, "12");
            settings.AutoSendCallOnlyOnExternal = false;
            settings.AutoSendCallOnlyOnAnswered = true;
            PbxEvent("w", CallEventState.Dialing, "0307777777");
            PbxEvent("w", CallEventState.Connected, "0307777777");
            settings.AutoSendCallToTorderel = false;
            PbxEvent("a", CallEventState.Connected, "0301112222");
            settings.OpenCallWindow = true;
            PbxEvent("c", CallEventState.Dialing, "0405556666");
            Form window = gui.Find("CallWindow");
            gui.Do(() => Gui.Controls(window).OfType<TextBox>().Single().Text = "Rückruf morgen");
            gui.Click(window, "An TORDEREL senden");

            // Removes the run prefix and keeps fields 1, 3, 5, 6 and 7 of each log line: id,
            // number, a 0 or 1 flag (0 for Dialing, 1 for Connected in the expected rows), contact
            // id, and note.
            string[] sent = Lines("torderel.log", 5).Select(l => l.Replace(run, "").Split(';')).Select(f => string.Join("|", f[1], f[3], f[5], f[6], f[7])).ToArray();
            Assert.Equal(new[] { "a|+49301112222|0|17|", "w|+49307777777|0||", "w|+49307777777|1||", "a|+49301112222|1|17|", "c|+49405556666|0|I-9|Rückruf morgen" }, sent);

            var rename = (PbxCallIdChangedEventHandler)typeof(PbxControllerFactory).GetField("callIdChangedEventHandler", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // After the rename, the repository must find the call, with its contact, under the new
            // id.
            rename(null, new CallIdChangedEvent(run + "c", run + "c2"));
            Assert.Equal("Praxis Nord", CallRepository.Instance.Get(run + "c2").Contact.Name);
        }

        [Fact]
        public void MasterData_ReadAndUploadedAtStart_RereadFromSettings()
        {
            Https();
            // An addressee without a number is expected to be left out of the uploaded CSV.
            Torderel(" --adressat '18;Ohne Nummer;'");
            settings.useTorderelPbContacts = true;
            settings.ConnectorId = "CONNECTOR-00001";
            Start();
            string upload = Lines("https.log", 1).Single();
            Assert.Contains("\"connector\": \"CONNECTOR-00001\"", upload);
            Assert.Contains("\"csv\": \"internal_id,display_name,family_name,given_name,phone\\n17,Anna Schmidt,Schmidt,Anna,WORK:030 1112222\\nI-9,Praxis Nord,Nord,Praxis,WORK:040 5556666\\n\"", upload);

            settings.ConnectorId = "CONNECTOR-001";
            Gui.ForgetBalloon();
            // Restarts the connection thread with a changed connector id; Lines waits in vain for
            // a second line, since no new upload is expected.
            Gui.Call(splash, "ConnectionStartThread");
            Assert.Single(Lines("https.log", 2));

            // Re-exports the master data with a different addressee, so "Stammdaten neu lesen"
            // must replace the old contacts with it and the institution.
            StandIn.Run("torderel.py", "--export-only --appdata " + Environment.GetEnvironmentVariable("XDG_CONFIG_HOME") + " --adressat '18;Bernd Meier;040 1234567'");
            Form window = gui.Do(() => { var w = new CylaRio.GUI.Settings(splash); w.Show(); return (Form)w; });
            Gui.ForgetBalloon();
            gui.Click(window, "Stammdaten neu lesen");
            Assert.True(StandIn.WaitFor(() => string.Join("|", ContactRepository.Instance.GetAllContacts().Select(c => c.Name)) == "Bernd Meier|Praxis Nord"));
        }
    }
}
