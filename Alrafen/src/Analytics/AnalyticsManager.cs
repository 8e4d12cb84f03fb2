/*
 * Queues custom analytics events and sends the ready ones through Unity Analytics, and also
 * reports purchases and session length. Initialize must run first: it creates the event list,
 * reads flags from its parameters and records the session start. Callers register events and set
 * DataReady; each fixed update, and again on quit or mobile pause, CheckForReadyEvents passes each
 * ready event to SendData, which sends it when enabled and resets it. PrintResult logs each Unity
 * Analytics outcome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace Alrafen.Analytics
{
    public class AnalyticsManager : Manager
    {
        #region initialization

        /// <summary>
        /// Parameters are matched by their ToString text: "UnityAnalytics" enables sending and
        /// "Mobile" enables pause handling; any other value is ignored.
        /// </summary>
        public override void Initialize(params object[] parameters)
        {

            Debug.Log("AnalyticsManager::Initialize()");

            base.Initialize(parameters);
            _eventsFactory = new List<CustomEvent>();
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i].ToString().CompareTo("UnityAnalytics") == 0)
                {
                    _unityAnalyticsEnabled = true;
                    Debug.Log("AnalyticsManager::Initialize: UnityAnalytics Enabled");
                }
                else if (parameters[i].ToString().CompareTo("Mobile") == 0)
                {
                    _isMobileDevice = true;
                    Debug.Log("AnalyticsManager::Initialize:  App marked as mobile");
                }
            }

            _initDateTime = DateTime.Now;
        }

        public override void DeInitialize()
        {
            Debug.Log("AnalyticsManager::DeInitialize()");
            _eventsFactory.Clear();
            base.DeInitialize();
        }

        #endregion

        #region functionality

        /// <summary>
        /// Runs every fixed step, so a ready event goes out within one fixed step of DataReady
        /// being set.
        /// </summary>
        protected override void ManagerFixedUpdate()
        {
            CheckForReadyEvents();
        }
        protected override void ManagerPause(bool paused)
        {
            base.ManagerPause(paused);

            if (_isMobileDevice)
                MobilePause(paused);

        }
        protected override void ManagerQuit()
        {
            // Reports seconds since Initialize or the last mobile resume, such as "90" for a
            // session of a minute and a half, before the last flush of ready events.
            if (_unityAnalyticsEnabled)
                Notifications<string>.Invoke("SessionEnded", (DateTime.Now - _initDateTime).TotalSeconds.ToString() );
            
            CheckForReadyEvents();
            base.ManagerQuit();
        }

        /// <summary>
        /// Returns its argument. Duplicates are allowed; a ready event listed twice is sent once,
        /// because the first SendData resets DataReady before the second entry is checked.
        /// </summary>
        public CustomEvent RegisterEvent(CustomEvent customEvent)
        {
            _eventsFactory.Add(customEvent);
            return customEvent;
        }

        public void UnregisterEvent(CustomEvent customEvent)
        {
            // Removes only the first occurrence; an event that was never registered is ignored.
            _eventsFactory.Remove(customEvent);
        }

        public void Transaction(string productId, decimal price, string currency, string receipt, string signature)
        {
            if (_unityAnalyticsEnabled)
            {
                AnalyticsResult result = UnityEngine.Analytics.Analytics.Transaction(productId,price,currency,receipt,signature);
                PrintResult(result);
            }
        }

        protected void SendData(CustomEvent evnt)
        {
            // A nameless event is not reset, so it stays ready and this warning repeats on each
            // check.
            if ( String.IsNullOrEmpty(evnt._name))
            {
                Debug.LogWarning("CustomEvent::SendData: eventName is empty!");
                return;
            }

            if (_unityAnalyticsEnabled)
            {
               AnalyticsResult result = UnityEngine.Analytics.Analytics.CustomEvent(evnt._name, evnt._data);
                PrintResult(result);
            }
            
            // Runs whether sending is disabled or the call failed, clearing data and flag so the
            // event waits for DataReady to be set again.
            evnt.ResetEvent();
        }
        /// <summary>
        /// On pause, with sending enabled, ends the session and flushes ready events like quit
        /// does; on resume, moves the start time so the next duration counts from the resume.
        /// </summary>
        private void MobilePause(bool paused)
        {
            if (paused)
            {
                if (_unityAnalyticsEnabled)
                {
                    Notifications<string>.Invoke("SessionEnded", (DateTime.Now - _initDateTime).TotalSeconds.ToString());
                    CheckForReadyEvents();
                }
            }
            else
            {
                _initDateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Only logs; SendData resets the event whatever the result, so a failed send is not
        /// retried.
        /// </summary>
        private void PrintResult( AnalyticsResult result)
        {
            switch (result)
            {
                case AnalyticsResult.SizeLimitReached:
                    Debug.LogError("AlrafenAnalytics (UnityAnalytics): Caution! Limit of 500 characters for the dictionary content per custom event reached");
                    break;

                case AnalyticsResult.TooManyRequests:
                    Debug.LogError("AlrafenAnalytics (UnityAnalytics): Caution! Limit of 100 custom events per hour per user reached");
                    break;

                case AnalyticsResult.TooManyItems:
                    Debug.LogError("AlrafenAnalytics (UnityAnalytics): Caution! Limit of 10 parameters per custom event reached");
                    break;

                case AnalyticsResult.AnalyticsDisabled:
                    Debug.LogError("AlrafenAnalytics (UnityAnalytics): Caution! Unity Analytics is disabled");
                    break;

                case AnalyticsResult.InvalidData:
                    Debug.LogError("AlrafenAnalytics (UnityAnalytics): Caution! Invalid argument type");
                    break;

                case AnalyticsResult.NotInitialized:
                    Debug.LogError("AlrafenAnalytics (UnityAnalytics): Caution! Unity Analytics not initialized");
                    break;

                case AnalyticsResult.UnsupportedPlatform:
                    Debug.LogError("AlrafenAnalytics (UnityAnalytics): Caution! This platform doesn't support Analytics");
                    break;

                case AnalyticsResult.Ok: 
                    Debug.Log("AlrafenAnalytics (UnityAnalytics): Analytics correctly sent");
                    break;

                default: break;
            }
        }
        #endregion

        #region private

        private void CheckForReadyEvents()
        {
            // Events without DataReady keep their data for a later check.
            foreach (CustomEvent evnt in _eventsFactory)
            {
                if (evnt._dataAvailableToSend)
                    SendData(evnt);
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Registered events in registration order, created in Initialize.
        /// </summary>
        private List<CustomEvent> _eventsFactory;

        private bool _unityAnalyticsEnabled = false;
        private DateTime _initDateTime;
        private bool _isMobileDevice = false;

        #endregion

    }
}
