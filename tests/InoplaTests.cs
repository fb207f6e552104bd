using System.IO;
using CylaRio.Domain;
using CylaRio.Inopla;
using Xunit;

namespace CylaRio.Tests
{
    public class InoplaTests
    {
        /// <summary>
        /// Prepares with fixed device id 4711 and own number 0301112222, so only the key differs
        /// between the tests.
        /// </summary>
        private static IPbxController Prepared(string key)
        {
            InoplaController controller = new InoplaController();
            controller.PrepareConnection("4711", key, "0301112222");
            return controller;
        }

        [Fact]
        public void Dial_PlacesClick2CallFromOwnNumber()
        {
            string log = Path.Combine(StandIn.TempDir(), "https.log");
            using (new StandIn("https_standin.py", "--log " + log + " --api-id 4711 --api-key secret"))
            {
                IPbxController pbx = Prepared("secret");
                pbx.Dial("0301234567", "1");
                pbx.Dial("+49301234567", "2");

                string[] entries = File.ReadAllLines(log);
                Assert.Contains("\"a_destination\": \"0301112222\"", entries[0]);
                Assert.Contains("\"b_destination\": \"0301234567\"", entries[0]);
                Assert.Contains("\"b_destination\": \"+49301234567\"", entries[1]);
            }
        }

        [Fact]
        public void Dial_WithWrongKey_ThrowsInoplaException()
        {
            string log = Path.Combine(StandIn.TempDir(), "https.log");
            using (new StandIn("https_standin.py", "--log " + log + " --api-id 4711 --api-key secret"))
            {
                Assert.Throws<InoplaException>(() => Prepared("wrong").Dial("0301234567", "1"));
                Assert.False(File.Exists(log));
            }
        }
    }
}
