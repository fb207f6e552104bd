using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CylaRio.GUI;

namespace CylaRio.Tests
{
    /// <summary>
    /// Drives the client's windows as a user would: a UI thread with its own message loop, and the forms it shows.
    /// </summary>
    public sealed class Gui : IDisposable
    {
        private Form host;
        private readonly Thread thread;
        private readonly ApplicationContext loop = new ApplicationContext();

        public Gui()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            thread = new Thread(() =>
            {
                host = new Form();
                IntPtr handle = host.Handle;
                ready.Set();
                Application.Run(loop);
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
        }

        public T Do<T>(Func<T> f)
        {
            return (T)host.Invoke(f);
        }

        public void Do(Action a)
        {
            host.Invoke(a);
        }

        public void Later(Action a)
        {
            host.BeginInvoke(a);
        }

        /// <summary>The open form of that type, waiting up to five seconds for it; null if none opened.</summary>
        public Form Find(string typeName)
        {
            Form found = null;
            StandIn.WaitFor(() => (found = Do(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible))) != null);
            return found;
        }

        /// <summary>Clicks the button with that text on the form.</summary>
        public void Click(Form form, string text)
        {
            Do(() => Controls(form).OfType<Button>().First(b => b.Text == text).PerformClick());
        }

        public static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }

        /// <summary>
        /// Starts the program as Program.Main does it, behind the licence: StartSplash is built, the licence message
        /// answered with OK and the Settings window it opens closed with Abbrechen; then the clock that ends an
        /// unlicensed program is stopped and ConnectionStartThread started, as the licensed branch does.
        /// </summary>
        public StartSplash StartBehindLicence(string tel)
        {
            StartSplash splash = null;
            Later(() => { splash = new StartSplash(tel); splash.Show(); });
            Click(Find("MessageBoxForm"), "OK");
            Click(Find("Settings"), "Abbrechen");
            StandIn.WaitFor(() => splash != null && Do(() => splash.Visible == false));
            UIUtils.clientTimer.Stop();
            new Thread(() => Call(splash, "ConnectionStartThread")).Start();
            return splash;
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        public static object Field(object target, string field)
        {
            return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>A new settings file: every setting at its default.</summary>
        internal static CylaRio.GUI.Properties.Settings FreshSettings()
        {
            StandIn.NewAppData();
            CylaRio.GUI.Properties.Settings.Default.Reload();
            return CylaRio.GUI.Properties.Settings.Default;
        }

        /// <summary>Drops the handlers that earlier program instances left in the static factory, connector and hotkey.</summary>
        public static void ForgetHandlers()
        {
            foreach (string name in new[] { "callEventHandler", "callIdChangedEventHandler", "connectionStateHandler" })
            {
                typeof(PbxControllerFactory).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
            typeof(HotKeyManager).GetField("HotKeyPressed", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            ((System.Collections.IList)typeof(CylaRio.ITorderel.TorderelController).GetField("dialHandlers", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        }

        public void Dispose()
        {
            Do(() => { foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose(); loop.ExitThread(); });
            thread.Join(5000);
            ForgetBalloon();
        }

        /// <summary>
        /// Mono's theme closes the balloon still shown before it shows the next, and fails there (the close clears the
        /// field it then disposes): forget the shown one before an action that shows another.
        /// </summary>
        public static void ForgetBalloon()
        {
            object theme = typeof(Form).Assembly.GetType("System.Windows.Forms.ThemeEngine").GetProperty("Current", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
            theme.GetType().GetField("balloon_window", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy).SetValue(theme, null);
        }
    }
}
