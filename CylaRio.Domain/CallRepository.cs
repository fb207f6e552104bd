/*
 * Keeps each call under its current id in one shared instance. Every access locks the dictionary,
 * so lookups, additions and renames from different threads don't interleave.
 */
using System;
using System.Collections.Generic;

namespace CylaRio.Domain
{
    /// <summary>
    /// Hält alle Anrufe nach ihrer Id; der Zugriff ist threadsicher.
    /// </summary>
    public class CallRepository
    {
        public static readonly CallRepository Instance = new CallRepository();

        private readonly Dictionary<String, Call> calls = new Dictionary<String, Call>();

        /// <summary>
        /// Private, so Instance is the only repository.
        /// </summary>
        private CallRepository() { }

        /// <summary>
        /// Der Anruf mit dieser Id oder null.
        /// </summary>
        public Call Get(String id)
        {
            lock (calls)
            {
                Call call;
                return calls.TryGetValue(id, out call) ? call : null;
            }
        }

        public void Add(Call call)
        {
            lock (calls)
            {
                // An existing entry with the same id is replaced without error.
                calls[call.Id] = call;
            }
        }

        public void UpdateCallId(String oldId, String newId)
        {
            lock (calls)
            {
                Call call;
                // An unknown oldId is ignored.
                if (calls.TryGetValue(oldId, out call))
                {
                    // The entry is removed, renamed and stored again under newId, so the key
                    // always matches the call's Id. An entry already under newId is overwritten.
                    calls.Remove(oldId);
                    call.Id = newId;
                    calls[newId] = call;
                }
            }
        }
    }
}
