/*
 * Holds one phone call: its id, its number and direction, its start time, whether it was answered,
 * the contacts whose numbers match and the one the user picked, plus notes and flags for display
 * and transmission. Id, Start and Success can only be set inside this assembly, where
 * CallRepository renames calls and CallService records answers and transfers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaRio.Domain
{
    /// <summary>
    /// Ein Anruf mit seinen möglichen und dem gewählten Kontakt.
    /// </summary>
    public class Call
    {
        public String Id { get; internal set; }

        public PhoneNumber Number { get; private set; }

        public CallDirection Direction { get; private set; }

        public DateTime Start { get; internal set; }

        /// <summary>
        /// true, sobald der Anruf angenommen wurde.
        /// </summary>
        public bool Success { get; internal set; }

        public bool WasShownToUser { get; set; }

        public bool IsTransmitted { get; set; }

        public Contact Contact { get; set; }

        public List<Contact> PossibleContacts { get; private set; }

        public String Notes { get; set; }

        /// <summary>
        /// Eine Nebenstelle: nach der Landesvorwahl stehen höchstens vier Ziffern.
        /// </summary>
        public bool IsInternal
        {
            get
            {
                // A null number becomes empty, which has zero digits and so counts as internal.
                String number = Number.Number ?? String.Empty;
                if (number.StartsWith(PhoneNumber.countryCode))
                {
                    number = number.Substring(PhoneNumber.countryCode.Length);
                }
                // With code "+49", "+49301234" leaves "301234", six digits, so it is external;
                // "+4912" leaves two digits, so it is internal.
                return number.Count(Char.IsDigit) <= 4;
            }
        }

        public Call(String id, PhoneNumber number)
        {
            Id = id;
            Number = number;
            // Starts empty so AddPossibleContacts can append at once.
            PossibleContacts = new List<Contact>();
        }

        public void AddPossibleContacts(List<Contact> contacts)
        {
            // Duplicates are not removed, so adding the same list twice lists each contact twice.
            PossibleContacts.AddRange(contacts);
        }

        public void SetRinging(CallDirection direction, DateTime start)
        {
            Direction = direction;
            Start = start;
        }
    }
}
