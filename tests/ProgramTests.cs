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
    [Collection("0 runs first: dial from a link")]
    public class LinkDialTests : ProgramTestBase
    {
        [Fact]
        public void PbtelLink_AtStartAndThroughThePipe_IsDialled()
        {
            Https();
            Start("pbtel://0301234567");
            Assert.Equal(new[] { "0301234567" }, Dialled(1));

            foreach (string link in new[] { "pbtel://", "pbtel://0307654321" })
            {
                Thread.Sleep(500);
                using (NamedPipeClientStream pipe = new NamedPipeClientStream("pridaniaCLIENTPipeToSingleton"))
                {
                    pipe.Connect(5000);
                    new StreamWriter(pipe) { AutoFlush = true }.WriteLine(link);
                }
            }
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
                Thread sta = new Thread(() => Clipboard.SetText(clip));
                sta.SetApartmentState(ApartmentState.STA);
                sta.Start();
                sta.Join();
                Gui.ForgetBalloon();
                Control window = (Control)typeof(HotKeyManager).GetField("window", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                Message hotkey = Message.Create(window.Handle, 0x312, IntPtr.Zero, (IntPtr)((int)Keys.F8 << 16));
                window.Invoke(new MethodInvoker(() => window.GetType().GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { hotkey })));
            }
            Assert.Equal(new[] { "00049301234567" }, Dialled(1));
            Assert.Contains(Balloons(), b => b.EndsWith("Telefonnummer kein Anschluss ist ungültig."));
        }
    }
}
