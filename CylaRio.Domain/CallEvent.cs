using System;

namespace CylaRio.Domain
{
    /// <summary>
    /// Ein Ereignis der Telefonanlage zu einem Anruf.
    /// </summary>
    public class CallEvent : EventArgs
    {
        public String CallId { get; private set; }

        public CallEventState State { get; private set; }

        public DateTime Time { get; private set; }

        public String CalledNumber { get; set; }

        public String CalledName { get; private set; }

        public String CallerNumber { get; set; }

        public String CallerName { get; private set; }

        /// <summary>
        /// Erstellt ein Ereignis; state ist der Name eines CallEventState, Groß- und Kleinschreibung egal.
        /// </summary>
        public CallEvent(String callId, String state, DateTime time, String calledNumber, String calledName, String callerNumber, String callerName)
        {
            CallId = callId;
            State = (CallEventState)Enum.Parse(typeof(CallEventState), state, true);
            Time = time;
            CalledNumber = calledNumber;
            CalledName = calledName;
            CallerNumber = callerNumber;
            CallerName = callerName;
        }
    }
}
