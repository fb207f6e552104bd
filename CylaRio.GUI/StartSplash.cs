/*
 * Runs a hidden start form that owns the tray icon and connects the phone system, the TORDEREL
 * connector and the user. The constructor applies the settings and subscribes to PBX and TORDEREL
 * events. If the license is valid, it starts a background thread that reads TORDEREL master data,
 * uploads it as CSV, opens the connections and dials any link passed at startup. Each PBX call
 * event goes through CallEventHandler, which normalises the numbers, updates the stored call, may
 * open a CRM URL, picks a contact, forwards the call to TORDEREL and notifies the user and
 * subscribers. Dial requests come from a global hotkey that reads the clipboard, from TORDEREL,
 * and from pbtel, tel or callto links, which arrive as a startup argument or over a named pipe.
 * The handlers share the PbxController field and the UIUtils statics, and LastCall and LastCallURL
 * carry a call from its balloon to the balloon click.
 */
using System;
using System.Windows.Forms;
using System.Timers;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;
using CylaRio.Domain;
using CylaRio.Service;
using CylaRio.ITorderel;
using CylaRio.IStarface;
using CylaRio.FritzBox;
using CylaRio.Webhook;
using System.Linq;
using System.IO.Pipes;
using Microsoft.Win32;
using System.IO;
using System.Net;
using System.Reflection;
using PhoneNumbers;
using System.Drawing;
using System.Collections;
using System.Threading.Tasks;
using RestSharp;

namespace CylaRio.GUI
{
    public class StartSplash : Form 
    {
        /// <summary>
        /// Set after the first connection-loss warning and cleared when the connection is back, so
        /// a series of drop events produces only one warning.
        /// </summary>
        [DefaultValue(false)]
        private bool UserKnowsAboutBadConnection { get; set; }
        
        /// <summary>
        /// Shared by the constructor and CallEventHandler to parse numbers against the region in
        /// the countryCode setting.
        /// </summary>
        private PhoneNumbers.PhoneNumberUtil phoneUtil = PhoneNumbers.PhoneNumberUtil.GetInstance();

        /// <summary>
        /// Multicast delegate built by AddCallSubscriber and RemoveCallSubscriber; it is invoked at
        /// the end of CallEventHandler, and only for events that are not filtered out earlier.
        /// </summary>
        private CallSubscribers AlertCallSubscribers;

        /// <summary>
        /// Controller for the current PBX connection. OpenPbxConnection replaces it, and the dial,
        /// drop, link and shutdown paths use it.
        /// </summary>
        private IPbxController PbxController;

        /// <summary>
        /// The call shown in the most recent call balloon, kept so a click on that balloon can open
        /// it; it is cleared after the click.
        /// </summary>
        private Call LastCall;
        /// <summary>
        /// URL built for the most recent call, opened on a balloon click when only CRM
        /// notifications are enabled; it is string.Empty when no URL applied.
        /// </summary>
        private string LastCallURL;

        /// <summary>
        /// Link passed on the command line, held until ConnectionStartThread has opened the PBX
        /// connection and can dial it.
        /// </summary>
        string telFromOpening;

        private System.ComponentModel.IContainer components;
        private NotifyIcon TrayIcon;
        private ContextMenuStrip CM_Menu;
        private ToolStripMenuItem einstellungenToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripMenuItem hilfeInfoToolStripMenuItem;
        private ToolStripMenuItem beendenToolStripMenuItem;

        public StartSplash(string tel)
        {
            InitializeComponent();


            
            // Builds the international prefix for the configured region, for example region "DE"
            // gives country code 49 and so "+49"; the result is stored in a static for the domain
            // PhoneNumber type.
            string countryPrefix = "+" + phoneUtil.GetCountryCodeForRegion(Properties.Settings.Default.countryCode).ToString();

            Console.WriteLine("COUNTRY_PREFIX " + countryPrefix);

            if (!countryPrefix.Equals(string.Empty))
            {
                CylaRio.Domain.PhoneNumber.countryCode = countryPrefix;
            }

            // Empty settings leave the UIUtils defaults for the outside-line prefix and the hotkey
            // binding in place.
            if (!Properties.Settings.Default.Amts.Equals(string.Empty))
            {
                UIUtils.callprefix = Properties.Settings.Default.Amts;
            }
            if (!Properties.Settings.Default.BindingKey.Equals(string.Empty))
            {
                UIUtils.bindingkey = Properties.Settings.Default.BindingKey;
            }
     

            // A click on any balloon from this icon reaches OpenCallWindowFromBalloon, which does
            // nothing unless LastCall is set.
            TrayIcon.BalloonTipClicked += new EventHandler(OpenCallWindowFromBalloon);

            // The handlers are registered with the factory before any connection is opened, so no
            // early state or call event can be missed.
            PbxControllerFactory.AddConnectionStateHandler(new PbxConnectionStateHandler(ConnectionStateUpdate));
            PbxControllerFactory.AddCallEventHandler(new PbxCallEventHandler(CallEventHandler));
            PbxControllerFactory.AddCallIdChangedEventHandler(new PbxCallIdChangedEventHandler(CallIdChangedEventHandler));

            TorderelController.AddDialHandler(new DialHandler(DialFromTorderel));

            // With no valid client ID, the connection thread is not started and the settings
            // window opens instead; the timer handler ends the process if the ID is still invalid
            // when it fires.
            if (!UIUtils.IsLicenseValid(Properties.Settings.Default.ClientID))
            {
                MessageBox.Show(this, "Bitte hinterlegen Sie jetzt Ihre Client-ID.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                UIUtils.clientTimer.Start();
                UIUtils.clientTimer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);

                Settings settings = new Settings(this);
                settings.Show();
            } else { 
                // Connecting runs on a separate thread so that reading master data and opening the
                // connections does not block the UI thread that shows the splash.
                new Thread(new ThreadStart(this.ConnectionStartThread)).Start();
            }

            HotKeyManager.HotKeyPressed +=new EventHandler<HotKeyEventArgs>(HotKeyManager_HotKeyPressed);
            // The returned ID is kept in UIUtils so the active registration can be found again
            // later.
            UIUtils.ActiveHotkeyID = HotKeyManager.RegisterHotKey(UIUtils.bindingkey);

            // Only ConnectionStartThread reads this value, so when the license check fails the
            // link passed at startup is not dialled.
            telFromOpening = tel;
            // Runs on every start, so the link-handler registration always points to the current
            // executable path.
            createRegistryEntries();
            startPipeserver();
        }

