/*
 * Keeps one GameData object in memory and stores it as XML, either in PlayerPrefs under the
 * "Gamedata" key or in a file when a path is given. Initialize loads the data straight away. If
 * that load finds nothing or fails, the data is replaced with a fresh GameData at level 1, which
 * is saved at once. The XmlRoot and XmlElement attributes on GameData set the element names in the
 * stored XML.
 */
using Alrafen;
using UnityEngine;

using System.Text;

using System.Xml;
using System.Xml.Serialization;
using System;

namespace Data
{
    public class DataManager : Manager
    {
        /// <summary>
        /// Null until LoadGameData runs. After that, the property setter refuses null.
        /// </summary>
        private GameData _gameData;
        public override void Initialize(params object[] parameters)
        {
            Debug.Log("DataManager::Initialize()");
            base.Initialize(parameters);
            // Runs after base initialization and passes no path, so the PlayerPrefs copy is the
            // one read.
            LoadGameData();
        }        

        public override void DeInitialize()
        {
            Debug.Log("DataManager::DeInitialize()");
            base.DeInitialize();
        }

        protected override void ManagerStart()
        {
        }

        public void SaveGameData(string path = null)
        {
            // A null path selects PlayerPrefs, under the same key that LoadGameData reads back.
            if (path == null)
            {
                string xml = StringHelper.Save<GameData>(_gameData);

                PlayerPrefs.SetString("Gamedata", xml);
                // PlayerPrefs.Save writes to disk now rather than when the application quits.
                PlayerPrefs.Save();

            }
            else
            {
                FileHelper.Save(_gameData, path);
            }
            Debug.Log("Data saved");
        }

        public void LoadGameData(string path = null)
        {
            // Stays false when PlayerPrefs holds no entry or the file load throws, and that sends
            // control to the fallback below.
            bool loaded = false;
            if (path == null)
            {
                // PlayerPrefs.GetString returns an empty string for a missing key, so the length
                // test catches a first run.
                string xml = PlayerPrefs.GetString("Gamedata");
                if (xml != null && xml.Length > 0)
                {
                    _gameData = StringHelper.Load<GameData>(xml);
                    loaded = true;
                }
            }
            else
            {
                // Any exception while reading or parsing the file counts as not loaded.
                try
                {
                    _gameData = FileHelper.Load<GameData>(path);
                    loaded = true;
                }
                catch (Exception)
                {
                    loaded = false;
                }


            }
            if (!loaded)
            {
                // gamedata not loaded maybe empty or first time? Creating a new one.
                Debug.Log(" gamedata not loaded maybe empty or first time? Creating a new one.");
                _gameData = new GameData();
                // Saved with no path, so the fresh data goes to PlayerPrefs even when a file path
                // was passed in.
                SaveGameData();
            }                      
            Debug.Log("Data loaded");

        }


        public GameData GameData
        {
            get
            {
                return _gameData;
            }
            set
            {
                // A null assignment is ignored and the last data is kept.
                if (value != null)
                {
                    _gameData = value;
                }   
            }
        }

        protected override void ManagerUpdate()
        {
        }
    }

    /// <summary>
    /// These names fix the element names in saved XML, so the C# members can be renamed without
    /// changing the stored form as long as these strings stay the same.
    /// </summary>
    [XmlRoot("GameData")]
    public class GameData
    {
        private int _levelNumber;

        public GameData()
        {
            // New data starts at level 1.
            LevelNumber = 1;
        }

        [XmlElement("LevelNumber")]
        public int LevelNumber
        {
            get
            {
                return _levelNumber;
            }
            set
            {
                _levelNumber = value;
            }
        }
    }

}
