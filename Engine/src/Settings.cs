/*
 * Persists FTP server, user name and password in a binary file through a SettingsData object. The
 * constructor writes empty defaults when the file is absent and otherwise loads it; property
 * setters only change memory, so SaveSettings must be called to keep a change. Loading accepts
 * only SettingsData through a binder, and any load failure rewrites the file from memory.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace Engine
{
	public class Settings
	{
		#region Private variables
		private string _settingsFile;
		private SettingsData _settingsData;
		#endregion
		public readonly string IndexFileName = "index.ml";
		public readonly string IndexFile = @".\index.ml";
		public readonly string InstalledFileName = "installed.ml";
		public readonly string InstalledFile = @".\installed.ml";
		public readonly string GameRegKey = @"SOFTWARE\Electronic Arts\EA Games\Command and Conquer Generals Zero Hour";
		#region Constructors
		public Settings(string filePath)
		{
			_settingsData = new SettingsData();
			_settingsFile = filePath;
			if ( !File.Exists(_settingsFile) )
			{
				SaveSettings();
			}
			else
			{
				LoadSettings();
			}
		}
		#endregion
		
		#region Public Methods
		public void SaveSettings()
		{
			// If the old file cannot be deleted the save is abandoned without error, leaving the
			// earlier contents on disk.
			if(File.Exists(_settingsFile))
			{
				try
				{
					File.Delete(_settingsFile);
				}
				catch (Exception)
				{
					return;
				}
			}
			IFormatter formatter = new BinaryFormatter();
			using (Stream stream = new FileStream(_settingsFile, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				formatter.Serialize(stream, _settingsData);
			}
		}

		public void LoadSettings()
		{
			if (!File.Exists(_settingsFile))
			{
				throw new Exception("File: " + _settingsFile + " does not exist");
			}
			try
			{
				IFormatter formatter = new BinaryFormatter();
				formatter.Binder = new SettingsDataBinder();
				using (Stream stream = new FileStream(_settingsFile, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					_settingsData = (SettingsData)formatter.Deserialize(stream);
				}
			}
			catch
			{
				// A corrupt file, or one naming another type, is overwritten with the data held
				// before the call, which during construction is the empty default.
				SaveSettings();
			}
		}
		#endregion

		#region Public Properties
		public string FtpUrl
		{
			get {return _settingsData.Server;}
			set {_settingsData.Server = value;}
		}
		public string FtpPassword
		{
			get {return _settingsData.Password;}
			set {_settingsData.Password = value;}
		}
		public string FtpUserName
		{
			get {return _settingsData.UserName;}
			set {_settingsData.UserName = value;}
		}
		#endregion

		private sealed class SettingsDataBinder : SerializationBinder
		{
			/// <summary>
			/// Only the full name of SettingsData binds, whatever the assembly name; any other type
			/// raises SerializationException, which LoadSettings catches.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(SettingsData).FullName)
				{
					return typeof(SettingsData);
				}
				throw new SerializationException("Unexpected type in settings file: " + typeName);
			}
		}
	}
}
