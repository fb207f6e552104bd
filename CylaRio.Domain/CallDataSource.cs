namespace CylaRio.Domain
{
    /// <summary>
    /// Woher ein Kontakt stammt: aus den Adressaten (SDD-Server) oder den Institutionen (Webservice) von TORDEREL.
    /// </summary>
    public enum CallDataSource
    {
        TorderelSddServer,
        TorderelWebservice
    }
}
