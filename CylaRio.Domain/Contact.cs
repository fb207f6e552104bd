using System;
using System.Collections.Generic;

namespace CylaRio.Domain
{
    /// <summary>
    /// Ein Kontakt aus den Stammdaten von TORDEREL.
    /// </summary>
    public class Contact
    {
        public int Id { get; set; }

        public String Name { get; set; }

        public CallDataSource Source { get; set; }

        /// <summary>
        /// Die Id der Institution bei Kontakten aus dem Webservice.
        /// </summary>
        public String institutionId { get; set; }

        public List<PhoneNumber> PhoneNumbers { get; private set; }

        public Contact()
        {
            PhoneNumbers = new List<PhoneNumber>();
        }
    }
}
