using System;
using CylaRio.Domain;

namespace CylaRio.Service
{
    /// <summary>
    /// Führt die Ereignisse der Telefonanlage in den Anrufen des CallRepository nach.
    /// </summary>
    public class CallService
    {
        private readonly bool resetCallTimeOnTransfer;

        /// <summary>
        /// Es gibt keine Starface-Anbindung; der Wert wird nur gehalten.
        /// </summary>
        private readonly bool useStarfaceConnection;

        public CallService(bool resetCallTimeOnTransfer, bool useStarfaceConnection)
        {
            this.resetCallTimeOnTransfer = resetCallTimeOnTransfer;
            this.useStarfaceConnection = useStarfaceConnection;
        }

        /// <summary>
        /// Sucht den Anruf zum Ereignis oder legt ihn an: Dialing legt einen eingehenden Anruf auf der Nummer des
        /// Anrufers an, Ringing einen ausgehenden auf der gewählten Nummer.
        /// </summary>
        /// <exception cref="InvalidOperationException">Ein anderer Zustand für einen unbekannten Anruf.</exception>
        public Call UpdateOrInsert(CallEvent e)
        {
            Call call = CallRepository.Instance.Get(e.CallId);

            if (call == null)
            {
                if (e.State == CallEventState.Dialing)
                {
                    call = new Call(e.CallId, new PhoneNumber(e.CallerNumber));
                    call.SetRinging(CallDirection.Inbound, e.Time);
                }
                else if (e.State == CallEventState.Ringing)
                {
                    call = new Call(e.CallId, new PhoneNumber(e.CalledNumber));
                    call.SetRinging(CallDirection.Outbound, e.Time);
                }
                else
                {
                    throw new InvalidOperationException("Unbekannter Anruf " + e.CallId + " im Zustand " + e.State);
                }
                call.AddPossibleContacts(ContactRepository.Instance.GetContacts(call.Number));
                CallRepository.Instance.Add(call);
            }

            if (e.State == CallEventState.Connected)
            {
                call.Success = true;
            }
            else if (e.State == CallEventState.Transferred && resetCallTimeOnTransfer)
            {
                call.Start = e.Time;
            }

            return call;
        }
    }
}
