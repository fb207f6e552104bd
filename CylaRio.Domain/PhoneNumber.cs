using System;

namespace CylaRio.Domain
{
    /// <summary>
    /// Eine Rufnummer, wie sie angegeben wurde (nach dem Einlesen in StartSplash im E.164-Format).
    /// </summary>
    public class PhoneNumber
    {
        /// <summary>
        /// Die Landesvorwahl in der Form "+49"; StartSplash setzt sie aus den Einstellungen.
        /// </summary>
        public static String countryCode = "+49";

        public String Number { get; private set; }

        public PhoneNumber(String number)
        {
            Number = number;
        }

        /// <summary>
        /// Die nationale Form: die Landesvorwahl wird durch "0" ersetzt, so wie es die FritzBox meldet.
        /// </summary>
        public override String ToString()
        {
            if (Number != null && Number.StartsWith(countryCode))
            {
                return "0" + Number.Substring(countryCode.Length);
            }
            return Number;
        }
    }
}
