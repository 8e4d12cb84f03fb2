/*
 * Holds a named set of key/value properties that AnalyticsManager sends once DataReady is set,
 * then clears through ResetEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Alrafen.Analytics
{
    public abstract class CustomEvent
    {
        public CustomEvent( string name)
        {
            _data = new Dictionary<string, object>();
            _name = name;
            _dataAvailableToSend = false;
        }

        public void ResetEvent()
        {
            _data.Clear();
            DataReady = false;
        }

        public void SetProperty( string name, object value )
        {
            // Indexer assignment adds or overwrites, so setting a key twice keeps the last value.
            _data[name] = value;
        }

        public bool RemoveProperty(string name)
        {
            return _data.Remove(name);
        }

        /// <summary>
        /// Returns null both for a missing or empty name and for a key stored with a null value.
        /// </summary>
        public object GetProperty(string name)
        {
            object returnedValue = null;
            if (!String.IsNullOrEmpty(name) && this._data.ContainsKey(name))
            {
                returnedValue = _data[name];
            }
            return returnedValue;
        }

        public bool DataReady
        {
            get
            {
                return _dataAvailableToSend;
            }
            set
            {
                _dataAvailableToSend = value;
            }
        }

        /// <summary>
        /// Internal so AnalyticsManager reads the name, data and ready flag directly.
        /// </summary>
        internal Dictionary<string, object> _data;
        internal string _name;

        internal bool _dataAvailableToSend;
    }

}
