using System;

namespace CylaRio.IStarface
{
    /// <summary>
    /// Die Verbindung zur Starface-Anlage ist nicht möglich. Eine Starface-Anbindung gibt es nicht; StartSplash fängt sie nur.
    /// </summary>
    public class StarfaceConnectionException : Exception
    {
    }

    /// <summary>
    /// Die Starface-Verbindung ist nicht lizenziert.
    /// </summary>
    public class StarfaceConnectionUnlicensedException : Exception
    {
    }
}
