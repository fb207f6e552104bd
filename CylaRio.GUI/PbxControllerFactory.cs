/*
 * Collects call, call-id and connection handlers in static delegates. PrepareConnection then
 * builds one controller from the application settings (FritzBox, Inopla or webhook), gives it
 * those handlers and stores it for GetController. Handlers must be added before PrepareConnection,
 * because ones added later never reach the controller already built. GetController returns null
 * until PrepareConnection has run.
 */
using System;
using CylaRio.Domain;
using CylaRio.FritzBox;
using CylaRio.Inopla;
using CylaRio.Webhook;

namespace CylaRio.GUI
{
    /// <summary>
    /// Baut aus den Einstellungen den Controller der gewählten Telefonanlage und gibt ihm die Handler weiter.
    /// </summary>
    public static class PbxControllerFactory
    {
        private static PbxCallEventHandler callEventHandler;
        private static PbxCallIdChangedEventHandler callIdChangedEventHandler;
        private static PbxConnectionStateHandler connectionStateHandler;
        private static IPbxController controller;

        public static void AddCallEventHandler(PbxCallEventHandler handler)
        {
            // Handlers are combined into one multicast delegate; adding the same handler twice
            // makes it run twice.
            callEventHandler += handler;
        }

        public static void AddCallIdChangedEventHandler(PbxCallIdChangedEventHandler handler)
        {
            callIdChangedEventHandler += handler;
        }

        public static void AddConnectionStateHandler(PbxConnectionStateHandler handler)
        {
            connectionStateHandler += handler;
        }

        /// <summary>
        /// FritzBox, wenn UseFritzBox gesetzt ist; sonst je nach PBX Inopla oder der Webhook.
        /// </summary>
        public static void PrepareConnection()
        {
            // Settings are read on each call, so preparing again picks up changed settings.
            Properties.Settings settings = Properties.Settings.Default;
            IPbxController prepared;

            // UseFritzBox takes precedence over the PBX setting.
            if (settings.UseFritzBox)
            {
                FritzBoxController fritzBox = new FritzBoxController();
                fritzBox.PrepareConnection(settings.MeineNUM, settings.countryCode, settings.FritzBoxURL);
                prepared = fritzBox;
            }
            else if (settings.PBX.Equals("Inopla"))
            {
                InoplaController inopla = new InoplaController();
                inopla.PrepareConnection(settings.deviceID, settings.WebhookAPIKEY, settings.MeineNUM);
                prepared = inopla;
            }
            else
            {
                // Unless the user's own URL is used, the URL is built from the webhook server, API
                // key and device id and ends in the literal #tel#.
                string callUrl = settings.useOwnCallURL ? settings.CallURL
                    : string.Format("https://{0}/call/{1}/{2}/#tel#", settings.pbWebhookServer, settings.WebhookAPIKEY, settings.deviceID);
                WebhookController webhook = new WebhookController();
                // With extended settings off, user and password are passed as empty strings.
                webhook.PrepareConnection(callUrl,
                    settings.useWebhookExtendedSettings ? settings.CallURLUser : string.Empty,
                    settings.useWebhookExtendedSettings ? settings.CallURLPassword : string.Empty);
                prepared = webhook;
            }

            // If no handler was added, the delegate is null and null is passed on.
            prepared.AddCallEventHandler(callEventHandler);
            prepared.AddCallIdChangedEventHandler(callIdChangedEventHandler);
            prepared.AddConnectionStateHandler(connectionStateHandler);
            // Stored only after the handlers are attached; a second call replaces the stored
            // controller.
            controller = prepared;
        }

        public static IPbxController GetController()
        {
            return controller;
        }
    }
}
