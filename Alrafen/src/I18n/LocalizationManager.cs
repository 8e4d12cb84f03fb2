
namespace Alrafen.I18n
{
    using UnityEngine;

    /// <summary>
    /// singleton manager to handle reading and caching localized strings and their language
    /// </summary>
    public class LocalizationManager : Manager
    {
        /// <summary>
        /// Entry 0 is the fallback LoadLanguage uses when the requested language fails to load;
        /// keep it first.
        /// </summary>
        public static string[] supportedLanguages =
        {
            "English",
            "Afrikaans",
            "Arabic",
            "Basque",
            "Belarusian",
            "Bulgarian",
            "Catalan",
            "Chinese",
            "Czech",
            "Danish",
            "Dutch",
            "Estonian",
            "Faroese",
            "Finnish",
            "French",
            "German",
            "Greek",
            "Hebrew",
            "Hindi",
            "Hugarian",
            "Hungarian",
            "Icelandic",
            "Indonesian",
            "Italian",
            "Japanese",
            "Korean",
            "Latvian",
            "Lithuanian",
            "Norwegian",
            "Polish",
            "Portuguese",
            "Romanian",
            "Russian",
            "SerboCroatian",
            "Slovak",
            "Slovenian",
            "Spanish",
            "Swedish",
            "Thai",
            "Turkish",
            "Ukrainian",
            "Vietnamese",
            "ChineseSimplified",
            "ChineseTraditional"
        };

        /// <summary>
        /// Created in Initialize. GetMessage and Language throw before that.
        /// </summary>
        LocalizationTable localizationTable;

        /// <summary>
        /// localization manager is loaded on start. The system language is detected and the appropriate language file is loaded.
        /// </summary>
        public override void Initialize(params object[] parameters)
        {
            Debug.Log("LocalizationManager::Initialize()");
            var systemLanguage = GetSystemLanguageCode();

            Debug.Log("LocalizationManager::Initialize() System Language -->" + systemLanguage + "<--");
            localizationTable = new LocalizationTable();

            LoadLanguage(systemLanguage);

            base.Initialize(parameters);
        }

        public override void DeInitialize()
        {
            Debug.Log("LocalizationManager::DeInitialize()");
        }

        protected override void ManagerStart()
        {
        }

        /// <summary>
        /// Tries the requested language, then supportedLanguages[0]. "LanguageLoaded" carries the
        /// name actually loaded and is not sent if both loads fail.
        /// </summary>
        public void LoadLanguage(string path, string languageCode)
        {
            var language = languageCode;

            // if the language fails to load, we fall back to our default supported language.
            if (!localizationTable.Load(path, language))
            {
                language = supportedLanguages[0];

                // if the language fails to load here we're done...
                if (!localizationTable.Load(path, language))
                    language = null;
            }

            // if our language has been successfully loaded let the world know of the changes.
            if (language != null)
                Notifications<string>.Invoke("LanguageLoaded", language);
        }

        public void LoadLanguage(string languageCode)
        {
            LoadLanguage("", languageCode);
        }

        /// <summary>
        /// Gets the appropriate localized message, can supply a default message if none can be found.
        /// </summary>
        /// <param name="id">the id that references the stored value in our localization table</param>
        /// <param name="defaultMessage">an optional default value if the language or id can't be found</param>
        public string GetMessage(string id, string defaultMessage)
        {
            // A null id skips the lookup and returns the default.
            var message = defaultMessage;

            if (id != null)
                message = localizationTable.Table.TryGetValue(StringHelper.Hash(id), out message) ? message : defaultMessage;

            return message;
        }
        /// <summary>
        /// Returns null when the id is missing, unlike the overload above.
        /// </summary>
        public string GetMessage ( string id)
        {
            string str = null;

            if ( localizationTable.Table.TryGetValue ( StringHelper.Hash ( id ), out str ) )
                return str;
            else
                return null;
        }
        public string Language
        {
            get { return localizationTable.Language; }
        }

        string GetSystemLanguageCode()
        {
            //our language mappings, specified at http://msdn.microsoft.com/en-us/library/w2sa9yss.aspx, do not line up
            //exactly to Unity. Notable the Chinese Variants. We will not worry about the differences as they are super small in vocab :)
            return Application.systemLanguage.ToString();
        }
    }
}
