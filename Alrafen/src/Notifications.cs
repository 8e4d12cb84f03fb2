/*
 * Two static registries keyed by a hash of the event name: one for parameterless Callback handlers
 * and a generic one for Callback<T> handlers. Adding combines a handler into the delegate stored
 * for that hash, removing strips it out and deletes the entry once empty, and Invoke calls the
 * combined delegate.
 */
using System.Collections.Generic;

namespace Alrafen
{
    public static class Notifications
    {
        public static void AddListener(string eventType, Callback handler)
        {
            lock (eventTable)
            {
                // The table is keyed only by this hash; the event name itself is not stored.
                ulong hash = StringHelper.Hash(eventType);

                if (!eventTable.ContainsKey(hash))
                {
                    // A null slot lets Delegate.Combine below start the chain with this handler
                    // alone.
                    eventTable.Add(hash, null);
                }

                // Combine appends, so handlers run in the order added, and adding the same handler
                // twice makes it run twice.
                eventTable[hash] = System.Delegate.Combine(eventTable[hash], handler);
            }
        }

        public static void RemoveListener(string eventType, Callback handler)
        {
            lock (eventTable)
            {
                ulong hash = StringHelper.Hash(eventType);

                if (eventTable.ContainsKey(hash))
                {
                    // Delegate.Remove takes out the last matching occurrence; a handler never
                    // added leaves the chain unchanged.
                    eventTable[hash] = System.Delegate.Remove(eventTable[hash], handler);
                    if (eventTable[hash] == null)
                    {
                        // Dropping the empty entry keeps Invoke from finding a null delegate.
                        eventTable.Remove(hash);
                    }
                }
            }
        }

        /// <summary>
        /// Drops every handler for the name at once, whoever added them.
        /// </summary>
        public static void RemoveAllListeners(string eventType)
        {
            lock (eventTable)
            {
                ulong hash = StringHelper.Hash(eventType);

                if (eventTable.ContainsKey(hash))
                {
                    eventTable.Remove(hash);
                }
            }
        }

        public static void Invoke(string eventType)
        {
            System.Delegate handler;
            ulong hash = StringHelper.Hash(eventType);

            // Invoking a name with no listeners does nothing.
            if (eventTable.TryGetValue(hash, out handler))
            {
                Callback c = handler as Callback;
                if (c != null)
                {
                    // Handlers run synchronously inside Invoke; one that throws stops those after
                    // it.
                    c();
                }
            }
        }

        private static Dictionary<ulong, System.Delegate> eventTable = new Dictionary<ulong, System.Delegate>();
    }

    /// <summary>
    /// Each type argument gets its own static table, so a listener added through
    /// Notifications&lt;int&gt; is never reached by Notifications&lt;string&gt;.Invoke with the
    /// same name.
    /// </summary>
    public static class Notifications<T>
    {
        public static void AddListener(string eventType, Callback<T> handler)
        {
            lock (eventTable)
            {
                ulong hash = StringHelper.Hash(eventType);

                if (!eventTable.ContainsKey(hash))
                {
                    eventTable.Add(hash, null);
                }

                eventTable[hash] = System.Delegate.Combine(eventTable[hash], handler);
            }
        }

        public static void RemoveListener(string eventType, Callback<T> handler)
        {
            lock (eventTable)
            {
                ulong hash = StringHelper.Hash(eventType);

                if (eventTable.ContainsKey(hash))
                {
                    eventTable[hash] = System.Delegate.Remove(eventTable[hash], handler);
                    if (eventTable[hash] == null)
                    {
                        eventTable.Remove(hash);
                    }
                }
            }
        }

        public static void RemoveAllListeners(string eventType)
        {
            lock(eventTable)
            {
                ulong hash = StringHelper.Hash(eventType);

                if (eventTable.ContainsKey(hash))
                {
                    eventTable.Remove(hash);
                }
            }
        }

        public static void Invoke(string eventType, T arg1)
        {
            System.Delegate handler;
            ulong hash = StringHelper.Hash(eventType);

            if (eventTable.TryGetValue(hash, out handler))
            {
                Callback<T> callback = handler as Callback<T>;
                if (callback != null)
                {
                    callback(arg1);
                }
            }
        }

        /// <summary>
        /// Clears every event for this T at once; the parameterless class has no such method.
        /// </summary>
        public static void Clear()
        {
            lock (eventTable)
            {
                eventTable.Clear();
            }
        }

        private static Dictionary<ulong, System.Delegate> eventTable = new Dictionary<ulong, System.Delegate>();
    }
}