        /// <summary>
        /// Re-reads TORDEREL master data on a background thread and returns at once; without
        /// UseTORDEREL it does nothing.
        /// </summary>
        public void ManuallyDataSync()
        {
            new Thread(() =>
            {
                Thread.CurrentThread.Name = "ManuallyDataSyncThread";

                try
                {
                    if (Properties.Settings.Default.UseTORDEREL )
                    {
                        // Cleared first so contacts removed from TORDEREL do not stay cached.
                        ContactRepository.Instance.Clear();
                        UpdateTorderelStammdaten();
                    }
                  

                }
                catch (NullReferenceException nRefException)
                {
                    // A NullReferenceException during the sync closes the whole form on the UI
                    // thread.
                    if (this != null)
                    {
                        Program.InvokeIfRequired(this, new MethodInvoker(Close));
                    }
                }

            }).Start();
        }
        /// <summary>
        /// Static Elapsed handler for the client-ID timer; it ends the process as soon as a tick
        /// finds the stored ID still invalid.
        /// </summary>
        private static void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!UIUtils.IsLicenseValid(Properties.Settings.Default.ClientID))
            {
                Application.ExitThread();
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Thread body started by the constructor. It ends by dialling the startup link and
        /// clearing it, so the link is dialled at most once.
        /// </summary>
        private void ConnectionStartThread()
        {
            Thread.CurrentThread.Name = "ConnectionThread";

            try
            {
                // Order matters: contacts are read before they are uploaded, and before TORDEREL can
                // send dial requests.
                if (Properties.Settings.Default.UseTORDEREL)
                {
                    UpdateTorderelStammdaten();
                    SyncTorderelStammdaten();
                    OpenTorderelConnection();
                }
                    
                
                // The grey icon shows that no connection is up yet; ConnectionStateUpdate switches
                // it to the normal logo when the PBX reports the connection as established.
                TrayIcon.Icon = Properties.Resources.pb_logo_grey_64_64;
                OpenPbxConnection();

                handleCallByArgs(telFromOpening);
                telFromOpening = null;
            }
            catch (NullReferenceException nRefException)
            {
                if (this != null)
                {
                    Program.InvokeIfRequired(this, new MethodInvoker(Close));
                }
            }
        }


        /// <summary>
        /// Uploads the cached contacts as CSV, but only when TORDEREL contacts should be shared and
        /// the connector ID has at least 14 characters.
        /// </summary>
        private void SyncTorderelStammdaten()
        {
            if (Properties.Settings.Default.useTorderelPbContacts && Properties.Settings.Default.ConnectorId.Length >= 14)
            {
                List<Contact> contacts = ContactRepository.Instance.GetAllContacts();

                using (var ms = new MemoryStream())
                using (var writer = new StreamWriter(ms))
                {
                    // Header row; each data row below has the same five columns in the same order.
                    var line = "internal_id,display_name,family_name,given_name,phone";
                    writer.WriteLine(line);
                    writer.Flush();
                    foreach (Contact contact in contacts)
                    {
                        // Splits on single spaces: the last word becomes the family name and the
                        // rest the given name, for example "Anna Maria Schmidt" gives "Schmidt"
                        // and "Anna Maria"; a one-word name has an empty given name.
                        var nameParts = contact.Name.Split(' ');
                        // Contacts from the TORDEREL web service are identified by their
                        // institutionId, and all other contacts by their own Id.
                        var internalId = contact.Source == CallDataSource.TorderelWebservice ? contact.institutionId : contact.Id.ToString();
                        var combinedName = contact.Name;
                        string surName;
                        string givenName;
                        if (nameParts.Length >= 2)
                        {
                            surName = nameParts.Last();
                            givenName = string.Join(" ", nameParts.Take(nameParts.Length - 1).ToArray());
                        }
                        else
                        {
                            if (nameParts.Length != 1)
                            {
                                continue;
                            }
                            surName = nameParts[0];
                            givenName = "";
                        }

                        // A contact without a phone number has nothing to dial and is skipped.
                        if (contact.PhoneNumbers.Count == 0)
                        {
                            continue;
                        }
                        // Only the first stored number is exported, with a WORK: type marker in
                        // front of it.
                        var phone = "WORK:" + contact.PhoneNumbers.First().ToString();
                        // Commas are removed from the ID and the name fields because the comma
                        // separates the CSV columns; the phone field is not cleaned.
                        var charactersToReplace = new[] { "," };
                        foreach (var character in charactersToReplace)
                        {
                            internalId = internalId.Replace(character, string.Empty);
                            combinedName = combinedName.Replace(character, string.Empty);
                            surName = surName.Replace(character, string.Empty);
                            givenName = givenName.Replace(character, string.Empty);
                        }
                        var newLine = string.Format("{0},{1},{2},{3},{4}", internalId, combinedName, surName, givenName, phone);
                        // Write to the file
                        writer.WriteLine(newLine);
                        writer.Flush();
                    }

                    // The CSV is sent as the in-memory bytes, named after the connector ID, to
                    // contacts/torderel/{connectorId} on the configured server.
                    var csvBytes = ms.ToArray();
                    var connectorId = Properties.Settings.Default.ConnectorId;
                    var client = new RestClient("https://"+Properties.Settings.Default.pbClientServer+"/");
                    var request = new RestRequest("contacts/torderel/"+connectorId, Method.POST);
                    request.AddFile("file", csvBytes, connectorId, null);

                    // Execute the request and retrieve the response
                    var response = client.Execute(request);
                    Console.WriteLine("Repsone" + response.Content.ToString());
                }
            }
        }


        /// <summary>
        /// Initializes the SDD server source and then the web service source. A missing file shows
        /// an error dialog, and any other exception passes to the caller.
        /// </summary>
        private void UpdateTorderelStammdaten()
        {
            NotifyUserInfo("TORDEREL-Stammdaten werden gelesen...");

            StammdatenService stammdaten = new StammdatenService();

            try
            {
                stammdaten.Initialize(CallDataSource.TorderelSddServer);
                stammdaten.Initialize(CallDataSource.TorderelWebservice);
            }
            catch (System.IO.FileNotFoundException Ex)
            {
                NotifyUserError("Der Stammdatendienst von TORDEREL ist nicht verfügbar oder konnte nicht geöffnet werden.");
            }
        }


        /// <summary>
        /// Global hotkey handler that dials the number in the current text selection. It simulates
        /// Ctrl+C and waits 100 ms for the clipboard to be updated before reading it.
        /// </summary>
        public static void HotKeyManager_HotKeyPressed(object sender, HotKeyEventArgs e)
        {
            HotKeyManager.SendCtrlC();

            System.Threading.Thread.Sleep(100);

            Exception threadEx = null;

            string clipdata = string.Empty;

            // The clipboard is read on a separate STA thread because Windows Forms clipboard
            // access needs a single-threaded apartment; Join blocks until the read has finished.
            System.Threading.Thread staThread = new System.Threading.Thread(
              delegate ()
              {
                  try
                  {
                      object data = Clipboard.GetDataObject().GetData(typeof(System.String));
                      clipdata = data.ToString();
                     
                  }
                  catch (Exception ex)
                  {
                      threadEx = ex;
                  }
              });
            staThread.SetApartmentState(ApartmentState.STA);
            staThread.Start();
            staThread.Join();

            PhoneNumberUtil phoneUtil = PhoneNumberUtil.GetInstance();

            try
            {
                // If the clipboard read failed, clipdata stays empty, Parse throws, and the user
                // gets the invalid-number message.
                PhoneNumbers.PhoneNumber europeanNumberProto = phoneUtil.Parse(clipdata, Properties.Settings.Default.countryCode);
                string nummer = phoneUtil.Format(europeanNumberProto, PhoneNumberFormat.E164);

                // With an outside-line prefix, the E.164 "+" becomes "00". For example, "030
                // 1234567" in region DE gives "+49301234567", and with prefix "0" the dialled
                // string is "00049301234567".
                if(UIUtils.callprefix.Length > 0)
                {
                    nummer = UIUtils.callprefix + nummer;
                    nummer = nummer.Replace("+", "00");
                }

                UIUtils.ShowMessage("Wähle: " + nummer);
                // The second argument, "1", is passed as the call ID; the clipboard dial has no
                // other ID to give.
                UIUtils.ActivePbxController.Dial(nummer, "1");
            }
            catch (WebhookException e2)
            {
                // The WebhookException clause is listed before the general one so webhook dial
                // failures get their own message.
                UIUtils.ShowMessage("Fehler bei dem wählen mit Webhook.");
            }
            catch (Exception e1){
            Console.WriteLine(e1.ToString());
             UIUtils.ShowMessage("Telefonnummer "+clipdata+" ist ungültig.");
            }
            
        }

        /// <summary>
        /// Closes any existing connection, checks the TAPI setting, and opens a new connection
        /// through the factory. Runs on the connection thread and again after the settings dialog
        /// closes with OK.
        /// </summary>
        private void OpenPbxConnection()
        {
            // Alte Verbindung aufräumen
            if (PbxController != null)
            {
                PbxController.CloseConnection();
                PbxController = null;
            }

            // Prüfen, ob die Grundeinstellungen vorhanden sind
            if (Properties.Settings.Default.UseTapiLine && Properties.Settings.Default.SelectedTapiLine.Equals(string.Empty))
            {
                NotifyUserError("Bitte konfigurieren Sie den Client, bevor er verwendet werden kann.");
                // The method returns here without updating UIUtils.ActivePbxController.
                ShowSettings();
                return;
            }

            // Verbindung im Thread öffnen
            try
            {
                PbxControllerFactory.PrepareConnection();
                // If OpenConnection then throws one of the caught exceptions, this controller
                // stays assigned and is still published below, so later dials go to it.
                PbxController = PbxControllerFactory.GetController();
                PbxController.OpenConnection();
            }
            catch (StarfaceConnectionException e)
            {
                NotifyUserError("Verbindung derzeit nicht möglich. Bitte prüfen Sie Ihre Zugangsdaten in den Einstellungen.");
            }
            catch (StarfaceConnectionUnlicensedException e)
            {
                NotifyUserError("Die Verbindung ist nicht lizensiert. Bitte kaufen Sie weitere Lizenzen, um das Produkt an mehr Arbeitsplätzen einzusetzen.");
            }
            catch (FritzBoxException e)
            {
                NotifyUserWarning("Verbindung zur FritzBox fehlgeschlagen.");
            }

            // The hotkey handler dials through this static rather than through the field.
            UIUtils.ActivePbxController = PbxController;
        }

        private void OpenTorderelConnection()
        {
            try
            {
                // Any failure is shown to the user in a plain message box and does not stop the
                // PBX connection from opening afterwards.
                TorderelController.OpenConnections();               
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
            }
        }

        /// <summary>
        /// Switches the tray icon between the grey and the normal logo. A successful state also
        /// resets the warning flag, so the next drop warns again.
        /// </summary>
        private void ConnectionStateUpdate(Object sender, ConnectionEventArgs e)
        {
            // Zustand, dass alles in Ordnung ist
            if (e.State == true)
            {
                Program.InvokeIfRequired(this, new MethodInvoker
                (delegate ()
                {
                    TrayIcon.Icon = Properties.Resources.pb_logo_64_64;
                }));

                NotifyUserInfo("Die Verbindung wurde aufgebaut.");
                UserKnowsAboutBadConnection = false;
                return;
            }

            // Wenn der Nutzer bereits über einen Verbindugnsfehler informiert wurde, dann auch keine weiteren Nachrichten senden
            if (!UserKnowsAboutBadConnection)
            {
                Program.InvokeIfRequired(this, new MethodInvoker
                (delegate ()
                {
                    TrayIcon.Icon = Properties.Resources.pb_logo_grey_64_64;
                }));
                 
                NotifyUserWarning("Die Verbindung ist unterbrochen. Es wird automatisch versucht, die Verbindung wieder herzustellen.");
                UserKnowsAboutBadConnection = true;
            }
        }

        /// <summary>
        /// Central handler for PBX call events. It normalises both numbers, merges the event into
        /// the stored call, then applies the filters, URL opening, contact choice, TORDEREL
        /// transfer, notification and subscriber steps in that order. An early return skips all the
        /// steps after it.
        /// </summary>
        private void CallEventHandler(Object sender, CallEvent e)
        {
            CallService cs = new CallService(Properties.Settings.Default.ResetCallTimeOnTransfer, Properties.Settings.Default.UseStarfaceConnection);
            Call thisCall;

            try
            {
                // The configured prefix is added first and then removed again by
                // UIUtils.RemovePrefix before the numbers are parsed.
                e.CallerNumber = Properties.Settings.Default.prefix + e.CallerNumber;
                e.CalledNumber = Properties.Settings.Default.prefix + e.CalledNumber;

                if (e.CallerNumber != null)
                {
                    e.CallerNumber = UIUtils.RemovePrefix(e.CallerNumber);
                }
                if (e.CalledNumber != null)
                {
                    e.CalledNumber = UIUtils.RemovePrefix(e.CalledNumber);
                }

                // Both numbers are normalised to E.164 using the configured region; a number that
                // will not parse, such as an anonymous caller's, throws a NumberParseException.
                PhoneNumbers.PhoneNumber europeanNumberProto = phoneUtil.Parse(e.CallerNumber, Properties.Settings.Default.countryCode);
                e.CallerNumber = phoneUtil.Format(europeanNumberProto, PhoneNumbers.PhoneNumberFormat.E164);

                PhoneNumbers.PhoneNumber europeanNumberProto2 = phoneUtil.Parse(e.CalledNumber, Properties.Settings.Default.countryCode);
                e.CalledNumber = phoneUtil.Format(europeanNumberProto2, PhoneNumbers.PhoneNumberFormat.E164);

                // The returned call carries flags such as WasShownToUser and IsTransmitted, which
                // this handler reads and sets across the successive events of one call.
                thisCall = cs.UpdateOrInsert(e);
            }
            catch (Exception Ex) when (Ex is InvalidOperationException || Ex is NumberParseException)
            {
                // Rufnummer, um die es sich nicht lohnt, eine Fenster zu öffnen.
                return;
            }
            if (Properties.Settings.Default.IgnoreInternalCalls && thisCall.IsInternal)
            {
                // Interne Rufnummer wird nicht behandelt
                return;
            }

            if (Properties.Settings.Default.ShowBrowserPopupOnIncomingCall)
            {
                
                // These returns end the handler completely, so for the filtered states no TORDEREL
                // transfer, notification or subscriber call takes place either.
                if (Properties.Settings.Default.openOnAccept)
                {
                    if(e.State==CallEventState.Connected || e.State == CallEventState.Transferred)
                    {
                        return;
                    }
                }
                if (!Properties.Settings.Default.enableOpenURLOutgoing)
                {
                    if (e.State == CallEventState.Ringing || e.State==CallEventState.CallIdChanged)
                    {
                        return;
                    }
                }
            }
          
            // The URL is opened at most once per call; a Ringing event qualifies only when
            // enableOpenURLOutgoing is set.
            if (!thisCall.WasShownToUser && Properties.Settings.Default.ShowBrowserPopupOnIncomingCall && (e.State != CallEventState.Ringing || Properties.Settings.Default.enableOpenURLOutgoing))
            { 
                string url = string.Empty;
                Console.WriteLine("openTab");
                if (Properties.Settings.Default.openPbContacts)
                {

                    // The number is escaped with Uri.EscapeDataString, so a leading "+" becomes
                    // "%2B" in the query string.
                    url = "https://app.pridania.io/calls/cti.jsp?callerNumber="+ Uri.EscapeDataString(thisCall.Number.Number)+ "&connectorID=" + Properties.Settings.Default.ConnectorId + "&clientID=" + Properties.Settings.Default.ClientID;
                }
                else if (Properties.Settings.Default.openURL)
                {
                    url = Properties.Settings.Default.urlToOpen;

                    // The #salesforce# placeholder is replaced by the Base64 of a UTF-8 JSON
                    // search definition whose term is the call number.
                    if(url.Contains("#salesforce#")){
                        string salesforceData = "{\"componentDef\":\"forceSearch:search\",\"attributes\":{\"term\":\"" + thisCall.Number.Number + "\",\"scopeMap\":{\"type\":\"TOP_RESULTS\"},\"context\":{\"disableSpellCorrection\":false,\"SEARCH_ACTIVITY\":{\"term\":\"" + thisCall.Number.Number + "\"}}}}";
                        var base64EncodedBytes = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(salesforceData));
                        url = url.Replace("#salesforce#", base64EncodedBytes);
                    }
                    // #tel# is replaced after #salesforce#, so the Base64 text is never affected
                    // by this replacement.
                    url = url.Replace("#tel#",Uri.EscapeDataString(thisCall.Number.Number));

                }
                LastCallURL = url;
                // With onlyCRMNotification set, the URL is only stored here and is opened later by
                // a balloon click.
                if (url != string.Empty && !Properties.Settings.Default.onlyCRMNotification)
                {
                    try
                    {
                        // Silent mode sends an HTTP GET and discards the response; otherwise
                        // Process.Start opens the URL with the system's default handler.
                        if (Properties.Settings.Default.openURLSilent)
                        {
                            using (WebClient wc = new WebClient())
                            {
                                wc.DownloadString(url);
                            }
                        }
                        else
                        {
                            Process.Start(url);
                        }
                        // Set only when the URL was opened, so the balloon or call window below
                        // still appears for this call when opening failed.
                        thisCall.WasShownToUser = true;
                    }
                    catch (NullReferenceException refException)
                    {
                        Console.WriteLine("Exception when opening browser.");
                    }
                    catch (Exception exTab)
                    {
                        
                    }
                }
   
            }

          
            // With AutoSelectFirstContact and no possible contacts at all, the contact stays empty.
            if (thisCall.PossibleContacts.Count == 1 || Properties.Settings.Default.AutoSelectFirstContact)
            {
                thisCall.Contact = thisCall.PossibleContacts.FirstOrDefault<Contact>();
            }
            else
            {
                // Used when there are several candidates and no automatic first choice: a single
                // TORDEREL SDD match is preferred only with PrioritizeSdd; otherwise the contact
                // is left as it was.
                IEnumerable<Contact> sddContacts = thisCall.PossibleContacts.FindAll(o => o.Source.Equals(CallDataSource.TorderelSddServer));
                if (sddContacts.Count() == 1 && Properties.Settings.Default.PrioritizeSdd)
                {
                    thisCall.Contact = sddContacts.First<Contact>();
                }
            }

            // Prüfen, ob dieser Anruf zu TORDEREL gesendet werden soll
            if (Properties.Settings.Default.UseTORDEREL && NeedsCallTransmitToTorderel(thisCall))
            {
                try
                {
                    // Soll erst gesendet werden, wenn der Anruf angenommen wird?
                    if (!thisCall.IsTransmitted && Properties.Settings.Default.AutoSendCallOnlyOnAnswered)
                    {
                        SendAdditionalNewCall(thisCall);
                    }

                    TorderelController.SendCallInfo(thisCall);
                    // Once set, NeedsCallTransmitToTorderel returns true, so every later state of
                    // this call is also sent regardless of the filters.
                    thisCall.IsTransmitted = true;
                }
                catch (TorderelConnectionException Ex)
                {
                }
            }

            if (!thisCall.WasShownToUser)
            {
                // Returns before WasShownToUser is set, so a later event after the call is
                // answered can still show the call; subscribers are not notified for this event.
                if (Properties.Settings.Default.OpenCallWindowOnAnswer && !thisCall.Success)
                {
                    return;
                }
                thisCall.WasShownToUser = true;
              
                // The full call window is used only with TORDEREL; otherwise a balloon is shown
                // and LastCall is remembered for OpenCallWindowFromBalloon.
                if (Properties.Settings.Default.OpenCallWindow && Properties.Settings.Default.UseTORDEREL)
                {
                    Program.InvokeIfRequired(this, new MethodInvoker
                    (delegate()
                    {
                        newCallWindow(thisCall);
                    }));
                }
                else
                {
                    LastCall = thisCall;
                    NotifyUserAboutCall(thisCall);
                }
          
            }

            if (AlertCallSubscribers != null)
            {
                AlertCallSubscribers(thisCall);
            }
        }

