using System;

namespace CylaRio.Domain
{
    /// <summary>
    /// Zustand der Verbindung zur Telefonanlage: true, wenn sie besteht.
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
        public bool State { get; private set; }

        public ConnectionEventArgs(bool state)
        {
            State = state;
        }
    }
}
