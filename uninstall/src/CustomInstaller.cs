/*
 * Copies this tool's files into a Command and Conquer Generals Zero Hour install and removes them
 * again, as a Windows Installer custom action. Install stores its own folder under a registry key
 * and reads the game folder from the game's registry key. It moves two bitmaps and ZHAI.big into
 * the game, and moves three script files out of the game into a backup folder. Uninstall needs the
 * InstallPath value written by Install and undoes those moves. It also deletes any mod files
 * listed in installed.ml.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Data;
using System.Xml;

namespace uninstall
{
	[System.ComponentModel.RunInstallerAttribute(true)]
	public class CustomInstaller : System.Configuration.Install.Installer
	{
		/// <summary>
		/// Opened under LocalMachine. Install writes InstallPath here and Uninstall deletes the key
		/// at the end.
		/// </summary>
		private string _modToasterRootKey = @"SOFTWARE\Future Features\ModToaster";
		private string GameRegKey = @"SOFTWARE\Electronic Arts\EA Games\Command and Conquer Generals Zero Hour";

		public CustomInstaller()
		{
		}

		public override void Install(System.Collections.IDictionary savedState)
		{
			base.Install(savedState);

			// Any exception ends the remaining steps and fails the install; steps already done stay
			// done. Only a help file that cannot be opened leaves the install as it is.
			try
			{
				#region new startup/install

				string assemP=Context.Parameters["assemblypath"];
				string installDir=assemP.Substring(0,assemP.LastIndexOf("\\"));

				RegistryKey rootKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(_modToasterRootKey);
				rootKey.SetValue("InstallPath",installDir);

				RegistryKey soft=Registry.LocalMachine.OpenSubKey(GameRegKey);
				// Without the game only InstallPath is recorded and no files are moved.
				if(soft==null) return;

				// The game path is joined to file names with no separator, so the stored value
				// must end in a backslash.
				string GenDir=(string)soft.GetValue("InstallPath");

				// A bitmap the game already has is left alone, and the copy stays in the install
				// folder.
				if(!File.Exists(GenDir+"Install_Final.bmp"))
					File.Move(installDir+"\\Install_Final.bmp",GenDir+"Install_Final.bmp");
				
				if(!File.Exists(GenDir+"launcher.bmp"))
					File.Move(installDir+"\\launcher.bmp",GenDir+"launcher.bmp");

				string[] filenames={"MultiplayerScripts.scb","Scripts.ini","SkirmishScripts.scb"};

				Directory.CreateDirectory(installDir+"\\backup");

				// Moved rather than copied, so the game lacks these scripts until Uninstall moves
				// them back.
				foreach(string file in filenames)
					if(File.Exists(GenDir+"Data\\Scripts\\"+file))
						File.Move(GenDir+"Data\\Scripts\\"+file,installDir+"\\backup\\"+file);

				if(File.Exists(installDir+"\\ZHAI.big"))
					File.Move(installDir+"\\ZHAI.big",GenDir+"ZHAI.big");

				RegistryKey info=Microsoft.Win32.Registry.LocalMachine.OpenSubKey(_modToasterRootKey,true);
				// "installed" is only set on Yes, so a later install asks again after a No.
				if(info.GetValue("installed")==null)
				{
					if(MessageBox.Show("Would you like to read the help file?","Open help file?",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
					{
						info.SetValue("installed",true);
						Process proc=new Process();
						ProcessStartInfo info2=new ProcessStartInfo(installDir+"\\ModToasterHelp.chm");
						proc.StartInfo=info2;
						proc.Start();
					}
				}


				#endregion
			}
			catch(Exception ex)
			{
				if(!(ex is System.ComponentModel.Win32Exception))
					throw new System.Configuration.Install.InstallException(ex.Message, ex);
			}
		}

		public override void Uninstall(System.Collections.IDictionary savedState)
		{
			base.Uninstall(savedState);

			try
			{
				#region new startup/install


				RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(_modToasterRootKey, true);
				if(key==null) return;
				string installDir=(string)key.GetValue("InstallPath");
				if(installDir=="") return;

				RegistryKey soft=Registry.LocalMachine.OpenSubKey(GameRegKey);
				// With the game gone only the registry key is removed, and files stay where they
				// are.
				if(soft==null)
				{
					Registry.LocalMachine.DeleteSubKey(_modToasterRootKey); //remove registry key
					return;
				}

				string GenDir=(string)soft.GetValue("InstallPath");

				// Must run before RemoveModToasterFiles, which deletes the installed.ml this
				// reads.
				DeleteMods(installDir);		//delete mod files
				// A bitmap still in the install folder was not moved, as the game had its own.
				bool finalMoved=!File.Exists(installDir+"\\Install_Final.bmp");
				bool launcherMoved=!File.Exists(installDir+"\\launcher.bmp");
				// Runs after the two checks above because it deletes the bitmaps they test. Only
				// top-level files go, so the backup folder survives.
				RemoveModToasterFiles(installDir);	//remove files in install directory

				if(finalMoved && File.Exists(GenDir+"Install_Final.bmp"))
				{
					// Setting only Archive clears a read-only flag that would make Delete fail.
					File.SetAttributes(GenDir+"Install_Final.bmp",FileAttributes.Archive);
					File.Delete(GenDir+"Install_Final.bmp");
				}

				if(launcherMoved && File.Exists(GenDir+"launcher.bmp"))
				{
					File.SetAttributes(GenDir+"launcher.bmp",FileAttributes.Archive);
					File.Delete(GenDir+"launcher.bmp");
				}

				string[] filenames={"MultiplayerScripts.scb","Scripts.ini","SkirmishScripts.scb"};
				foreach(string file in filenames)
					if(File.Exists(installDir+"\\backup\\"+file))
						File.Move(installDir+"\\backup\\"+file,GenDir+"Data\\Scripts\\"+file);

				// Deleted whether or not Install moved it there.
				if(File.Exists(GenDir+"ZHAI.big"))
					File.Delete(GenDir+"ZHAI.big");
				
				// The folder is deleted only if every backup was restored and nothing else is kept
				// in it.
				if(Directory.Exists(installDir+"\\backup\\") && Directory.GetFileSystemEntries(installDir+"\\backup\\").Length==0)
					Directory.Delete(installDir+"\\backup\\");

				// Removed last, so that after a failure a second uninstall still finds the folder.
				Registry.LocalMachine.DeleteSubKey(_modToasterRootKey); //remove registry key

				#endregion
			}
			catch(Exception ex)
			{
				throw new System.Configuration.Install.InstallException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Each row of every table in installed.ml names a file relative to the game folder. That
		/// file is deleted, or else the same name with ".big" replaced by ".Mod" (e.g. "Foo.big"
		/// becomes "Foo.Mod"). A table lacking a "file" column throws, which Uninstall turns into
		/// an InstallException.
		/// </summary>
		public void DeleteMods(string installDir)
		{
			RegistryKey soft=Registry.LocalMachine.OpenSubKey(GameRegKey);
			if(soft==null) return;

			string GenDir=(string)soft.GetValue("InstallPath");

			string filename=installDir+"\\installed.ml";
			if(File.Exists(filename))
			{
				DataSet myDataSet = new DataSet();		
				// Read errors are ignored, and the loop then works on whatever the DataSet holds.
				try{
					XmlReaderSettings settings=new XmlReaderSettings();
					// No DTD is processed and no external resource is fetched while reading.
					settings.DtdProcessing=DtdProcessing.Prohibit;
					settings.XmlResolver=null;
					using(XmlReader reader=XmlReader.Create(filename,settings))
						myDataSet.ReadXml(reader,XmlReadMode.ReadSchema);
				}
				catch(Exception){}

				for(int i=0;i<myDataSet.Tables.Count;i++)
				{
					foreach(DataRow row in myDataSet.Tables[i].Rows)
					{
						if(File.Exists(GenDir+row["file"].ToString()))
						{
							File.SetAttributes(GenDir+row["file"].ToString(),FileAttributes.Archive);
							File.Delete(GenDir+row["file"].ToString());
						}
						else if(File.Exists(GenDir+row["file"].ToString().Replace(".big",".Mod")))
						{
							File.SetAttributes(GenDir+row["file"].ToString().Replace(".big",".Mod"),FileAttributes.Archive);
							File.Delete(GenDir+row["file"].ToString().Replace(".big",".Mod"));
						}
					}
				}
			}
		}

		private void RemoveModToasterFiles(string installDir)
		{
			// Each file is deleted on its own, and one that cannot be deleted does not stop the
			// rest.
			foreach(string file in Directory.GetFiles(installDir))
				try{File.Delete(file);}catch{}
		}
	}
}
