/*
 * Loads contacts from a semicolon-separated file in the roaming application data folder under
 * TORDEREL, choosing the file by source. Each usable line becomes a Contact and is added to the
 * shared ContactRepository. The repository is not cleared first, so a repeated call or a call for
 * the other source appends to it.
 */
using System;
using System.IO;
using CylaRio.Domain;

namespace CylaRio.Service
{
    /// <summary>
    /// Liest die Stammdaten, die TORDEREL im Anwendungsdatenordner ablegt, in das ContactRepository.
    /// </summary>
    public class StammdatenService
    {
        /// <summary>
        /// Liest die Datei der Quelle: eine Zeile je Kontakt, "id;name;nummer[,nummer...]".
        /// </summary>
        /// <exception cref="FileNotFoundException">TORDEREL hat die Datei nicht geschrieben.</exception>
        public void Initialize(CallDataSource source)
        {
            String file = source == CallDataSource.TorderelSddServer ? "TORDEREL_Adressaten.csv" : "TORDEREL_Institutionen.csv";
            String path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TORDEREL", file);

            // Checked before reading, so a missing file throws before any contact is added.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Die Stammdaten von TORDEREL fehlen.", path);
            }

            foreach (String line in File.ReadAllLines(path))
            {
                String[] fields = line.Split(';');
                // Lines with fewer than three fields, blank lines included, are skipped; fields
                // after the third are ignored.
                if (fields.Length < 3)
                {
                    continue;
                }

                Contact contact = new Contact { Name = fields[1].Trim(), Source = source };
                int id;
                // A non-numeric id leaves Id at 0.
                if (int.TryParse(fields[0], out id))
                {
                    contact.Id = id;
                }
                if (source == CallDataSource.TorderelWebservice)
                {
                    // Institutions also keep the trimmed id text, so ids that aren't integers are
                    // not lost.
                    contact.institutionId = fields[0].Trim();
                }
                // "7;Praxis;030 123, ,+4930456" gives two numbers; the blank entry between the
                // commas is dropped.
                foreach (String number in fields[2].Split(','))
                {
                    if (number.Trim().Length > 0)
                    {
                        contact.PhoneNumbers.Add(new PhoneNumber(number.Trim()));
                    }
                }
                ContactRepository.Instance.Add(contact);
            }
        }
    }
}
