using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CylaRio.Domain;
using CylaRio.GUI;

namespace CylaRio.Tests
{
    /// <summary>
    /// One program started behind the licence, with the stand-ins a test asks for; Beenden ends it.
    /// </summary>
    public abstract class ProgramTestBase : IDisposable
    {
        protected readonly Gui gui = new Gui();
        internal readonly CylaRio.GUI.Properties.Settings settings = Gui.FreshSettings();
        protected readonly string dir = StandIn.TempDir();
        protected readonly List<StandIn> standIns = new List<StandIn>();
        /// <summary>Prefixes the call ids of this test: the call repository lives as long as the process.</summary>
        protected readonly string run = Guid.NewGuid().ToString("N");
        protected StartSplash splash;

        protected ProgramTestBase()
        {
            // Points the program's browser output at a log in this test's directory.
            Environment.SetEnvironmentVariable("CYLARIO_BROWSER_LOG", Path.Combine(dir, "browser.log"));
            settings.pbWebhookServer = "localhost";
            settings.pbClientServer = "localhost";
            settings.FritzBoxURL = "localhost";
            settings.deviceID = "dev1";
            settings.WebhookAPIKEY = "key1";
        }

        protected StandIn Https()
        {
            return Add(new StandIn("https_standin.py", "--log " + Path.Combine(dir, "https.log")));
        }

        /// <summary>The numbers the webhook stand-in was asked to dial.</summary>
        protected string[] Dialled(int count)
        {
            // Takes the number out of a webhook log line by quote position. For {"service":
            // "webhook", "apikey": "...", "deviceid": "...", "number": "+49301234567", ...}, the
            // split puts the number at index 15.
            return Lines("https.log", count).Where(l => l.Contains("webhook")).Select(l => l.Split('"')[15]).ToArray();
        }

        /// <summary>TORDEREL with Anna (SDD, two numbers), an institution and more arguments.</summary>
        protected StandIn Torderel(string more = "")
        {
            settings.UseTORDEREL = true;
            return Add(new StandIn("torderel.py", "--log " + Path.Combine(dir, "torderel.log") + " --appdata " + Environment.GetEnvironmentVariable("XDG_CONFIG_HOME")
                + " --adressat '17;Anna Schmidt;030 1112222,0170 3334444' --institution 'I-9;Praxis Nord;040 5556666'" + more));
        }

        protected StandIn Add(StandIn standIn)
        {
            standIns.Add(standIn);
            return standIn;
        }

        /// <summary>Starts the program and waits until its PBX connection is up.</summary>
        protected void Start(string tel = null)
        {
            // Saved first, because the started program reads the stored settings.
            settings.Save();
            // Contacts, handlers and the active controller outlive each program run in this
            // process, so they are cleared before every start.
            ContactRepository.Instance.Clear();
            Gui.ForgetHandlers();
            UIUtils.ActivePbxController = null;
            splash = gui.StartBehindLicence(tel);
            // The 300 ms pause afterwards lets the start settle; the balloon shown on connecting
            // is then forgotten so it does not count among the test's balloons.
            StandIn.WaitFor(() => UIUtils.ActivePbxController != null);
            Thread.Sleep(300);
            Gui.ForgetBalloon();
        }

        protected object Private(string field)
        {
            return Gui.Field(splash, field);
        }

        /// <summary>An event as the PBX controller reports it, through the handlers the factory hands on.</summary>
        protected void PbxEvent(string id, CallEventState state, string caller, string called = "0301234567")
        {
            // Reads the factory's private static handler, so events take the same path as events
            // from a real controller.
            var handler = (PbxCallEventHandler)typeof(PbxControllerFactory).GetField("callEventHandler", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Gui.ForgetBalloon();
            // The id gets the run prefix, because the call repository lives for the whole process
            // and other tests reuse the same ids.
            handler(null, new CallEvent(run + id, state.ToString(), DateTime.Now, called, "", caller, ""));
        }

        protected string[] Lines(string name, int count)
        {
            string path = Path.Combine(dir, name);
            // Waits until the file holds at least count lines, then 200 ms more for late writes.
            // Gives an empty array if the file never appears.
            StandIn.WaitFor(() => File.Exists(path) && File.ReadAllLines(path).Length >= count);
            System.Threading.Thread.Sleep(200);
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        /// <summary>The title and text of the balloons shown so far.</summary>
        protected string[] Balloons()
        {
            return gui.Do(() => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "BalloonWindow")
                .Select(f => Gui.Field(f, "title") + ": " + Gui.Field(f, "text")).ToArray());
        }

        protected void ClickBalloon()
        {
            NotifyIcon tray = (NotifyIcon)Gui.Field(splash, "TrayIcon");
            // Invoked through Later, because the click can open a window whose call must not block
            // the test.
            gui.Later(() => typeof(NotifyIcon).GetMethod("OnBalloonTipClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tray, new object[] { EventArgs.Empty }));
        }

        protected void Beenden()
        {
            gui.Do(() => ((ToolStripMenuItem)Gui.Field(splash, "beendenToolStripMenuItem")).PerformClick());
        }

        public void Dispose()
        {
            // Beenden only if the program is still running, because a test may have ended it
            // already.
            if (splash != null && !splash.IsDisposed)
            {
                Gui.ForgetBalloon();
                Beenden();
            }
            gui.Dispose();
            standIns.ForEach(s => s.Dispose());
        }
    }
}
