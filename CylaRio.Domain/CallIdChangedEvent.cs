using System;

namespace CylaRio.Domain
{
    /// <summary>
    /// Die Telefonanlage hat den Anruf OldId in NewId umbenannt.
    /// </summary>
    public class CallIdChangedEvent : EventArgs
    {
        public String OldId { get; private set; }

        public String NewId { get; private set; }

        public CallIdChangedEvent(String oldId, String newId)
        {
            OldId = oldId;
            NewId = newId;
        }
    }
}