        /// <summary>
        /// Builds a separate Call with the same ID, number and contacts, set to ringing with the
        /// original direction and start time, and sends it to TORDEREL.
        /// </summary>
        private void SendAdditionalNewCall(Call call)
        {
            Call newCall = new Call(call.Id, call.Number);
            newCall.AddPossibleContacts(call.PossibleContacts);
            newCall.Contact = call.Contact;
            newCall.SetRinging(call.Direction, call.Start);

            TorderelController.SendCallInfo(newCall);
        }

        /// <summary>
        /// Moves the stored call from the old ID to the new one, so the call can still be found in
        /// the repository under the ID the PBX now uses.
        /// </summary>
        private void CallIdChangedEventHandler(Object sender, CallIdChangedEvent e)
        {
            CallRepository.Instance.UpdateCallId(e.OldId, e.NewId);
        }

        /// <summary>
        /// Decides whether a call goes to TORDEREL: an already transmitted call always does;
        /// otherwise the call must pass the auto-send switch and then the SDD-match, external-only
        /// and answered-only filters in that order.
        /// </summary>
        private bool NeedsCallTransmitToTorderel(Call call)
        {
            if (call.IsTransmitted)
            {
                return true;
            }

            // Soll überhaupt gesendet werden?
            if (!Properties.Settings.Default.AutoSendCallToTorderel)
            {
                return false;
            }

            // Soll nur gesendet werden, wenn es einen SDD-Eintrag gibt?
            if (Properties.Settings.Default.AutoSendCallOnlyOnSddMatch)
            {
                // Wenn keine Kontakt-Treffer in der Datenquelle TORDEREL_Adressaten gefunden worden, dann auch gar nicht erst weiter machen
                if (call.PossibleContacts.FindAll(o => (o.Source.Equals(CallDataSource.TorderelSddServer))).Count == 0)
                {
                    return false;
                }
            }

            // Soll nur für externe Rufnummern gesendet werden?
            if (Properties.Settings.Default.AutoSendCallOnlyOnExternal && call.IsInternal)
            {
                return false;
            }

            // Soll nur für angenommene Anrufe gesendet werden?
            if (Properties.Settings.Default.AutoSendCallOnlyOnAnswered && !call.Success)
            {
                return false;
            }

            return true;
        }

