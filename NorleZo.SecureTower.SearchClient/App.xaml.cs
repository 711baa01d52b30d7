using System;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.UIComponents;
using NorleZo.SecureTower.SecurityCenterServerAPI;
using System.IO;

namespace NorleZo.SecureTower.SearchClient
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		private const string ProtocolSearch = "FGST://";

		/// <summary>
		/// Equals WM_USER (1024) + 3, a private window message that the running instance receives.
		/// </summary>
		private const uint WM_OPENDOCUMENT = 1027;

		/// <summary>
		/// The exception is logged, then passed to WinForms thread-exception handling.
		/// </summary>
		private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			Log.MainLog.Error("Unhandled exception: ", e.Exception);
			// WinForms style processing
			System.Windows.Forms.Application.OnThreadException(e.Exception);
		}

		/// <summary>
		/// Pumps pending dispatcher work: a nested frame runs until the Background-priority
		/// ExitFrame callback clears its Continue flag, so queued work of higher priority runs
		/// first.
		/// </summary>
		public static void DoEvents()
		{
			DispatcherFrame frame = new DispatcherFrame();
			System.Windows.Threading.DispatcherOperation dispatcherOperation = System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, _exitFrameCallback, frame);
			System.Windows.Threading.Dispatcher.PushFrame(frame);
			// If the DispatcherOperation is still going, abort it
			if (dispatcherOperation.Status != System.Windows.Threading.DispatcherOperationStatus.Completed)
			{
				dispatcherOperation.Abort();
			}
		}

		private static object ExitFrame(object state)
		{
			DispatcherFrame frame = state as DispatcherFrame;
			frame.Continue = false;
			return null;
		}

		private static System.Windows.Threading.DispatcherOperationCallback _exitFrameCallback = new System.Windows.Threading.DispatcherOperationCallback(ExitFrame);

		private void Application_Startup(object sender, StartupEventArgs e)
		{
			Log.LogPath = Path.Combine(ProjectCommonInformation.CurrentUserDataPath,
				Path.GetFileName(System.Reflection.Assembly.GetEntryAssembly().Location) + ".log");

			var args = e.Args;

			if (args.Length > 0)
				Log.MainLog.Info("Command line: " + Environment.CommandLine);

			bool showHelp = false;

			string uri = null;

			// The first protocol switch returns at once; a later "-open" replaces the ID from an
			// earlier one.
			for (int i=0, count = args.Length; i<count; i++)
			{
				var arg = args[i].ToLower();

				switch (arg)
				{
				case "-register_protocol":
					RegisterProtocol();
					Log.MainLog.Info("Exit application.");
					Shutdown();
					return;
				case "-unregister_protocol":
					UnregisterProtocol();
					Log.MainLog.Info("Exit application.");
					Shutdown();
					return;
				case "-open":
					// "-open" with no value after it ends startup.
					if (++i >= count)
					{
						showHelp = true;
						break;
					}

					uri = args[i];
					if (uri.ToLower().IndexOf(ProtocolSearch.ToLower()) == 0)
						uri = uri.Substring(ProtocolSearch.Length);

					break;
				default:
					MessageBox.Show("Unknown parameter: '" + arg.ToLower() + "'.");
					showHelp = true;
					break;
				}

				if (showHelp)
					break;
			}

			// An unknown switch or a missing "-open" value ends the process before any window
			// opens.
			if (showHelp)
			{
				Shutdown();
				return;
			}

			Log.MainLog.Info("Start application.");

			string executingAssemblyInfo = Assembly.GetExecutingAssembly().GetName().Name + " assembly v." + Assembly.GetExecutingAssembly().GetName().Version;
			Log.MainLog.Info(executingAssemblyInfo);

			Log.MainLog.InfoFormat("ProductVersion: {0} {1}",
				ProjectCommonInformation.ProductVersion, ProjectCommonInformation.ProductPlatform);

			// checking for other instance
			IntPtr hwnd = WindowActivator.GetRunningInstanceWindow();
			if (hwnd != IntPtr.Zero)
			{
				Log.MainLog.Info("Activate old instance of program.");
				WindowActivator.ActivateWindow(hwnd);
				if (!string.IsNullOrEmpty(uri))
				{
					Log.MainLog.DebugFormat("Send command to open document with ID: '{0}'.", uri);
					// A posted message cannot carry a string pointer across processes, so the ID
					// goes as a global atom in wParam.
					var uriAtom = WindowActivator.GlobalAddAtom(uri);
					WindowActivator.PostMessage(hwnd, WM_OPENDOCUMENT, (int)uriAtom, 0);
				}

				Shutdown();
				return;
			}

			if (!string.IsNullOrEmpty(uri))
			{
				Log.MainLog.DebugFormat("Open document with ID: '{0}'.", uri);
				ClientMainWindow.NeedShowDocumentAtStartup = uri;
			}

			// Reached only when this process becomes the running instance.
			SecurityCenterServerAPICommon.Settings = UserPreferences.Preferences;
		}

		private void Application_Exit(object sender, ExitEventArgs e)
		{
			Log.MainLog.Info("Bye!");
		}

		private static void RegisterProtocol()
		{
			Log.MainLog.Info("Registering application protocol...");
			try
			{
				RegistryKey key = Registry.ClassesRoot;
				RegistryKey keyChild = key.CreateSubKey("FGST");
				keyChild.SetValue(null, "URL: Protocol NorleZo SecureTower");
				keyChild.SetValue("URL Protocol", string.Empty);
				RegistryKey keyChildCommand = keyChild.CreateSubKey("shell").CreateSubKey("open").CreateSubKey("command");
				var exeFile = Assembly.GetExecutingAssembly().Location;
				keyChildCommand.SetValue(null, "\"" + exeFile + "\" -open \"%1\"");
			}
			catch (SystemException ex)
			{
				Log.MainLog.Error("Error during register protocol handler: ", ex);
			}
		}

		private static void UnregisterProtocol()
		{
			Log.MainLog.Info("Unregistering application protocol...");
			try
			{
				RegistryKey key = Registry.ClassesRoot;
				// Removes the whole FGST tree; errors, including a key that is not there, go to
				// the catch below.
				key.DeleteSubKeyTree("FGST");
			}
			catch (SystemException ex)
			{
				Log.MainLog.Error("Error during register protocol handler: ", ex);
			}
		}
	}
}
