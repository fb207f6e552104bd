/*
 * Gathers static helpers and shared state for the GUI: a call-prefix stripper, a licence check, a
 * machine fingerprint, SHA-256 hex helpers and a tray notification. IsLicenseValid calls
 * GetHardwareID, which fingerprints through GetHashString and GetHash, and hashes the user name
 * itself with CreateUserNameSha. It then asks two remote services over REST whether any of six
 * identifiers is licensed. The public static fields are process-wide state for other code; of
 * them, only callprefix is read here, by RemovePrefix.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Security.Cryptography;
using System.Windows.Forms;
using PhoneNumbers;
using CylaRio.Domain;
using System.Collections.Generic;
using RestSharp;
using NLog;
using System.Drawing;
using System.Timers;

namespace CylaRio.GUI
{
    public static class UIUtils
    {
        public static IPbxController ActivePbxController;
        public static int ActiveHotkeyID;
        /// <summary>
        /// 5*60*1000 is 300,000 ms, i.e. five minutes; the timer is only constructed here, not
        /// started.
        /// </summary>
        public static System.Timers.Timer clientTimer = new System.Timers.Timer(5*60*1000);
        private static Logger log = LogManager.GetLogger("UIUtils");
        public static List<KeyEventArgs> shortcutkeys = new List<KeyEventArgs>();
        /// <summary>
        /// Empty by default, in which case RemovePrefix returns its input unchanged, because every
        /// string starts with the empty string.
        /// </summary>
        public static string callprefix = String.Empty;
        public static string bindingkey = String.Empty;

        /// <summary>
        /// Strips one leading copy of callprefix; for example, with prefix "0", "0301" becomes
        /// "301", while "301" is returned as is.
        /// </summary>
        public static string RemovePrefix(string number)
        {
            if (number.StartsWith(UIUtils.callprefix))
                number = number.Substring(UIUtils.callprefix.Length);

            return number;
        }

        /// <summary>
        /// Hashes the name's ASCII bytes with SHA-256 and joins the 32 bytes as lowercase two-digit
        /// hex, giving 64 characters; GetHashString produces uppercase hex instead.
        /// </summary>
        private static string CreateUserNameSha(string userName)
        {
            SHA256Managed sha = new SHA256Managed();
            string userNameSha = String.Empty;

            foreach (Byte b in sha.ComputeHash(System.Text.Encoding.ASCII.GetBytes(userName)))
            {
                userNameSha += b.ToString("x2");
            }

            return userNameSha;
        }

        /// <summary>
        /// Returns true if any one of six remote checks answers true. Four are per-client lookups
        /// keyed by the two hardware IDs and by the lowercase and raw user-name hashes. The other
        /// two are licence-service lookups by client ID plus the lowercase or raw user name. Each
        /// response body must parse with bool.Parse, and any other body counts as false.
        /// </summary>
        public static bool IsLicenseValid(string clientID)
        {
            bool isLicensed = false;
            bool userNameLC = false;
            bool userName = false;
            bool hardwareIDLC = false;
            bool generalLicense = false;
            bool generalLicenseUserNameLC = false;

            string apiUri = "https://app.vendor.example";

            (string HardwareID, string HardwareIDLC) = GetHardwareID();

            string userNameRaw = System.Environment.UserName;
            string userNameLower = userNameRaw.ToLower();

            log.Debug("Hardware-ID: " + HardwareID);
            log.Debug("Hardware-ID-LC: " + HardwareIDLC);
            log.Debug("Client-ID: " + clientID);
            log.Debug("Username: " + userNameRaw);

            string userNameShaLC = CreateUserNameSha(userNameLower);
            string userNameSha = CreateUserNameSha(userNameRaw);

            string UriStringHardwareIDLC = apiUri + "/api/clients/" + clientID + "/validate/" + HardwareIDLC;
            string UriStringHardwareID = apiUri + "/api/clients/" + clientID + "/validate/" + HardwareID;
            string UriUserNameLC = apiUri + "/api/clients/" + clientID + "/validate/" + userNameShaLC;
            string UriUserName = apiUri + "/api/clients/" + clientID + "/validate/" + userNameSha;
            string UriGeneralLicense = "https://license-manager.vendor.example/api/license/v1/" + Uri.EscapeUriString(clientID) + "/" + Uri.EscapeUriString(userNameLower) + "/";
            string UriGeneralLicenseUserName = "https://license-manager.vendor.example/api/license/v1/" + Uri.EscapeUriString(clientID) + "/" + Uri.EscapeUriString(userNameRaw) + "/";

            Console.WriteLine(UriGeneralLicense);
            var HardwareIDLCUri = new Uri(UriStringHardwareIDLC);

            var clientHardwareIDLC = new RestClient(UriStringHardwareIDLC);
            var clientHardwareID = new RestClient(UriStringHardwareID);
            var clientUserNameLC = new RestClient(UriUserNameLC);
            var clientUserName = new RestClient(UriUserName);
            var clientGeneralLicense = new RestClient(UriGeneralLicense);
            var clientGeneralLicenseUserName = new RestClient(UriGeneralLicenseUserName);

            // Set before any request is sent; this is a process-wide setting, not limited to these
            // clients.
            ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            // The four client lookups share one try, so if any body fails to parse, all four flags
            // are reset to false, including ones already parsed successfully.
            try
            {
                string ULCValue = clientUserNameLC.Execute(new RestRequest()).Content;
                string userNameValue = clientUserName.Execute(new RestRequest()).Content;
                string hardwareIDValue = clientHardwareID.Execute(new RestRequest()).Content;

                hardwareIDLC = bool.Parse(clientHardwareIDLC.Execute(new RestRequest()).Content);
                isLicensed = bool.Parse(hardwareIDValue);
                userNameLC = bool.Parse(ULCValue);
                userName = bool.Parse(userNameValue);
            }
            catch
            {
                isLicensed = false;
                userName = false;
                userNameLC = false;
                hardwareIDLC = false;
            }
            // Each licence-service lookup has its own try, so one failing leaves the other result
            // intact.
            try
            {
                generalLicense = bool.Parse(clientGeneralLicense.Execute(new RestRequest()).Content);
            }
            catch
            {
                generalLicense = false;
            }

            try
            {
                generalLicenseUserNameLC = bool.Parse(clientGeneralLicenseUserName.Execute(new RestRequest()).Content);
            }
            catch
            {
                generalLicenseUserNameLC = false;
            }

            return isLicensed || userName || userNameLC || hardwareIDLC || generalLicense || generalLicenseUserNameLC;
        }

        /// <summary>
        /// Builds a fingerprint from the MAC address of the first interface reported as up, the
        /// machine name and the user name, and returns the SHA-256 hex of two spellings of it. If
        /// no interface is up, FirstOrDefault gives null, and the concatenation treats it as empty.
        /// Both strings are upper-cased before hashing.
        /// </summary>
        public static (string HardwareID, string HardwareIDLC) GetHardwareID()
        {
            string physicalDevAddresses = string.Empty;
            string physicalDevAddressesLC = string.Empty;

            string nicId = NetworkInterface.GetAllNetworkInterfaces()
                       .Where(nic => nic.OperationalStatus == OperationalStatus.Up)
                       .Select(nic => nic.GetPhysicalAddress().ToString())
                       .FirstOrDefault(); ;

            string machineName = Environment.MachineName;
            string userNameRaw = Environment.UserName;

            physicalDevAddresses = nicId + machineName + userNameRaw;
            physicalDevAddressesLC = nicId + machineName.ToLower() + userNameRaw.ToLower();
            return (GetHashString(physicalDevAddresses.ToUpper()), GetHashString(physicalDevAddressesLC.ToUpper()));
        }

        /// <summary>
        /// Hashes the UTF-8 bytes, unlike CreateUserNameSha, which uses ASCII; the algorithm
        /// instance is disposed after this one use.
        /// </summary>
        public static byte[] GetHash(string inputString)
        {
            using (HashAlgorithm algorithm = SHA256.Create())
                return algorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
        }

        /// <summary>
        /// Formats each byte as two uppercase hex digits, e.g. 0x0A becomes "0A", so a SHA-256
        /// result always yields 64 characters.
        /// </summary>
        public static string GetHashString(string inputString)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in GetHash(inputString))
                sb.Append(b.ToString("X2"));

            return sb.ToString();
        }

        public static void ShowMessage(string text)
        {
            // Creates a new tray icon on each call with a fixed balloon title; only the event
            // handlers below keep hold of it.
            NotifyIcon notification = new NotifyIcon
            {
                Icon = SystemIcons.Information,
                BalloonTipTitle = "pridania CLIENT",
                BalloonTipText = text,
                BalloonTipIcon = ToolTipIcon.Info,
                Visible = true
            };

            // The 2000 ms timeout is only a request; the system decides how long the balloon
            // actually shows.
            notification.ShowBalloonTip(2000);
            // The icon is hidden and disposed only once the balloon closes or is clicked, so it
            // stays in the tray until then.
            EventHandler hide = (sender, e) =>
            {
                NotifyIcon notify = (NotifyIcon)sender;
                notify.Visible = false;
                notify.Dispose();
            };
            notification.BalloonTipClosed += hide;
            notification.BalloonTipClicked += hide;
        }
	}
}
