/*
 * Builds small zip archives with SharpZipLib in a fresh folder for each test, then checks that
 * RemoteZipFileSystem lists their entries and sizes, extracts single entries into a target folder
 * and handles a missing archive.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using RFS;
using Xunit;

namespace ModToaster.Tests
{
	public class RemoteZipFileSystemTests
	{
		private readonly string dir = TestFolder.Create();

		/// <summary>
		/// Each entry holds the ASCII text "data of" followed by its name, so the expected size and
		/// content follow from the name; Size is set before the data is written.
		/// </summary>
		private string WriteZip(params string[] entryNames)
		{
			string path = Path.Combine(dir, "mod.zip");
			using (ZipOutputStream zip = new ZipOutputStream(File.Create(path)))
			{
				foreach (string name in entryNames)
				{
					byte[] data = System.Text.Encoding.ASCII.GetBytes("data of " + name);
					zip.PutNextEntry(new ZipEntry(name) { Size = data.Length });
					zip.Write(data, 0, data.Length);
				}
			}
			return path;
		}

		[Fact]
		public void ListsEntriesAndTheirSizes()
		{
			string path = WriteZip("a.big", "b.txt");
			RemoteZipFileSystem zip = new RemoteZipFileSystem(path);

			Assert.Equal(new[] { "a.big", "b.txt" }, zip.GetFiles());
			Assert.Equal("data of b.txt".Length, zip.GetFileSize("b.txt"));
			// An entry that is not in the archive gives -1 as its size.
			Assert.Equal(-1, zip.GetFileSize("c.big"));
			// As a new download of the archive writes it.
			File.Create(path).Close();
		}

		[Fact]
		public void CopiesAnEntryIntoTheTargetFolder()
		{
			RemoteZipFileSystem zip = new RemoteZipFileSystem(WriteZip("a.big", "b.txt"));
			string target = Path.Combine(dir, "game") + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(target);

			zip.CopyTo(target, "a.big", zip.GetFileSize("a.big"));

			Assert.Equal("data of a.big", File.ReadAllText(target + "a.big"));
			Assert.False(File.Exists(target + "b.txt"));

			// The same folder given without the trailing separator must work too.
			zip.CopyTo(Path.Combine(dir, "game"), "b.txt", zip.GetFileSize("b.txt"));

			Assert.Equal("data of b.txt", File.ReadAllText(target + "b.txt"));
		}

		[Fact]
		public void DoesNotWriteAnEntryLeadingOutsideTheTargetFolder()
		{
			RemoteZipFileSystem zip = new RemoteZipFileSystem(WriteZip("../x"));
			string target = Path.Combine(dir, "game") + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(target);

			// From game/ the entry ../x would land as x in the test folder, which is exactly where
			// the assertion looks.
			zip.CopyTo(target, "../x", -1);

			Assert.False(File.Exists(Path.Combine(dir, "x")));
		}

		[Fact]
		public void MissingArchiveGivesNoFiles()
		{
			// none.zip is never created, so GetFiles returns null rather than an empty array.
			RemoteZipFileSystem zip = new RemoteZipFileSystem(Path.Combine(dir, "none.zip"));

			Assert.Null(zip.GetFiles());
			Assert.Equal(-1, zip.GetFileSize("a.big"));
		}
	}
}
