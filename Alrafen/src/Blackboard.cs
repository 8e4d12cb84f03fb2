/*
 * Stores variables as strings in two dictionaries, a volatile one emptied by BlackboardLateUpdate
 * and a persistent one kept until removed, and evaluates three-token expressions against them.
 * Keys are lowercased on every get, set and remove, and Evaluate lowercases the whole expression,
 * so names and values written through it compare without regard to case. Setting or removing a
 * variable sends a notification carrying the lowercased key.
 */
using System.Collections.Generic;
using System.Text;

namespace Alrafen
{
    public class Blackboard
    {
        /// <summary>
        /// Assignment with "=" writes the volatile store and ":=" the persistent one, both
        /// returning true; every other operator reads only the volatile store and any unknown
        /// operator returns false.
        /// </summary>
        public bool Evaluate(string expression)
        {
            char[] separator = { ' ' };
            // Lowercasing before splitting stores values lowercase too: "State = Idle" puts "idle"
            // under "state", and runs of spaces are dropped, so "hp   ==  10" still gives three
            // tokens.
            string[] substrings = expression.ToLower().Split(separator, System.StringSplitOptions.RemoveEmptyEntries);

            // Exactly three tokens are needed; "a == b c" has four and evaluates false.
            if (substrings != null && substrings.Length == 3)
            {
                if (substrings[1] == "=")
                {
                    SetVariable(substrings[0], substrings[2]);
                    return true;
                }
                else if (substrings[1] == ":=")
                {
                    SetVariable(substrings[0], substrings[2], true);
                    return true;
                }
                else
                {
                    // A missing key gives null and the expression is false for every operator,
                    // even "!=": "x != 5" with no x is false.
                    string value = GetVariable<string>(substrings[0]);

                    if (value != null)
                    {
                        if (substrings[1] == "==")
                        {
                            if (value == substrings[2])
                            {
                                return true;
                            }
                        }
                        else if (substrings[1] == "!=")
                        {
                            if (value != substrings[2])
                            {
                                return true;
                            }
                        }
                        else if (substrings[1] == ">")
                        {
                            // CompareTo compares text under the current culture, not numbers: "10"
                            // > "9" is false because '1' sorts before '9'.
                            if (value.CompareTo(substrings[2]) > 0)
                            {
                                return true;
                            }
                        }
                        else if (substrings[1] == "<")
                        {
                            if (value.CompareTo(substrings[2]) < 0)
                            {
                                return true;
                            }
                        }
                        else if (substrings[1] == ">=")
                        {
                            // The extra equality test adds exact string equality to a positive
                            // comparison, so "5 >= 5" is true.
                            if (value.CompareTo(substrings[2]) > 0 || value == substrings[2])
                            {
                                return true;
                            }
                        }
                        else if (substrings[1] == "<=")
                        {
                            if (value.CompareTo(substrings[2]) < 0 || value == substrings[2])
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Clears the volatile variables.
        /// </summary>
        public void BlackboardLateUpdate()
        {
            // Clears volatile variables only. Game calls it at the end of every frame.
            volatileVariables.Clear();
        }

        /// <summary>
        /// Gets a variable store in the blackboard.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="persistent">If set to <c>true</c> persistent.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public T GetVariable<T>(string key, bool persistent = false)
        {
            // A key may exist in both stores at once; the persistent flag alone picks which one is
            // read.
            Dictionary<string, string> variables = persistent ? persistentVariables : volatileVariables;

            if (variables.ContainsKey(key.ToLower()))
            {
                // Stored text is turned into T by Convert.ChangeType: GetVariable<int> on "12"
                // gives 12, and on "abc" throws FormatException.
                return (T)System.Convert.ChangeType(variables[key.ToLower()], typeof(T));
            }

            // A missing key gives default(T), so 0 for int and null for string.
            return default(T);
        }

        /// <summary>
        /// Sets a variable on the blackboard.
        /// </summary>
        /// <param name="key">Variables.</param>
        /// <param name="value">Value.</param>
        /// <param name="persistent">If set to <c>true</c> persistent.</param>
        public void SetVariable(string key, object value, bool persistent = false)
        {
            // The same key may be set in both stores; the flag decides which one is written.
            Dictionary<string, string> variables = persistent ? persistentVariables : volatileVariables;

            _auxKey = key.ToLower();

            if (variables.ContainsKey(_auxKey))
            {
                // Values are kept as their ToString text, while the notification below still
                // passes the original object.
                variables[_auxKey] = value.ToString();
            }
            else
            {
                variables.Add(_auxKey, value.ToString());
            }

            // Fires on every set, new or overwritten, in either store, with the lowercased key.
            Notifications<string, object>.Invoke("blackboard_setvariable", _auxKey, value);
        }

        /// <summary>
        /// Removes a variable from the blackboard.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="persistent">If set to <c>true</c> persistent.</param>
        public bool RemoveVariable(string key, bool persistent = false)
        {
            bool result = false;
            Dictionary<string, string> variables = persistent ? persistentVariables : volatileVariables;
            
            // Remove returns false for a missing key, and no notification is sent then.
            result = variables.Remove(key.ToLower());
            
            if (result)
            {
                // Uses the one-argument channel, unlike SetVariable's two-argument one, so
                // listeners for removals register with Notifications<string>.
                Notifications<string>.Invoke("blackboard_removevariable", key.ToLower());
            }
            
            return result;
        }
        
        /// <summary>
        /// Prints all variables stored on the Blackboard.
        /// </summary>
        /// <param name="stringBuilder">String builder.</param>
        public void Print(StringBuilder stringBuilder)
        {
            // A heading is written only when its store has entries, so an empty blackboard appends
            // nothing.
            if (volatileVariables.Count > 0)
            {
                stringBuilder.AppendLine("Volatile:");

                foreach (KeyValuePair<string, string> kvp in volatileVariables)
                {
                    stringBuilder.AppendLine("  " + kvp.Key + " = " + kvp.Value);
                }
            }

            if (persistentVariables.Count > 0)
            {
                stringBuilder.AppendLine("Persistent:");

                foreach (KeyValuePair<string, string> kvp in persistentVariables)
                {
                    stringBuilder.AppendLine("  " + kvp.Key + " = " + kvp.Value);
                }
            }
        }

        /// <summary>
        /// Holds the lowercased key between the lookup, the write and the notification in
        /// SetVariable.
        /// </summary>
        private string _auxKey;

        /// <summary>
        /// Lives until BlackboardLateUpdate clears it; comparison operators in Evaluate read only
        /// this store.
        /// </summary>
        private Dictionary<string, string> volatileVariables = new Dictionary<string, string>();
        
        /// <summary>
        /// Never cleared by this class; only RemoveVariable takes entries out.
        /// </summary>
        private Dictionary<string, string> persistentVariables = new Dictionary<string, string>();
    }

}
