using UnityEngine;
using System.Collections.Generic;


namespace Alrafen.In
{
    ///<summary> CommandFalsingButtonPerAxis</summary>
    ///
    ///< remarks> Class for getting the simulation of buttons attached to a given axis in a controller.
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
    public class CommandFalsingButtonPerAxis : Command
    {
        /* #METHODS */
        public CommandFalsingButtonPerAxis( List<string> inputs, string nameId ) : base( inputs, nameId ) { }

        /// <summary>
        /// The base constructor already built this list, so it is built again here with the same
        /// contents.
        /// </summary>
        public CommandFalsingButtonPerAxis( string input, string nameId ) : base( input, nameId ) {
            this.inputs = new List<string>();
            this.inputs.Add( input );
            this.nameId = nameId;
        }

        public CommandFalsingButtonPerAxis( string nameId ) : base( nameId ) {
            this.inputs = new List<string>();
            this.nameId = nameId;
        }

        /// <summary>
        /// This reads bound axes as a held button. The largest magnitude is taken and counts as
        /// held past 0.3, so both -0.4 and 0.4 count as pressed.
        /// </summary>
        public override bool GetKey()
        {
            float value = 0;
            for( int jointCount = 0; jointCount < inputs.Count; ++jointCount )
            {
                float axisValue = ( Input.GetAxis( inputs[ jointCount ] ) );
                if( Mathf.Abs( axisValue ) > Mathf.Abs( value ) )
                {
                    value = axisValue;
                }
            }
            if( Mathf.Abs( value ) > 0.3f )
                return true;

            return false;
        }
        /// <summary>
        /// The edge and button queries are not supported for axis-backed commands. They log an
        /// error and always return false.
        /// </summary>
        public override bool GetButtonDown() {
            DebugLog.LogError("GetButtonDown doesnt work on CommandFalsingButtongPerAxis, if you want to use this method, try to use the Command class instead");
            return false;
        }

        public override bool GetKeyDown() {
            DebugLog.LogError( "GetKeyDown doesnt work on CommandFalsingButtongPerAxis, if you want to use this method, try to use the Command class instead" );
            return false;
        }

        public override bool GetButtonUp() {
            DebugLog.LogError( "GetButtonUp doesnt work on CommandFalsingButtongPerAxis, if you want to use this method, try to use the Command class instead" );
            return false;
        }

        public override bool GetKeyUp() {
            DebugLog.LogError( "GetKeyUp doesnt work on CommandFalsingButtongPerAxis, if you want to use this method, try to use the Command class instead" );
            return false;
        }

        public override bool GetButton() {
            DebugLog.LogError( "GetButton doesnt work on CommandFalsingButtongPerAxis, if you want to use this method, try to use the Command class instead" );
            return false;
        }
    }
}
