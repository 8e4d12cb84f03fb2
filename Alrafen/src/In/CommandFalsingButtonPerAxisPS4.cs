using UnityEngine;
using System.Collections.Generic;

namespace Alrafen.In
{
    ///<summary> CommandFalsingButtonPerAxisPS4</summary>
    ///
    ///< remarks> Exception added to axis return for PS4, for a trigger [-1 -> 1] you must use this<para/>
    /// Class for getting the simulation of buttons attached to a given axis in a controller.
    /// Must create with command controller the name command binded to the button axis, which parameter name command must be unique.<para/> Values for button returned : <para/>  
    /// GetButtonDown = Not working<para/>
    /// GetCommandButtonUp = Not working<para/>
    /// GetCommandButton = Not working<para/>
    /// GetKey = Trigger buttons have axis defined gravity and sensitivity, you can change it on Unity Editor in 
    /// the Axis definition to modify the type of trigger you are gonna have (binary or analogic), even you can put more than 1 control for same axis changing the positive button,
    /// and axis to get from it<para/>
    /// GetCommandButtonUp = Not working<para/>
    /// GetCommandButton = Not working<para/>
    /// </remarks>
    public class CommandFalsingButtonPerAxisPS4 : Command
    {
        /* #METHODS */
        public CommandFalsingButtonPerAxisPS4( List<string> inputs, string nameId ) : base( inputs, nameId ) { }

        public CommandFalsingButtonPerAxisPS4( string input, string nameId )  : base( input, nameId ){
            this.inputs = new List<string>();
            this.inputs.Add( input );
            this.nameId = nameId;
        }

        public CommandFalsingButtonPerAxisPS4( string nameId ) : base( nameId ){
            this.inputs = new List<string>();
            this.nameId = nameId;
        }

        public override bool GetKey()
        {
            // A trigger axis here rests at -1. The code starts from -1 and keeps the highest
            // value, so only a positive direction counts.
            float value = -1;
            for( int jointCount = 0; jointCount < inputs.Count; ++jointCount )
            {
                float axisValue = ( Input.GetAxis( inputs[ jointCount ] ) );
                if( axisValue > value )
                {
                    value = axisValue;
                }
            }
            // The trigger counts as held once it goes past the midpoint 0. For example -0.2 is
            // released and 0.1 is pressed.
            if( value > 0.0f )
                return true;

            return false;
        }
        /// <summary>
        /// These always return false after logging, the same as in the non-PS4 version.
        /// </summary>
        public override bool GetButtonDown() {
            DebugLog.LogError("GetButtonDown doesnt work on CommandFalsingButtonPerAxisPS4, if you want to use this method, try to use the Command class instead");
            return false;
        }

        public override bool GetKeyDown() {
            DebugLog.LogError( "GetKeyDown doesnt work on CommandFalsingButtonPerAxisPS4, if you want to use this method, try to use the Command class instead" );
            return false;
        }

        public override bool GetButtonUp() {
            DebugLog.LogError( "GetButtonUp doesnt work on CommandFalsingButtonPerAxisPS4, if you want to use this method, try to use the Command class instead" );
            return false;
        }

        public override bool GetKeyUp() {
            DebugLog.LogError( "GetKeyUp doesnt work on CommandFalsingButtonPerAxisPS4, if you want to use this method, try to use the Command class instead" );
            return false;
        }

        public override bool GetButton() {
            DebugLog.LogError( "GetButton doesnt work on CommandFalsingButtonPerAxisPS4, if you want to use this method, try to use the Command class instead" );
            return false;
        }
    }
}
