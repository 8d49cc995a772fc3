/*
 * Treats a zip archive, whose path is kept in ActiveDirectory, as a remote file source read with
 * SharpZipLib. Each call reopens the archive and walks its entries in order: GetFiles collects the
 * entry names, GetFileSize returns the size of the first entry with that exact name, and CopyTo
 * extracts matching entries into a folder. LogOn does nothing and Terminate only stores a flag.
 */
using System;

using ICSharpCode.SharpZipLib.Zip;
using System.IO;

using Common;

namespace RFS
{
	public class RemoteZipFileSystem : RemoteFileSystemBase
	{
		private bool _bTerminate = false;

		/// <summary>
		/// Construct a new RemoteZipFileSystem at the location specified by the fullPath (server-side)
		/// </summary>
		/// <param name="filePath">The path of the zip file to open - e.g. c:\temp\folder\TestZip.zip</param>
		public RemoteZipFileSystem(string filePath)
		{
			ActiveDirectory = filePath;
		}

		public override bool Terminate 
		{
			get
			{
				return _bTerminate;
			}
			set
			{
				_bTerminate = value;
			}
		}

		public override void LogOn()
		{

		}

		public override void CopyTo(string targetDirectory, string fileName, long fSize)
		{
			if(ActiveDirectory == "")
				throw new Exception("No zip archive is set!");

			// The entry goes inside the folder whether or not the folder ends with a separator.
			if(targetDirectory.Length > 0 && Path.GetFileName(targetDirectory).Length > 0)
				targetDirectory += Path.DirectorySeparatorChar;

			FileStream fs = File.OpenRead(ActiveDirectory);

			ZipInputStream zipStream  = new ZipInputStream(fs);

			ZipEntry entry;
			
			while((entry = zipStream.GetNextEntry()) != null)
			{
				if(entry.Name==fileName)
				{
					// Entries whose resolved target lies outside targetDirectory are skipped, so
					// names containing .. cannot write elsewhere.
					if(!IsWithinFolder(targetDirectory, targetDirectory+fileName))
						continue;

					int Size;
					int orSize = 0;

					if(System.IO.File.Exists(targetDirectory+fileName))
						System.IO.File.Delete(targetDirectory+fileName);

					FileStream contents = System.IO.File.Create(targetDirectory+fileName);
					Size=2048;			
					byte[] data=new byte[2048];
					while (true) 
					{
						// Read returns data of the current entry only and 0 at its end, which ends
						// the copy.
						Size = zipStream.Read(data, 0, data.Length);
						orSize += Size;
						if (Size > 0) 
						{							
							contents.Write(data, 0, Size);
						}
						else
						{
							break;
						}
					}
					contents.Close();
				}
			}

		//Streams
			zipStream.Close();
			fs.Close();
		}

		/// <summary>
		/// Resolves both paths and checks, ignoring case, that path starts with the folder's prefix
		/// up to its last separator and is longer than it. For folder C:\out\ and path
		/// C:\out\..\x.txt, these resolve to C:\out\ and C:\x.txt, so the result is false; an empty
		/// folder means the current directory.
		/// </summary>
		private static bool IsWithinFolder(string folder, string path)
		{
			string basePath = Path.GetFullPath(folder == null || folder.Length == 0 ? "." + Path.DirectorySeparatorChar : folder);
			basePath = basePath.Substring(0, basePath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
			string fullPath = Path.GetFullPath(path);
			return fullPath.Length > basePath.Length &&
				String.Compare(fullPath, 0, basePath, 0, basePath.Length, true) == 0;
		}

		public override string[] GetFiles()
		{
			if(ActiveDirectory == "")
				return null;
			ZipInputStream zipStream = null;

			try
			{
				zipStream = new ZipInputStream(File.OpenRead(ActiveDirectory));
			}
			catch(Exception)
			{
				return null;
			}

			ZipEntry entry;
			string tmpst = "";
			string[] fileNames;

			while((entry = zipStream.GetNextEntry()) != null)
			{
				tmpst += entry.Name+";";
			}
			// Names are joined with ';' and split again, dropping empty pieces.
			fileNames = tmpst.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);

			//File
			zipStream.Close();

			//Streams
			zipStream.Close();

			return fileNames;
		}

		public override long GetFileSize(string filename)
		{
			
			if(ActiveDirectory == "")
				return -1; //NO ARC PATH...
			ZipInputStream zipStream = null;

			try
			{
				zipStream = new ZipInputStream(File.OpenRead(ActiveDirectory));
			}
			catch(Exception)
			{
				return -1;
			}

			ZipEntry entry;
			using(zipStream)
			{
				while((entry = zipStream.GetNextEntry()) != null)
				{
					// Exact, case-sensitive match; -1 is returned when no archive path is set, the
					// archive cannot be opened or no entry matches.
					if(entry.Name == filename)
						return entry.Size;
				}
			}

			return -1;
		}
	}
}
