using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace CylaRio.GUI
{
    /// <summary>
    /// Der globale Hotkey: ein verborgenes Fenster auf eigenem Thread meldet ihn bei Windows an und empfängt WM_HOTKEY.
    /// </summary>
    public static class HotKeyManager
    {
        private const int WM_HOTKEY = 0x312;

        public static event EventHandler<HotKeyEventArgs> HotKeyPressed;

        private static MessageWindow window;
        private static int lastId;

        [DllImport("user32", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        /// <summary>
        /// Meldet die Taste mit dem Namen key (etwa "F8") an und gibt die Id des Hotkeys zurück.
        /// </summary>
        public static int RegisterHotKey(string key)
        {
            Keys keys = (Keys)Enum.Parse(typeof(Keys), key, true);
            int id = Interlocked.Increment(ref lastId);
            MessageWindow target = Window();
            target.Invoke(new MethodInvoker(() => RegisterHotKey(target.Handle, id, 0, (uint)keys)));
            return id;
        }

        /// <summary>
        /// Kopiert die Markierung des aktiven Fensters in die Zwischenablage.
        /// </summary>
        public static void SendCtrlC()
        {
            SendKeys.SendWait("^c");
        }

        private static MessageWindow Window()
        {
            lock (typeof(HotKeyManager))
            {
                if (window == null)
                {
                    ManualResetEvent ready = new ManualResetEvent(false);
                    Thread thread = new Thread(() =>
                    {
                        window = new MessageWindow();
                        IntPtr handle = window.Handle;
                        ready.Set();
                        Application.Run();
                    }) { IsBackground = true, Name = "HotKeyThread" };
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                    ready.WaitOne();
                }
                return window;
            }
        }

        private class MessageWindow : Form
        {
            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_HOTKEY && HotKeyPressed != null)
                {
                    HotKeyPressed(null, new HotKeyEventArgs(m.LParam));
                }
                base.WndProc(ref m);
            }

            protected override void SetVisibleCore(bool value)
            {
                base.SetVisibleCore(false);
            }
        }
    }

    /// <summary>
    /// Der gedrückte Hotkey: lParam von WM_HOTKEY trägt die Modifizierer im unteren, die Taste im oberen Wort.
    /// </summary>
    public class HotKeyEventArgs : EventArgs
    {
        public readonly Keys Key;
        public readonly KeyModifiers Modifiers;

        public HotKeyEventArgs(IntPtr hotKeyParam)
        {
            uint param = (uint)hotKeyParam.ToInt64();
            Key = (Keys)((param & 0xffff0000) >> 16);
            Modifiers = (KeyModifiers)(param & 0x0000ffff);
        }
    }
}
