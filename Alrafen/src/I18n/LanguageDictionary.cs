/*
 * Keeps ulong-keyed strings in a Dictionary at runtime and copies them into two parallel lists
 * that Unity can serialize, with LanguageLong carrying each key as a string.
 */
using System.Collections.Generic;

namespace Alrafen.I18n
{
	using System;
	using UnityEngine;

	/// <summary>
	/// serialization-friendly dictionary
	/// </summary>
	[Serializable]
	public class LanguageDictionary : ISerializationCallbackReceiver
	{
		[SerializeField]
		private List<LanguageLong> _keys;

		[SerializeField]
		private List<String> _values;

		/// <summary>
		/// Holds the live data, while the lists are used only around serialization.
		/// </summary>
		private Dictionary<ulong, String> _dictionary;
		public Dictionary<ulong, String> Dictionary
		{
			get { return ( _dictionary ); }
		}


		public LanguageDictionary()
		{
			_dictionary = new Dictionary<ulong, String>();
			_keys = new List<LanguageLong>();
			_values = new List<string>();
		}


		public void OnBeforeSerialize()
		{
			_keys.Clear();
			_values.Clear();

			foreach ( var kvp in _dictionary )
			{
				_keys.Add( kvp.Key );
				_values.Add( kvp.Value );
			}
		}

		public void OnAfterDeserialize()
		{
			_dictionary = new Dictionary<ulong, String>();
			
			// Entries are paired only up to the length of the shorter list, and a repeated key
			// makes Dictionary.Add throw.
			for ( int i = 0; i != Mathf.Min( _keys.Count, _values.Count ); i++ )
			{
				_dictionary.Add( _keys[ i ], _values[ i ] );
			}

			// The lists are emptied after the rebuild, and OnBeforeSerialize fills them again from
			// the dictionary.
			_keys.Clear();
			_values.Clear();
		}
	}
	/// <summary>
	/// unity serialization-friendly wrapper for a 64-bit int
	/// </summary>
	[Serializable]
	public class LanguageLong : ISerializationCallbackReceiver
	{
		private ulong _value;

		[HideInInspector]
		[SerializeField]
		private string _savedValue;

		public void OnBeforeSerialize()
		{
			_savedValue = _value.ToString();
		}

		public void OnAfterDeserialize()
		{
			// An empty string leaves _value as it is, and a string that won't parse sets it to 0
			// through TryParse.
			if ( !string.IsNullOrEmpty( _savedValue ) )
				ulong.TryParse( _savedValue, out _value );
		}

		/// <summary>
		/// A null LanguageLong throws NullReferenceException here.
		/// </summary>
		public static implicit operator ulong( LanguageLong languageLong )
		{
			return ( languageLong._value );
		}

		public static implicit operator LanguageLong( ulong languageLong )
		{
			return ( new LanguageLong() {_value = languageLong} );
		}
	}
}