        private void newCallWindow(Call thisCall)
        {
            // The window gets this form and the AllowSendingFromCallWindow setting; it is shown
            // non-modally, so several call windows can be open at once.
            CallWindow w = new CallWindow(this, thisCall, Properties.Settings.Default.AllowSendingFromCallWindow);

            w.Show();
        }

        private void DialFromTorderel(Object sender, TorderelDialEventArgs e)
        {
            // The outside-line prefix is put in front of numbers dialled from TORDEREL too.
            PbxController.Dial(UIUtils.callprefix + e.CalledNumber, e.CallID);
        }

        /// <summary>
        /// Ends the PBX call with the call ID that TORDEREL supplies in the event.
        /// </summary>
        private void DropFromTorderel(Object sender, TorderelDialEventArgs e)
        {
            PbxController.Drop(e.CallID);
        }

        public void AddCallSubscriber(CallSubscribers callSubscriber)
        {
            // Delegate combination; adding the same handler twice makes it run twice per call.
            AlertCallSubscribers += callSubscriber;
        }

        public void RemoveCallSubscriber(CallSubscribers callSubscriber)
        {
            AlertCallSubscribers -= callSubscriber;
        }

        /// <summary>
        /// The three Notify methods pass their UI work through Program.InvokeIfRequired because
        /// they are called from worker threads such as the connection thread and the PBX event
        /// handlers.
        /// </summary>
        private void NotifyUserInfo(string text)
        {
            Program.InvokeIfRequired(this, new MethodInvoker
            (delegate ()
            {
               
                TrayIcon.ShowBalloonTip(5, string.Format("{0} - Information", Application.ProductName), text, ToolTipIcon.Info);
              
            }));
        }

