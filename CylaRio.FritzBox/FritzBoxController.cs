/*
 * Connects to a router's call monitor over TCP on port 1012 and turns its semicolon-separated RING
 * messages into Dialing call events for one configured number. PrepareConnection stores the own
 * number and host. The IPbxController handlers are registered next, then OpenConnection connects
 * synchronously and starts a thread running TcpClientAsync.Listen. The call-event delegate is
 * handed to the client at open time, so a handler added later is not seen by a connection already
 * open. CloseConnection stops the listener and reports the connection as down.
 */
using CylaRio.Domain;
using PhoneNumbers;
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CylaRio.FritzBox
{
    public class FritzBoxController : IPbxController
    {
        #region private Attributes

        private PbxCallEventHandler CallEvent;
        private PbxConnectionStateHandler ConnectionState;
        private string mytel = string.Empty;
        private string url = string.Empty;
        private TcpClientAsync client;

        #endregion

        #region constructor

        public FritzBoxController()
        {

        }

        #endregion

        #region public Methods

        
        /// <summary>
        /// The number is normalized to E.164 and a leading "+49" is turned into "0". If parsing
        /// throws, the exception is swallowed and mytel keeps the raw input. mytel must equal the
        /// dialed-number field of a RING message character for character, since Listen compares
        /// them with ==.
        /// </summary>
        public void PrepareConnection(string _mytel, string _countryCode, string _url)
        {
            mytel = _mytel;
            url = _url;
            PhoneNumberUtil phoneNumberUtil = PhoneNumberUtil.GetInstance();
            try
            {
                PhoneNumbers.PhoneNumber countryNumberProto = phoneNumberUtil.Parse(_mytel, _countryCode);
                mytel = phoneNumberUtil.Format(countryNumberProto, PhoneNumberFormat.E164).Replace("+49", "0");
            }
            catch
            {}
        }
       
        #endregion

        #region IPbxController

        void IPbxController.AddCallEventHandler(PbxCallEventHandler handler)
        {
            this.CallEvent = handler;
        }

        void IPbxController.AddCallIdChangedEventHandler(PbxCallIdChangedEventHandler handler)
        {
        }

        void IPbxController.AddConnectionStateHandler(PbxConnectionStateHandler handler)
        {
            this.ConnectionState = handler;
        }

        void IPbxController.Dial(string number, string callId)
        {
        }

        void IPbxController.Drop(string callId)
        {
        }

        void IPbxController.OpenConnection()
        {
            try
            {
                // The constructor connects before returning, waiting up to one second, so a failed
                // connect surfaces here as FritzBoxException.
                client = new TcpClientAsync(CallEvent, mytel, url);
                // Listen blocks on reads, so it gets its own thread. That thread is a foreground
                // thread and keeps the process alive until the loop ends.
                Thread _thread = new Thread(new ThreadStart(client.Listen));
                _thread.Start();
            }
            catch
            {
                throw new FritzBoxException();
            }
            // This is reached only when the connect succeeded. AddConnectionStateHandler must have
            // been called first, since invoking the null delegate throws.
            this.ConnectionState(this, new ConnectionEventArgs(true));
        }


        void IPbxController.CloseConnection()
        {
            try
            {
                // Failures here, such as a null client when OpenConnection never ran, are ignored
                // so that the down state is still reported.
                client.CloseClient();
            }
            catch
            { }
            this.ConnectionState(this, new ConnectionEventArgs(false));
        }

        #endregion

        /// <summary>
        /// Owns the socket to the router. One listener thread runs Listen while CloseClient is
        /// called from another thread.
        /// </summary>
        public class TcpClientAsync
        {
            const int port = 1012;
            TcpClient client;
            NetworkStream stream;
            static string response = string.Empty;
            bool running;
            PbxCallEventHandler CallEvent;
            string mytel;
            string host;
            public TcpClientAsync(PbxCallEventHandler callEvent, string _mytel, string url)
            {
                mytel = _mytel;
                host = url;
                CallEvent = callEvent;
                running = true;
                StartClient();
            }
            void StartClient()
            {
                try
                {
                    client = new TcpClient();
                    // The connect has one second to complete; on timeout or refusal the client is
                    // closed and FritzBoxException is raised.
                    IAsyncResult connecting = client.BeginConnect(host, port, null, null);
                    if (!connecting.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(1)))
                    {
                        throw new Exception();
                    }
                    client.EndConnect(connecting);
                }
                catch
                {
                    client.Close();
                    throw new FritzBoxException();
                }
            }

            public void CloseClient()
            {
                // Clearing the flag alone does not stop a blocked Read; closing the stream makes
                // Read throw so the loop can see the flag. The stream is null until the listener
                // thread has fetched it.
                running = false;
                try
                {
                    stream?.Close();
                    client.Close();
                }
                catch
                { }
            }

            public void Listen()
            {
                // The loop ends when running is seen cleared, when a read returns zero bytes, or
                // when an IOException is thrown.
                while (running)
                {
                    try
                    {
                        if (stream == null)
                        {
                            // The stream is fetched lazily on the listener thread; CloseClient
                            // called before that closes the client alone.
                            stream = client.GetStream();
                        }
                        byte[] bytes = new byte[2048];
                        // Waiting for server response  
                        int bytesRead = stream.Read(bytes, 0, bytes.Length);
                        if (bytesRead == 0)
                        {
                            // The router closed the connection.
                            break;
                        }
                        response = Encoding.ASCII.GetString(bytes, 0, bytesRead);
                        char[] delimiterChars = { ';' };
                        string[] parts = response.Split(delimiterChars);
                        // Each read is split on ';'. For "a;RING;b;c;d", callId becomes "abcd",
                        // callerId "c" and dialedNumber "d". Messages that are not RING are
                        // ignored. A RING message with fewer than five fields throws
                        // IndexOutOfRangeException, which the general catch below discards before
                        // the next read.
                        if (parts[1] == "RING")
                        {
                            string callId = parts[0] + parts[2] + parts[3] + parts[4];
                            string dialedNumber = parts[4];
                            string callerId = parts[3];
                            // Only calls to the configured number raise an event. Calls to any
                            // other number are dropped.
                            if (dialedNumber == mytel)
                            {
                                // The event is raised on the listener thread, and the state is
                                // passed as the enum name string.
                                CallEvent(this, new CallEvent(callId, CallEventState.Dialing.ToString(),
                                    DateTime.Now, dialedNumber, string.Empty, callerId, string.Empty));
                            }
                        }

                    }
                    catch (System.IO.IOException)
                    {
                        // The connection was reset, or closed by CloseClient.
                        break;
                    }
                    catch
                    {

                    }

                }
            }
        }
    }
    /// <summary>
    /// Thrown by OpenConnection and StartClient when connecting fails.
    /// </summary>
    public class FritzBoxException : Exception
    {
        public FritzBoxException()
        {
        }

        public FritzBoxException(string msg)
            : base(msg)
        {
        }

        public FritzBoxException(string msg, Exception e)
            : base(msg, e)
        {
        }
    }
}
