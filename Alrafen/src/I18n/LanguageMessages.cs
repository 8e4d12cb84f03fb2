
/*
 * A ScriptableObject that holds one language name and its messages, keyed by ulong ids. The static
 * CreateInstance overloads build the object through Unity and then fill it either from a ready
 * ulong-keyed dictionary or from a Hashtable whose string keys are hashed with StringHelper.Hash.
 * ToString sums up the language and the number of entries.
 */
namespace Alrafen.I18n
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Scriptable Object to store our strings in
    /// </summary>
    public class LanguageMessages : ScriptableObject
    {
        [SerializeField]
        private String _language;

        [SerializeField]
        private LanguageDictionary _messages;

        public String Language
        {
            get { return _language; }
        }

        /// <summary>
        /// Returns the stored dictionary itself, so edits made by callers change this object's
        /// contents.
        /// </summary>
        public Dictionary<ulong, string> Messages
        {
            get { return _messages.Dictionary; }
        }

        public LanguageMessages()
        {
            _language = "";
            _messages = new LanguageDictionary();
        }

        private void Initialize( String language, Dictionary<ulong, string> messages )
        {
            _language = language;

            foreach ( var message in messages.Keys )
            {
                _messages.Dictionary.Add( message, messages[ message ] );
            }
        }

        private void Initialize(String language, Hashtable hashtable)
        {
            _language = language;

            foreach (DictionaryEntry kvp in hashtable)
            {
                // Values go through ToString, so a null value throws, and two keys that hash to
                // the same id make Add throw.
                _messages.Dictionary.Add(StringHelper.Hash(kvp.Key.ToString()), kvp.Value.ToString());
            }
        }

        public static LanguageMessages CreateInstance( String language, Dictionary<ulong, string> messages )
        {
            var instance = CreateInstance<LanguageMessages>();
            instance.Initialize( language, messages );

            return instance;
        }

        public static LanguageMessages CreateInstance(String language, Hashtable hashtable)
        {
            var instance = CreateInstance<LanguageMessages>();
            instance.Initialize(language, hashtable);

            return instance;
        }

        /// <summary>
        /// Returns an empty instance whose language is "".
        /// </summary>
        public static new LanguageMessages CreateInstance()
        {
            return CreateInstance<LanguageMessages>();
        }

        public override string ToString()
        {
            // E.g. "Arabic with 120 strings".
            return string.Format( "{0} with {1} strings", _language, _messages.Dictionary.Count );
        }
    }
}