        private void NotifyUserWarning(string text)
        {
            Program.InvokeIfRequired(this, new MethodInvoker
            (delegate ()
            {
                TrayIcon.ShowBalloonTip(5, string.Format("{0} - Warnung", Application.ProductName), text, ToolTipIcon.Warning);
            })); 
        }

        private void NotifyUserError(string text)
        {
            Program.InvokeIfRequired(this, new MethodInvoker
            (delegate ()
            {
                // Unlike the info and warning balloons, an error opens a modal dialog that the
                // user must dismiss.
                MessageBox.Show(text, string.Format("{0} - Fehler", Application.ProductName), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }));           
        }

        private void NotifyUserAboutCall(Call c)
        {
            // The title depends only on the direction; every direction other than Inbound counts
            // as outgoing.
            string title = c.Direction.Equals(CallDirection.Inbound) ? "Eingehender Anruf" : "Ausgehender Anruf";
            // Shows "Name (number)" when the contact has a non-empty name, for example "Anna
            // Schmidt (+49301234567)", and otherwise the number alone.
            string num = (c.Contact == null || c.Contact.Name == null || c.Contact.Name.Equals(string.Empty)) ? c.Number.ToString() : string.Format("{0} ({1})", c.Contact.Name, c.Number);

            string message=string.Empty;
            // The balloon text matches what a click will do in OpenCallWindowFromBalloon: open the
            // call window, or open the CRM URL when only CRM notifications are enabled.
            if (!Properties.Settings.Default.onlyCRMNotification){
                message = string.Format("Klicken Sie hier, um zu diesem Gespräch mit {0} das Gesprächs- und Notizfenster zu öffnen.", num);
            }
            else { message = string.Format("Klicken Sie hier, um die CRM-Infos zu {0} zu öffnen.", num);
            }

            Program.InvokeIfRequired(this, new MethodInvoker
            (delegate ()
            {
                TrayIcon.ShowBalloonTip(5, title, message, ToolTipIcon.Info);
            }));
        }

        private void Quit()
        {
          

            // The tray icon is hidden before Close so it does not remain in the notification area
            // after the form closes.
            TrayIcon.Visible = false;
            Close();
            
        }

        private void ShowInfo()
        {
            // The dialog gets the current controller, which is null if no connection has been
            // opened; the dialog is disposed after it closes.
            Info w = new Info(PbxController);
            w.ShowDialog();
            w.Dispose();
        }

        private void ShowSettings()
        {
            Settings w = new Settings(this);

            // The connection is rebuilt only when the dialog is confirmed with OK, so that changed
            // access data takes effect.
            if (w.ShowDialog() == DialogResult.OK)
            {
                OpenPbxConnection();
            }

            w.Dispose();
        }

        /// <summary>
        /// Handles a click on any balloon. With a pending call, it opens the call window or the
        /// stored CRM URL, depending on onlyCRMNotification.
        /// </summary>
        private void OpenCallWindowFromBalloon(Object sender, EventArgs e)
        {
          
          
            if (LastCall == null)
            {
                return;
            }


            if (!Properties.Settings.Default.onlyCRMNotification)
            {
                Program.InvokeIfRequired(this, new MethodInvoker
                (delegate ()
                {
                    newCallWindow(LastCall);
                }));
            }
            else
            if (LastCallURL != null)
            {
                try
                {
                    Process.Start(LastCallURL);
                }
                catch (NullReferenceException refException)
                {
                    Console.WriteLine("Exception when opening browser.");
                }
            }
            // Both values are cleared after the click, so a second click on an old balloon does
            // nothing.
            LastCall = null;
            LastCallURL = null;
        }

        private void beendenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Quit();
        }

