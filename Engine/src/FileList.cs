/*
 * Holds an ordered list of FileData entries and finds them by position, display name or file name,
 * scanning linearly and returning the first match. On a miss the string indexer throws, the two
 * name-mapping methods return null, and GetFileSize returns -1.
 */
using System;
using System.Collections;

namespace Engine
{
	public class FileList
	{
		private ArrayList _files = new ArrayList();

		public FileList(){}

		/// <summary>
		/// Null array elements are skipped here, so Length can be less than the array length; Add
		/// stores its argument without this check.
		/// </summary>
		public FileList(FileData[] files)
		{

			foreach(FileData fd in files)
			{
				if (fd != null)
				{
					_files.Add(fd);
				}
			}
		}

		public FileData this[string modName]
		{
			get
			{
				foreach(FileData fd in _files)
				{
					if (fd.DisplayName == modName)
					{
						return fd;
					}
				}
				throw new Exception(modName + " - No mod by such name");
			}
		}

		public FileData this[int index]
		{
			get
			{
				return (FileData)_files[index];
			}
			set
			{
				_files[index] = value;
			}
		}

		public bool Empty
		{
			get
			{
				if (_files.Count > 0)
				{
					return false;
				}
				return true;
			}
		}

		public void Add(FileData fd)
		{
			_files.Add(fd);
		}

		public string GetDisplayFromFile(string filename)
		{
			foreach(FileData fd in _files)
			{
				if (fd.Filename == filename)
				{
					return fd.DisplayName;
				}
			}
			return null;
		}

		public FileData GetFileFromDisplay(string displayName)
		{
			foreach(FileData fd in _files)
			{
				if (fd.DisplayName == displayName)
				{
					return fd;
				}
			}
			return null;
		}
		/// <summary>
		/// RawData and Files both return the live internal list, so changes made through them
		/// change this FileList.
		/// </summary>
		public ArrayList RawData
		{
			get{return _files;}
		}
		public long Length
		{
			get{return _files.Count;}
		}
		public ArrayList Files
		{
			get{return _files;}
		}
		public long GetFileSize(string filename)
		{
			foreach(FileData fl in _files)
			{
				if (fl.Filename == filename)
				{
					return fl.Size;
				}
			}
			return -1;
		}
	}
}
