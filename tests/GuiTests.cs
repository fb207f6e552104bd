using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CylaRio.Domain;
using CylaRio.FritzBox;
using CylaRio.GUI;
using CylaRio.Inopla;
using CylaRio.Webhook;
using Microsoft.Win32;
using Xunit;

namespace CylaRio.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Runs the real start path unlicensed. The step counter lets each timer tick act at most
        /// once per stage: first it confirms the client-ID message, then it reads the settings
        /// window and tray menu and clicks Beenden.
        /// </summary>
        [Fact]
        public void ProgramMain_Unlicensed_AsksForClientId_OpensSettings_AndBeendenEndsIt()
        {
            Gui.FreshSettings();
            Gui.ForgetHandlers();
            // Filled on the UI thread and read only after Join, so the test thread sees the list
            // only once the loop has ended.
            List<string> seen = new List<string>();
            Thread ui = new Thread(() =>
            {
                int step = 0;
                // The timer is created on the same thread that later runs Main's message loop, so
                // its ticks are dispatched by that loop, including while a modal box is open.
                System.Windows.Forms.Timer script = new System.Windows.Forms.Timer { Interval = 200 };
                script.Tick += (s, e) =>
                {
                    // Only visible forms count, so a box or window that is created but not yet
                    // shown is picked up on a later tick.
                    List<Form> open = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList();
                    // Matched by type name because the form is the program's own message box,
                    // whose text sits in a private field.
                    Form box = open.FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    Form settings = open.FirstOrDefault(f => f is CylaRio.GUI.Settings);
                    StartSplash splash = Application.OpenForms.OfType<StartSplash>().FirstOrDefault();
                    if (step == 0 && box != null)
                    {
                        seen.Add("message: " + Gui.Field(box, "msgbox_text"));
                        Gui.Controls(box).OfType<Button>().First(b => b.Text == "OK").PerformClick();
                        step++;
                    }
                    else if (step == 1 && settings != null && splash != null)
                    {
                        UIUtils.clientTimer.Stop();
                        seen.Add("settings: " + settings.Text);
                        ContextMenuStrip menu = (ContextMenuStrip)Gui.Field(splash, "CM_Menu");
                        seen.Add("menu: " + string.Join("|", menu.Items.Cast<ToolStripItem>().Select(i => i.Text)));
                        ((ToolStripMenuItem)Gui.Field(splash, "beendenToolStripMenuItem")).PerformClick();
                        step++;
                    }
                };
                script.Start();
                // Main is non-public and static, so it is reached by reflection. Invoke blocks
                // until Main returns after Beenden, and only then is the timer disposed.
                typeof(StartSplash).Assembly.GetType("CylaRio.GUI.Program")
                    .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new string[0] });
                script.Dispose();
            });
            // WinForms needs an STA thread. As a background thread it cannot keep the test process
            // alive if the loop hangs.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();

            // The 60-second Join is the only guard against a loop that never ends. The three
            // entries show that both stages ran once and in order.
            Assert.True(ui.Join(TimeSpan.FromSeconds(60)), "the message loop did not end");
            Assert.Equal(3, seen.Count);
            Assert.Contains("Bitte hinterlegen Sie jetzt Ihre Client-ID.", seen[0]);
            Assert.Equal("settings: Einstellungen", seen[1]);
            Assert.Equal("menu: Einstellungen||Hilfe/Info|Beenden", seen[2]);
            // A positive id means the global hotkey was registered during start.
            Assert.True(UIUtils.ActiveHotkeyID > 0);
            // The pbtel: link handler is expected in the current user's registry, pointing at the
            // assembly with the link passed as "%1".
            using (RegistryKey command = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Classes\pbtel\shell\open\command"))
            {
                Assert.Equal("\"" + typeof(StartSplash).Assembly.Location + "\" \"%1\"", command.GetValue(""));
            }
        }

        [Fact]
        public void InfoAndAlreadyRunning_SayWhatTheyShould()
        {
            using (Gui gui = new Gui())
            {
                // A controller shows its type name in the info box; null shows the "no PBX
                // connected" text.
                gui.Do(() => new Info(new WebhookController()).Show());
                gui.Do(() => new Info(null).Show());
                gui.Do(() => new AlreadyRunning().Show());

                // Each Info form is flattened to its control texts joined by "|", for example
                // product|Version x|Telefonanlage: WebhookController|OK.
                string[] infos = gui.Do(() => Application.OpenForms.OfType<Info>().Select(f => string.Join("|", Gui.Controls(f).Select(c => c.Text))).ToArray());
                string product = Application.ProductName + "|Version " + Application.ProductVersion + "|";
                Assert.Equal(product + "Telefonanlage: WebhookController|OK", infos[0]);
                Assert.Equal(product + "Keine Telefonanlage verbunden.|OK", infos[1]);
                Form running = gui.Find("AlreadyRunning");
                Assert.StartsWith(Application.ProductName + " läuft bereits.", gui.Do(() => Gui.Controls(running).First().Text));
                gui.Click(running, "OK");
                Assert.Null(gui.Do(() => Application.OpenForms.OfType<AlreadyRunning>().FirstOrDefault()));
            }
        }
    }

    public class SettingsTests
    {
        [Fact]
        public void SettingsWindow_ListsUserSettings_OkSaves_AbbrechenKeeps()
        {
            var settings = Gui.FreshSettings();
            using (Gui gui = new Gui())
            {
                Form window = gui.Do(() => { var w = new CylaRio.GUI.Settings(null); w.Show(); return (Form)w; });
                PropertyGrid grid = (PropertyGrid)Gui.Controls(window).First(c => c is PropertyGrid);
                // The siblings of the selected grid item are every property the grid lists at that
                // level.
                string[] listed = gui.Do(() => grid.SelectedGridItem.Parent.GridItems.Cast<GridItem>().Select(i => i.Label).ToArray());
                string[] userSettings = typeof(CylaRio.GUI.Properties.Settings).GetProperties()
                    .Where(p => p.IsDefined(typeof(System.Configuration.UserScopedSettingAttribute), false)).Select(p => p.Name).ToArray();
                // The count pins the settings class to 55 user-scoped properties. The comparison
                // is order-free because the grid sorts its items by its own rules.
                Assert.Equal(55, userSettings.Length);
                Assert.Equal(userSettings.OrderBy(n => n), listed.OrderBy(n => n));

                // The values are changed on the shared settings object, and OK is expected to save
                // them. A new Settings instance then rereads the stored values, including two the
                // test never set.
                settings.ClientID = "C-4711";
                settings.FritzBoxURL = "localhost";
                gui.Click(window, "OK");
                Assert.Equal(DialogResult.OK, window.DialogResult);

                var reread = new CylaRio.GUI.Properties.Settings();
                Assert.Equal("C-4711", reread.ClientID);
                Assert.Equal("localhost", reread.FritzBoxURL);
                Assert.Equal("F8", reread.BindingKey);
                Assert.Equal("Webhook", reread.PBX);

                window = gui.Do(() => { var w = new CylaRio.GUI.Settings(null); w.Show(); return (Form)w; });
                // Cancel must bring back the last saved ClientID, so the unsaved "verworfen" is
                // dropped.
                settings.ClientID = "verworfen";
                gui.Click(window, "Abbrechen");
                Assert.Equal("C-4711", settings.ClientID);
            }
        }
    }

    public class PbxControllerFactoryTests
    {
        /// <summary>
        /// The lock in each handler guards this list, because connection and call events can arrive
        /// on threads other than the test's.
        /// </summary>
        private readonly List<string> heard = new List<string>();

        /// <summary>
        /// xUnit creates a new instance per test, so each test clears the static handlers and
        /// registers a fresh set.
        /// </summary>
        public PbxControllerFactoryTests()
        {
            Gui.ForgetHandlers();
            PbxControllerFactory.AddCallEventHandler((s, e) => { lock (heard) heard.Add("call " + e.CallerNumber); });
            PbxControllerFactory.AddConnectionStateHandler((s, e) => { lock (heard) heard.Add("connected " + e.State); });
            PbxControllerFactory.AddCallIdChangedEventHandler((s, e) => { });
        }

        [Fact]
        public void UseFritzBox_GivesFritzBoxControllerWithTheHandlers()
        {
            var settings = Gui.FreshSettings();
            settings.UseFritzBox = true;
            settings.MeineNUM = "030 1234567";
            settings.FritzBoxURL = "localhost";
            using (StandIn monitor = new StandIn("fritzbox_monitor.py", "--port 1012"))
            {
                PbxControllerFactory.PrepareConnection();
                IPbxController pbx = PbxControllerFactory.GetController();
                Assert.IsType<FritzBoxController>(pbx);
                pbx.OpenConnection();
                Thread.Sleep(300);
                // The line carries the caller and then the called number; the handler records only
                // the caller.
                monitor.Send("0309876543 0301234567");
                // Waits for the connect event and the call only. The disconnect event arrives
                // after CloseConnection, which gives the three entries checked below.
                Assert.True(StandIn.WaitFor(() => { lock (heard) return heard.Count == 2; }));
                pbx.CloseConnection();
            }
            Assert.Equal(new[] { "connected True", "call 0309876543", "connected False" }, heard);
        }

        [Fact]
        public void PbxInoplaAndDefaultWebhook_DialThroughTheirServices()
        {
            var settings = Gui.FreshSettings();
            settings.deviceID = "4711";
            settings.WebhookAPIKEY = "secret";
            settings.MeineNUM = "0301112222";
            settings.pbWebhookServer = "localhost";
            // Both dial requests go into the same log, one per line: Inopla first, then the
            // webhook with its user:password auth.
            string log = Path.Combine(StandIn.TempDir(), "https.log");
            using (new StandIn("https_standin.py", "--log " + log + " --api-id 4711 --api-key secret"))
            {
                settings.PBX = "Inopla";
                PbxControllerFactory.PrepareConnection();
                Assert.IsType<InoplaController>(PbxControllerFactory.GetController());
                PbxControllerFactory.GetController().Dial("0301234567", "1");

                settings.PBX = "Webhook";
                settings.useWebhookExtendedSettings = true;
                settings.CallURLUser = "anna";
                settings.CallURLPassword = "geheim";
                PbxControllerFactory.PrepareConnection();
                Assert.IsType<WebhookController>(PbxControllerFactory.GetController());
                PbxControllerFactory.GetController().Dial("+49301234567", "2");
            }
            string[] lines = File.ReadAllLines(log);
            Assert.Equal("{\"service\": \"inopla\", \"a_destination\": \"0301112222\", \"b_destination\": \"0301234567\"}", lines[0]);
            Assert.Equal("{\"service\": \"webhook\", \"apikey\": \"secret\", \"deviceid\": \"4711\", \"number\": \"+49301234567\", \"auth\": \"anna:geheim\"}", lines[1]);
        }
    }
}
