/*
 * A viewer command with the copy-link-to-document ID. Execute passes sender and parameter to the
 * onExecuteEvent subscribers and does nothing when none are attached.
 */
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.SearchClient
{
	public class CopyLinkToDocumentToClipboardCommand : IViewerCommand
	{
		#region Implementation of IViewerCommand

		public string ID
		{
            get { return ViewerCommands.CopyLinkToDocumentToClipboard; }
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
