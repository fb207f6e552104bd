using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaRio.Domain
{
    /// <summary>
    /// Hält alle gelesenen Kontakte; der Zugriff ist threadsicher.
    /// </summary>
    public class ContactRepository
    {
        public static readonly ContactRepository Instance = new ContactRepository();

        private readonly List<Contact> contacts = new List<Contact>();

        private ContactRepository() { }

        public void Add(Contact contact)
        {
            lock (contacts)
            {
                contacts.Add(contact);
            }
        }

        public void Clear()
        {
            lock (contacts)
            {
                contacts.Clear();
            }
        }

        /// <summary>
        /// Eine Kopie aller Kontakte.
        /// </summary>
        public List<Contact> GetAllContacts()
        {
            lock (contacts)
            {
                return new List<Contact>(contacts);
            }
        }

        /// <summary>
        /// Die Kontakte, die diese Rufnummer haben; verglichen wird die nationale Form ohne Trennzeichen.
        /// </summary>
        public List<Contact> GetContacts(PhoneNumber number)
        {
            String wanted = Digits(number);
            lock (contacts)
            {
                return contacts.FindAll(c => c.PhoneNumbers.Any(n => Digits(n) == wanted));
            }
        }

        private static String Digits(PhoneNumber number)
        {
            String plain = new String((number.Number ?? String.Empty).Where(c => Char.IsDigit(c) || c == '+').ToArray());
            return new PhoneNumber(plain).ToString();
        }
    }
}
