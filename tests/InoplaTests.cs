using System.IO;
using System.Linq;
using CylaRio.Domain;
using CylaRio.Inopla;
using Xunit;

namespace CylaRio.Tests
{
    public class InoplaTests
    {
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
                Prepared("secret").Dial("0301234567", "1");

                string entry = File.ReadAllLines(log).Single();
                Assert.Contains("\"a_destination\": \"0301112222\"", entry);
                Assert.Contains("\"b_destination\": \"0301234567\"", entry);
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
