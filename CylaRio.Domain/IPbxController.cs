using System;

namespace CylaRio.Domain
{
    /// <summary>
    /// Meldet ein Anrufereignis der Telefonanlage.
    /// </summary>
    public delegate void PbxCallEventHandler(object sender, CallEvent e);

    /// <summary>
    /// Meldet, dass die Telefonanlage einem Anruf eine neue Id gegeben hat.
    /// </summary>
    public delegate void PbxCallIdChangedEventHandler(object sender, CallIdChangedEvent e);

    /// <summary>
    /// Meldet, ob die Verbindung zur Telefonanlage besteht.
    /// </summary>
    public delegate void PbxConnectionStateHandler(object sender, ConnectionEventArgs e);

    /// <summary>
    /// Schnittstelle, die jede Anbindung an eine Telefonanlage umsetzt.
    /// </summary>
    public interface IPbxController
    {
        void AddCallEventHandler(PbxCallEventHandler handler);

        void AddCallIdChangedEventHandler(PbxCallIdChangedEventHandler handler);

        void AddConnectionStateHandler(PbxConnectionStateHandler handler);

        void OpenConnection();

        void CloseConnection();

        /// <summary>
        /// Wählt die Rufnummer; callId benennt den Anruf für spätere Ereignisse.
        /// </summary>
        void Dial(String number, String callId);

        void Drop(String callId);
    }
}
