/*
 * A viewer command registered under ViewerCommands.OpenCommandID. Execute relays sender and
 * parameter to the onExecuteEvent handlers and returns without effect when none are subscribed.
 */
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.SearchClient
{
    public class OpenDocumentViewerCommand : IViewerCommand
	{
		#region Implementation of IViewerCommand

		public string ID
		{
            get { return ViewerCommands.OpenCommandID; }
		}

        public void Execute(object sender, object param)
		{
			if (onExecuteEvent == null)
				return;

			onExecuteEvent(sender, param);
		}

		public event ExecuteEventHandler onExecuteEvent;

		#endregion
	}
}
