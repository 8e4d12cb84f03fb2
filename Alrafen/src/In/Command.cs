/*
 * Binds one named command to a list of Unity input names and answers input queries for the command
 * as a whole. Each button or key query returns true as soon as any bound input reports true, and
 * false for an empty list; GetAxis picks the strongest axis reading. The query methods are virtual
 * so subclasses can read the same inputs another way.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Alrafen.In
{
	///<summary> Command</summary>
	public class Command 
	{
		/* #METHODS */
		public Command(List<string> inputs, string nameId)
		{
			// Keeps the caller's list itself, so later changes to it through either side are
			// shared.
			this.inputs = inputs;
			this.nameId = nameId;
		}

		public Command(string input, string nameId)
		{
			inputs = new List<string>();
			inputs.Add(input);
			this.nameId = nameId;
		}	

		public Command( string nameId )
		{
			inputs = new List<string>();
			this.nameId = nameId;
		}

		public void AddInput(string input)
		{
			inputs.Add (input);
		}

		public void RemoveInput(string input)
		{
			inputs.Remove (input);
		}

		public string GetID()
		{
			return nameId;
		}

        /// <summary>
        /// Button queries pass each entry as a button name from the input settings, while key
        /// queries pass it as a key name.
        /// </summary>
        public virtual bool GetButtonDown() {

			for (int jointCount = 0; jointCount < inputs.Count; ++jointCount) {
				if (Input.GetButtonDown (inputs [jointCount])) {
					return true;
				}
			}

			return false;
        }

		public virtual bool GetKeyDown()
        {	

			for ( int jointCount = 0; jointCount < inputs.Count; ++jointCount )
			{	
				if ( Input.GetKeyDown( inputs[jointCount] ) )
				{	
					return true;
				}
			}

			return false;
        }

		public virtual bool GetButtonUp()
        {	

			for ( int jointCount = 0; jointCount < inputs.Count; ++jointCount )
			{	
				if ( Input.GetButtonUp ( inputs[jointCount] ) )
					{	
					return true;
				}
			}

			return false;
        }

		public virtual bool GetKeyUp()
        {
			for ( int jointCount = 0; jointCount < inputs.Count; ++jointCount )
			{	
				if ( Input.GetKeyUp( inputs[jointCount] ) )
				{	
					return true;
				}
			}

			return false;
        }

		public virtual bool GetButton()
        {	
			for ( int jointCount = 0; jointCount < inputs.Count; ++jointCount )
			{	
				if ( Input.GetButton ( inputs[jointCount] ) )
				{	
					return true;
				}
			}

			return false;
        }

		public virtual bool GetKey()
        {	
			for ( int jointCount = 0; jointCount < inputs.Count; ++jointCount )
			{	
				if ( Input.GetKey ( inputs[jointCount] ) )
				{	
					return true;
				}
			}

			return false;
        }


		
		///<summary> Method that gets the axis signal of dinamically binded joints for a given axis</summary>
		///<returns> Returns the axis signal value of dinamically binded joints for a given axis</returns> 
		public float GetAxis()
		{	
			// Keeps the reading with the largest magnitude, sign included: inputs reading 0.4 and
			// -0.7 give -0.7; on a tie the earlier input wins, and no inputs give 0.
			float value = 0;
			for ( int jointCount = 0; jointCount < inputs.Count; ++jointCount )
			{	
				float axisValue = (Input.GetAxis ( inputs[jointCount] ));
				if ( Mathf.Abs(axisValue) > Mathf.Abs(value) )
				{
					value = axisValue;
				}
			}

			return value;

		}

		/* #MEMBERS */
		protected List<string> inputs;
		protected string nameId;
	}
}
