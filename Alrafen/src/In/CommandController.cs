/*
 * Holds a list of Command objects that callers look up by ID, and can swap its whole list with
 * another controller.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Alrafen.In
{
	///<summary> CommandController</summary>
	public class CommandController 
	{
		/* #METHODS */
		public CommandController( ) {
			_commands = new List<Command>();
		}

		public CommandController( List<Command> commands ) {
			_commands = commands;
		}

		public void AddCommand(Command command)
		{
			_commands.Add(command);
		}

		public void RemoveCommand(Command command)
		{
			_commands.Remove(command);
		}

		public List<Command> GetCommands()
		{
			return _commands;
		}

		public void overrideCommands( List<Command> overrideCommands )
		{
			_commands = overrideCommands;
		}

		/// <summary>
		/// Swaps list references, not contents: the other list is saved first because overriding
		/// the other controller would otherwise lose it.
		/// </summary>
		public void SwitchControllerCommands( CommandController otherController )
		{
			List<Command> otherControllerCommands = otherController.GetCommands();
			otherController.overrideCommands( _commands );
			overrideCommands( otherControllerCommands );
		}


		/// <summary>
		/// Linear search returning the first command whose ID matches, or null when none does.
		/// </summary>
		public Command GetCommand(string nameID)
		{
			for(int i=0;i<_commands.Count;++i)
			{
				if(_commands[i].GetID().Equals(nameID)) return _commands[i];
			}
			
			return null;
		}

		/* #PROPERTIES */
		/* #MEMBERS */
		List<Command> _commands;
	}
}
