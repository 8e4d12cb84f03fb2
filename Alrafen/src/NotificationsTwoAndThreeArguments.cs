using System;
using System.Collections.Generic;

namespace Alrafen
{	///<summary>EventManager allows to register callback functions and blocks of code located in other objects.
/// All existing objects can be notified. This will avoid coupling objects together in order to make methods being called by other objects.
/// 
/// IMPORTANT NOTE's:
/// * RemoveListener : delegates does not need to exist in the list in order to be removed.
/// IE: try to remove a listener that never was added does not throws an exception
/// * RemoveAllListeners: all delegates will be removed so be carefull</summary>
	public static class Notifications<T,U>
	{
		/// <summary>
		/// Each closed generic type, such as Notifications&lt;int,string&gt;, gets its own static
		/// table, so listeners and invokers must use the same type arguments to meet. Keys are
		/// hashes of the event name, so two names with the same hash share one entry.
		/// </summary>
		static Dictionary<ulong,Delegate> eventTable = new Dictionary<ulong, Delegate> ();
        
		///<summary>Method used to add a custom event listener</summary>
		///<param name="eventType">The event which this object wants to listen</param>
		///<param name="handler">The method(s) inside this object which should be called when the event is launched</param>
		public static void AddListener(string eventType, Callback<T,U>  handler)
		{
			lock (eventTable) 
			{
				ulong key = eventType.Hash();
				if (!eventTable.ContainsKey(key))
				{
					// Seeding the key with null lets Delegate.Combine start a new invocation list
					// on the first add.
					eventTable.Add(key, null );
				}			
				// Adding the same handler twice puts it in the list twice, so it runs twice per
				// Invoke and needs two removals.
				eventTable[key] = Delegate.Combine(eventTable[key], handler);
			}
		}
		
		///<summary>Method used to remove a custom event listener</summary>
		///<param name="eventType">The event which this object is listening</param>
		///<param name="handler">The method(s) which are being called when the event is launched</param>
		public static void RemoveListener(string eventType,Callback<T,U> handler) 
		{	
			lock (eventTable) 
			{
				ulong key = eventType.Hash();
				//Remove Listener from Dictionary
				if (eventTable.ContainsKey(key))
				{
					// Delegate.Remove takes out only the last matching occurrence and returns null
					// once the list is empty.
					eventTable[key] = Delegate.Remove(eventTable[key], handler);

					// Dropping empty entries keeps the table from collecting keys that no longer
					// have any listener.
					if ( eventTable[key] == null )
					{
						eventTable.Remove(key);
					}
				}
			}	
		}
		
		///<summary>Method used to remove all custom events listeners</summary>
		///<param name="eventType">The event which this object is listening</param>
		public static void RemoveAllListeners(string eventType) 
		{
			lock (eventTable) 
			{
				ulong key = eventType.Hash();				
				if (eventTable.ContainsKey(key))
				{
					eventTable.Remove (key);
				}
			}
		}
		
		///<summary>Method used to dispatch a custom event</summary>
		///<param name="eventType">The event which is going to be dispatched</param>
		public static void Invoke(string eventType,T arg1,U arg2)
        {
			// Invoke reads the table without taking the lock, so it is not guarded against a
			// concurrent add or remove from another thread.
			ulong key = eventType.Hash();
			Delegate delegateE;
			if (eventTable.TryGetValue(key, out delegateE))
			{
                // The cast fails to null only if the stored delegate has another type, in which
                // case nothing is called.
                Callback<T, U> callback = delegateE as Callback<T, U>;
                if (callback != null)
                {
                    // An exception thrown by one handler stops the handlers after it in the list
                    // from running.
                    callback(arg1,arg2);
                }
			}
        }
	}
    
    ///<summary>EventManager allows to register callback functions and blocks of code located in other objects.
    /// All existing objects can be notified. This will avoid coupling objects together in order to make methods being called by other objects.
    /// 
    /// IMPORTANT NOTE's:
    /// * RemoveListener : delegates does not need to exist in the list in order to be removed.
    /// IE: try to remove a listener that never was added does not throws an exception
    /// * RemoveAllListeners: all delegates will be removed so be carefull</summary>
    public static class Notifications<T, U, V> {
        /// <summary>
        /// This is a separate table from the two-argument version, so an event registered there is
        /// not seen here.
        /// </summary>
        static Dictionary<ulong, Delegate> eventTable = new Dictionary<ulong, Delegate>();

        ///<summary>Method used to add a custom event listener</summary>
        ///<param name="eventType">The event which this object wants to listen</param>
        ///<param name="handler">The method(s) inside this object which should be called when the event is launched</param>
        public static void AddListener(string eventType, Callback<T, U, V> handler) {
            lock (eventTable) {
                ulong key = eventType.Hash();
                if (!eventTable.ContainsKey(key)) {
                    eventTable.Add(key, null);
                }
                // Duplicates add up here the same way as in the two-argument version.
                eventTable[key] = Delegate.Combine(eventTable[key], handler);
            }
        }

        ///<summary>Method used to remove a custom event listener</summary>
        ///<param name="eventType">The event which this object is listening</param>
        ///<param name="handler">The method(s) which are being called when the event is launched</param>
        public static void RemoveListener(string eventType, Callback<T, U, V> handler) {
            lock (eventTable) {
                ulong key = eventType.Hash();
                //Remove Listener from Dictionary
                if (eventTable.ContainsKey(key)) {
                    // When the last handler is removed the result is null and the key is dropped
                    // below.
                    eventTable[key] = Delegate.Remove(eventTable[key], handler);

                    if (eventTable[key] == null) {
                        eventTable.Remove(key);
                    }
                }
            }
        }

        ///<summary>Method used to remove all custom events listeners</summary>
        ///<param name="eventType">The event which this object is listening</param>
        public static void RemoveAllListeners(string eventType) {
            lock (eventTable) {
                ulong key = eventType.Hash();
                if (eventTable.ContainsKey(key)) {
                    eventTable.Remove(key);
                }
            }
        }

        ///<summary>Method used to dispatch a custom event</summary>
        ///<param name="eventType">The event which is going to be dispatched</param>
        public static void Invoke(string eventType, T arg1, U arg2, V arg3) {
            ulong key = eventType.Hash();
            Delegate delegateE;
            // There is no lock here, the same as in the two-argument Invoke.
            if (eventTable.TryGetValue(key, out delegateE)) {
                Callback<T, U, V> callback = delegateE as Callback<T, U, V>;
                if (callback != null) {
                    callback(arg1, arg2, arg3);
                }
            }
        }
    }
}