        private void hilfeInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.InvokeIfRequired(this, new MethodInvoker
            (delegate ()
            {
                ShowInfo();
            }));
        }

        private void einstellungenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.InvokeIfRequired(this, new MethodInvoker
            (delegate ()
            {
                ShowSettings();
            }));
        }

        /// <summary>
        /// Blocks the UI thread for two seconds while the splash is visible, then hides the form;
        /// the form stays alive because it owns the tray icon and the handlers.
        /// </summary>
        private void StartSplash_Shown(object sender, EventArgs e){
            Thread.Sleep(2000);
            this.Hide();
        }

        /// <summary>
        /// Closes the PBX and TORDEREL connections after the base handler has run, whether or not a
        /// handler set e.Cancel.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {     
            base.OnClosing(e);

            if (PbxController != null)
            {
                PbxController.CloseConnection();
            }

            TorderelController.CloseConnections();
        }

        private void TrayIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {

        }
        /// <summary>
        /// Registers the app under HKEY_CURRENT_USER as handler for a pbtel URL scheme and declares
        /// tel and callto as capabilities, so Windows can offer it for those links.
        /// </summary>
        private void createRegistryEntries()
        {


            using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Classes\pbtel"))
            {
                string AppPath = Assembly.GetExecutingAssembly().Location;
                key.SetValue("", "URL:pbtel");
                key.SetValue("URL Protocol", "");
                using (var iconKey = key.CreateSubKey("DefaultIcon"))
                    iconKey.SetValue("", AppPath + ",1");
                using (var commandKey = key.CreateSubKey(@"shell\open\command"))
                    commandKey.SetValue("", "\"" + AppPath + "\" \"%1\"");
            }

            using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Clients\pridaniaCLIENT"))
            {
                key.SetValue("ApplicationDescription", "pridania CLIENT");
                key.SetValue("ApplicationName", "pridania CLIENT");

                using (var capabilitiesKey = key.CreateSubKey("Capabilities"))
                using (var urlAssociationsKey = capabilitiesKey.CreateSubKey("URLAssociations"))
                {
                    urlAssociationsKey.SetValue("tel", "pbtel");
                    urlAssociationsKey.SetValue("callto", "pbtel");
                }
            }

            // OpenSubKey returns null when the key does not exist; the SetValue call inside the
            // try then fails and the exception is swallowed.
            using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\RegisteredApplications", true))
            {
                try
                {
                    key.SetValue("pridaniaClient", @"SOFTWARE\Clients\pridaniaClient\Capabilities");
                }
                catch (Exception e)
                {

                }
            }
        }
        /// <summary>
        /// Background task that serves the named pipe forever. Each pass creates a server instance,
        /// waits for one client, reads one line as a link, hands it to handleCallByArgs, and closes
        /// the pipe before waiting again.
        /// </summary>
        private void startPipeserver()
        {
            Task.Factory.StartNew(() =>
            {
                while (true)
                {

                    NamedPipeServerStream namedPipeServerStream = new NamedPipeServerStream("pridaniaCLIENTPipeToSingleton");

                    namedPipeServerStream.WaitForConnection();

                    StreamReader reader = new StreamReader(namedPipeServerStream);

                    try
                    {
                        // Only the first line sent by a client is read; anything after it is
                        // discarded when the pipe closes.
                        string strtel = reader.ReadLine();

                        handleCallByArgs(strtel);
                    }
                    catch (Exception e)
                    {
                        // A failed read or dial must not end the loop: later links still come here.
                    }
                    finally
                    {
                        reader.Close();
                        namedPipeServerStream.Close();
                    }
                }
            });
        }
        private void handleCallByArgs(string tel)
        {
            if (tel != null)
            {
                // The number follows the scheme: pbtel://number, or tel:number and callto:number.
                string[] telParts = tel.Split(new[] { ':' }, 2);
                if (telParts.Length < 2 || telParts[1].Trim('/').Trim().Length == 0)
                {
                    return;
                }
                tel = telParts[1].Trim('/');
                // A link that arrives before a controller exists is dropped. The number is dialled
                // as given, without the outside-line prefix or E.164 formatting, and is also used
                // as the call ID.
                if (PbxController != null)
                {
                    Console.WriteLine("Dialing from handler: " + tel);
                    PbxController.Dial(tel, tel);
                }
            }
        }

        /// <summary>
        /// Disposes the designer-created container and its components, which include the tray icon
        /// and the context menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: a borderless, topmost 600 by 300 splash with no taskbar entry, a tray
        /// icon whose context menu offers Settings, Help/Info and Quit, and the Shown handler that
        /// hides the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartSplash));
            this.TrayIcon = new NotifyIcon(this.components);
            this.CM_Menu = new ContextMenuStrip(this.components);
            this.einstellungenToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator = new ToolStripSeparator();
            this.hilfeInfoToolStripMenuItem = new ToolStripMenuItem();
            this.beendenToolStripMenuItem = new ToolStripMenuItem();
            this.CM_Menu.SuspendLayout();
            this.SuspendLayout();
            // 
            // TrayIcon
            // 
            this.TrayIcon.ContextMenuStrip = this.CM_Menu;
            this.TrayIcon.Icon = ((Icon)(resources.GetObject("TrayIcon.Icon")));
            this.TrayIcon.Text = "pridania® CLIENT";
            this.TrayIcon.Visible = true;
            this.TrayIcon.MouseDoubleClick += new MouseEventHandler(this.TrayIcon_MouseDoubleClick);
            // 
            // CM_Menu
            // 
            this.CM_Menu.Items.AddRange(new ToolStripItem[] {
            this.einstellungenToolStripMenuItem,
            this.toolStripSeparator,
            this.hilfeInfoToolStripMenuItem,
            this.beendenToolStripMenuItem});
            this.CM_Menu.Name = "CM_Menu";
            this.CM_Menu.Size = new Size(181, 98);
            // 
            // einstellungenToolStripMenuItem
            // 
            this.einstellungenToolStripMenuItem.Name = "einstellungenToolStripMenuItem";
            this.einstellungenToolStripMenuItem.Size = new Size(180, 22);
            this.einstellungenToolStripMenuItem.Text = "Einstellungen";
            this.einstellungenToolStripMenuItem.Click += new EventHandler(this.einstellungenToolStripMenuItem_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new Size(177, 6);
            // 
            // hilfeInfoToolStripMenuItem
            // 
            this.hilfeInfoToolStripMenuItem.Name = "hilfeInfoToolStripMenuItem";
            this.hilfeInfoToolStripMenuItem.Size = new Size(180, 22);
            this.hilfeInfoToolStripMenuItem.Text = "Hilfe/Info";
            this.hilfeInfoToolStripMenuItem.Click += new EventHandler(this.hilfeInfoToolStripMenuItem_Click);
            // 
            // beendenToolStripMenuItem
            // 
            this.beendenToolStripMenuItem.Name = "beendenToolStripMenuItem";
            this.beendenToolStripMenuItem.Size = new Size(180, 22);
            this.beendenToolStripMenuItem.Text = "Beenden";
            this.beendenToolStripMenuItem.Click += new EventHandler(this.beendenToolStripMenuItem_Click);
            // 
            // StartSplash
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackgroundImage = Properties.Resources.pb_splash;
            this.ClientSize = new Size(600, 300);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "StartSplash";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "pridania® CLIENT";
            this.TopMost = true;
            this.UseWaitCursor = true;
            this.Shown += new EventHandler(this.StartSplash_Shown);
            this.CM_Menu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
