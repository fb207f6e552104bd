/*
 * Keeps one static TCP connection to TORDEREL on the local machine and carries lines in both
 * directions. OpenConnections closes any previous connection, connects, stores the client and a
 * line writer under the shared lock, and starts a background thread that runs Listen on the same
 * stream. Listen passes each DIAL line to every registered handler as a TorderelDialEventArgs,
 * while SendCallInfo writes CALL lines through the stored writer. After CloseConnections,
 * SendCallInfo throws until OpenConnections succeeds again; handlers stay registered across
 * connections.
 */
using CylaRio.Domain;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CylaRio.ITorderel
{
    /// <summary>
    /// TORDEREL bittet darum, eine Rufnummer zu wählen.
    /// </summary>
    public delegate void DialHandler(object sender, TorderelDialEventArgs e);

    public class TorderelDialEventArgs : EventArgs
    {
        public string CallID { get; private set; }

        public string CalledNumber { get; private set; }

        public TorderelDialEventArgs(string callId, string calledNumber)
        {
            CallID = callId;
            CalledNumber = calledNumber;
        }
    }

    /// <summary>
    /// Die Verbindung zur TORDEREL-Schnittstelle auf diesem Arbeitsplatz: TORDEREL sendet Wählaufträge
    /// ("DIAL;callId;nummer"), der Client meldet Anrufe ("CALL;...").
    /// </summary>
    public static class TorderelController
    {
        #region private Attributes

        /// <summary>
        /// OpenConnections always connects to this port on localhost.
        /// </summary>
        private const int port = 24120;
        private static readonly List<DialHandler> dialHandlers = new List<DialHandler>();
        private static readonly object sync = new object();
        private static TcpClient client;
        private static StreamWriter writer;

        #endregion

        #region public Methods

        public static void AddDialHandler(DialHandler handler)
        {
            lock (sync)
            {
                dialHandlers.Add(handler);
            }
        }

        /// <summary>
        /// Verbindet sich mit TORDEREL und liest dessen Zeilen in einem eigenen Thread.
        /// </summary>
        /// <exception cref="TorderelConnectionException">TORDEREL ist nicht erreichbar.</exception>
        public static void OpenConnections()
        {
            // Closes any earlier connection first, so its listener thread ends and writes go only
            // to the new socket.
            CloseConnections();
            try
            {
                TcpClient tcp = new TcpClient();
                tcp.Connect("localhost", port);
                NetworkStream stream = tcp.GetStream();
                lock (sync)
                {
                    client = tcp;
                    // The writer emits no byte-order mark, so the first line TORDEREL reads starts
                    // with the command; AutoFlush sends each line at once, ended by CR LF.
                    writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\r\n" };
                }
                // As a background thread, the listener never keeps the process alive. Handlers are
                // called on this thread, not on the UI thread.
                Thread thread = new Thread(() => Listen(new StreamReader(stream, Encoding.UTF8))) { IsBackground = true, Name = "TorderelThread" };
                thread.Start();
            }
            catch (Exception e)
            {
                throw new TorderelConnectionException("Die Verbindung zu TORDEREL konnte nicht aufgebaut werden.", e);
            }
        }

        /// <summary>
        /// Meldet einen Anruf an TORDEREL:
        /// "CALL;id;Inbound|Outbound;nummer;beginn;angenommen;kontakt-id;notizen".
        /// </summary>
        /// <exception cref="TorderelConnectionException">Keine Verbindung oder das Senden schlug fehl.</exception>
        public static void SendCallInfo(Call call)
        {
            string contactId = string.Empty;
            if (call.Contact != null)
            {
                // Webservice contacts are identified by institutionId and all others by their
                // numeric Id; a call without a contact sends an empty field. Example: Id 3,
                // institutionId I-9 and source TorderelWebservice give I-9.
                contactId = call.Contact.Source == CallDataSource.TorderelWebservice ? call.Contact.institutionId : call.Contact.Id.ToString();
            }
            // The notes are the last field; line breaks would end the line early.
            string notes = (call.Notes ?? string.Empty).Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
            // Direction is sent by its enum name, Start in the sortable form yyyy-MM-ddTHH:mm:ss
            // without a zone, and Success as 1 or 0.
            string line = string.Join(";", "CALL", call.Id, call.Direction.ToString(), call.Number.Number,
                call.Start.ToString("s"), call.Success ? "1" : "0", contactId, notes);

            // The lock keeps lines from different threads whole and stops CloseConnections from
            // clearing the writer in the middle of a write.
            lock (sync)
            {
                if (writer == null)
                {
                    throw new TorderelConnectionException("Keine Verbindung zu TORDEREL.");
                }
                try
                {
                    writer.WriteLine(line);
                }
                catch (Exception e)
                {
                    throw new TorderelConnectionException("Der Anruf konnte nicht an TORDEREL gesendet werden.", e);
                }
            }
        }

        /// <summary>
        /// Schließt die Verbindung; ohne offene Verbindung geschieht nichts.
        /// </summary>
        public static void CloseConnections()
        {
            lock (sync)
            {
                if (client != null)
                {
                    // Closing the client ends the socket, which makes the blocked ReadLine in
                    // Listen throw and the listener thread finish.
                    client.Close();
                }
                client = null;
                writer = null;
            }
        }

        #endregion

        private static void Listen(StreamReader reader)
        {
            try
            {
                string line;
                // ReadLine returns null when TORDEREL closes its side, which also ends the loop.
                while ((line = reader.ReadLine()) != null)
                {
                    string[] parts = line.Split(';');
                    // Other commands, and DIAL lines with fewer than three fields, are ignored;
                    // fields after the number are not used. Example: DIAL;77;0301234567 gives call
                    // ID 77 and number 0301234567.
                    if (parts.Length >= 3 && parts[0] == "DIAL")
                    {
                        List<DialHandler> handlers;
                        lock (sync)
                        {
                            // Handlers run on a copy, outside the lock, so a handler may add
                            // handlers or send call info without changing the list under the loop.
                            handlers = new List<DialHandler>(dialHandlers);
                        }
                        foreach (DialHandler handler in handlers)
                        {
                            // The sender is always null, and each handler gets its own event args
                            // object.
                            handler(null, new TorderelDialEventArgs(parts[1], parts[2]));
                        }
                    }
                }
            }
            catch (IOException)
            {
                // The connection was closed.
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }

    /// <summary>
    /// Diese Exception wird geworfen, wenn die Verbindung zu TORDEREL fehlt oder gestört ist.
    /// </summary>
    public class TorderelConnectionException : Exception
    {
        /// <summary>
        /// Used when there is no connection at all, so there is no inner exception.
        /// </summary>
        public TorderelConnectionException(string msg)
            : base(msg)
        {
        }

        public TorderelConnectionException(string msg, Exception e)
            : base(msg, e)
        {
        }
    }
}
