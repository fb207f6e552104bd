namespace CylaRio.Domain
{
    /// <summary>
    /// Zustände, die ein Anrufereignis melden kann.
    /// </summary>
    public enum CallEventState
    {
        /// <summary>Ein Anruf kommt auf dieser Leitung an.</summary>
        Dialing,
        /// <summary>Ein ausgehender Anruf dieser Leitung klingelt bei der Gegenstelle.</summary>
        Ringing,
        /// <summary>Der Anruf wurde angenommen.</summary>
        Connected,
        /// <summary>Der Anruf wurde weitergegeben.</summary>
        Transferred,
        /// <summary>Die Telefonanlage hat den Anruf umbenannt.</summary>
        CallIdChanged
    }
}
