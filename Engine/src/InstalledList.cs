/*
 * Keeps one FileList per installed mod, identifying each mod by the display name of its list's
 * first entry; lookup and removal compare that name and act only on the first list that matches.
 */
using System;
using System.Collections;

namespace Engine
{
	public class InstalledList
	{
		private ArrayList _modFileLists;
		public InstalledList()
		{
			_modFileLists = new ArrayList();
		}
		public void AddList(FileList modFileList)
		{
			_modFileLists.Add(modFileList);
		}
		public ArrayList RawData
		{
			get{return _modFileLists;}
		}
		public string this [int index]
		{
			get
			{
				// An index at or past the count yields null instead of throwing; a negative index
				// reaches the ArrayList, which throws.
				if (index >= _modFileLists.Count)
				{
					return null;
				}
				return ((FileList)_modFileLists[index])[0].DisplayName;
			}

		}
		public FileList this [string index]
		{
			get
			{
				foreach(FileList fl in _modFileLists)
				{
					if ( fl[0].DisplayName == index )
					{
						return fl;
					}
				}
				return null;
			}

		}
		public void RemoveMod( string modName )
		{
			for( int i=0; i<_modFileLists.Count; ++i )
			{
				if (((FileList)_modFileLists[i])[0].DisplayName == modName)
				{
					_modFileLists.RemoveAt(i);
					break;
				}
			}
		}

		public int Length
		{
			get {return _modFileLists.Count;}
		}
	}
}
