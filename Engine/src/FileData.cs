/*
 * Describes one file entry by stored file name, display name, byte size and link; each constructor
 * fills the leading subset of these and leaves the rest at their initial empty string or zero.
 */
namespace Engine
{
	public class FileData
	{
		private string _filename = "";
		private string _displayName = "";
		private long _size = 0;
		private string _link = "";

		public FileData(string filename, string displayName, long size, string link)
		{
			_displayName = displayName;
			_filename = filename;
			_size = size;
			_link = link;
		}

		public FileData(string filename, string displayName, long size)
		{
			_displayName = displayName;
			_filename = filename;
			_size = size;
		}

		public FileData(string filename, long size)
		{
			_filename = filename;
			_size = size;
		}

		public FileData(string filename)
		{
			_filename = filename;
		}

		public FileData()
		{
		}

		public string Filename
		{
			get{return _filename;}
			set{_filename = value;}
		}

		public string Link
		{
			get{return _link;}
			set{_link = value;}
		}

		public string DisplayName
		{
			get{return _displayName;}
			set{_displayName = value;}
		}

		/// <summary>
		/// An entry is valid only when its size is positive, so entries built without a size (left
		/// at 0) or given -1 report false.
		/// </summary>
		public bool Valid
		{
			get
			{
				if (_size > 0)
					return true;
				else
					return false;
			}
		}

		public long Size
		{
			get{return _size;}
			set{_size = value;}
		}
	}
}
