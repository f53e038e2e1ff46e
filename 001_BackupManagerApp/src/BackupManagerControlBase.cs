/*
 * Base user control for the steps of a backup workflow: each step has a step number and a ready
 * flag, and reports completion to subscribers through WorkComplete with a success flag and
 * message. It also stores the backup folder and SQL server name as strings under one per-user
 * registry key.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BackupManagerApp
{
	/// <summary>
	/// Summary description for BackupManagerControlBase.
	/// </summary>
	public class BackupManagerControlBase : System.Windows.Forms.UserControl
	{
		
		public event ActionCompletedHandler WorkComplete;
		public delegate void ActionCompletedHandler(object sender, StatusEventArgs e);
		
		public BackupManagerControlBase()
		{}
		
		public bool IsReady
		{
			get;
			set;
		}

		public int StepNumber
		{
			get;
			set;
		}

		protected virtual void OnWorkComplete(StatusEventArgs e)
		{
			// With no handlers attached, nothing is raised.
			if (WorkComplete != null)
			{
				WorkComplete(this, e); // raises the event
			}
		}

		/// <summary>
		/// Creates and saves the registry items for the UI
		/// </summary>
		public static string SavedBackupFolder
		{
			get
			{
				string savedPath = LoadValueFromRegistry("BackupFolder");
					
				// A missing or empty stored value falls back to the fixed default folder.
				if (string.IsNullOrEmpty(savedPath))
				{
					savedPath = "C:\\UOBackup"; // last resort, default
				}
				
				return savedPath;
			}
			set 
			{ 
				SaveValueToRegistry("BackupFolder", value); 
			}
		}
		
		public string SavedServerName
		{
			get 
			{ 
				// Yields an empty string, not null, when nothing is stored.
				return LoadValueFromRegistry("SqlServer"); 
			}
			set 
			{ 
				SaveValueToRegistry("SqlServer", value); 
			}
		}
		
		public class StatusEventArgs : EventArgs
		{
			public bool   Success;
			public string MessageText;
		}
		
		private static string LoadValueFromRegistry(string key)
		{
			var value = "";
			
			using (var rk = Registry.CurrentUser.OpenSubKey("Software\\Pelterel\\BackupManagerPlus")) 
			{
				// A missing key or a missing value both leave the empty default.
				if (rk != null && rk.GetValue(key) != null)
				{
					value = rk.GetValue(key).ToString();
				}
			}
			
			return value;
		}
		
		private static void SaveValueToRegistry(string key, string value)
		{
			// CreateSubKey opens existing keys or creates missing ones, so the first save works.
			using (RegistryKey root = Registry.CurrentUser.CreateSubKey("Software\\Pelterel"))
			using (RegistryKey subKey = root.CreateSubKey("BackupManagerPlus"))
			{
				subKey.SetValue(key, value);
			}
		}
	}
}
