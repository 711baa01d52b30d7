/*
 * Keeps an ordered list of viewer commands that callers can walk by index, through Count and
 * Command, or look up by ID with CommandByID.
 */
using System.Collections.Generic;
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.SearchClient
{
	public class CommandsManager : IViewerCommandsManager
	{
		private readonly List<IViewerCommand> _commands;

		public CommandsManager()
		{
			_commands = new List<IViewerCommand>();
		}

		public int Count
		{
			get { return _commands.Count; }
		}

		public IViewerCommand Command(int index)
		{
			return _commands[index];
		}

		/// <summary>
		/// Registration keeps the first command for each ID. A command whose ID matches one already
		/// held, ignoring case ("Open" against "OPEN"), is dropped without notice.
		/// </summary>
		public void RegisterCommand(IViewerCommand command)
		{
			foreach(IViewerCommand cmd in _commands)
			{
                if (string.Compare(cmd.ID, command.ID, true) == 0)
					return;
			}

			_commands.Add(command);
		}

		public IViewerCommand CommandByID(string commandID)
		{
			foreach (IViewerCommand cmd in _commands)
			{
                if (string.Compare(cmd.ID, commandID, true) == 0)
                    return cmd;
			}
			return null;
		}
	}
}
