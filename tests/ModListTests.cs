/*
 * Checks in memory how FileList looks up mods by display name and by file name, and how
 * InstalledList indexes and removes installed mods.
 */
using System;
using Engine;
using Xunit;

namespace ModToaster.Tests
{
	public class ModListTests
	{
		/// <summary>
		/// Builds one mod's file list, in which every file gets the same display name and a size of
		/// 10.
		/// </summary>
		private static FileList Mod(string name, params string[] files)
		{
			FileList list = new FileList();
			foreach (string file in files)
				list.Add(new FileData(file, name, 10));
			return list;
		}

		[Fact]
		public void FileListFindsModsByDisplayAndFileName()
		{
			// The null element is skipped, which is why Length is 2 for three elements; unknown
			// names give null from the Get methods, -1 as a size and an exception from the
			// indexer.
			FileList index = new FileList(new[] { new FileData("a.zip", "Alpha", 5, "http://a"), null, new FileData("b.zip", "Beta", 7) });

			Assert.Equal("http://a", index["Alpha"].Link);
			Assert.Equal("Beta", index.GetDisplayFromFile("b.zip"));
			Assert.Null(index.GetDisplayFromFile("c.zip"));
			Assert.Equal("b.zip", index.GetFileFromDisplay("Beta").Filename);
			Assert.Null(index.GetFileFromDisplay("Gamma"));
			Assert.Equal(7, index.GetFileSize("b.zip"));
			Assert.Equal(-1, index.GetFileSize("c.zip"));
			Assert.Equal(2, index.Length);
			Exception ex = Assert.Throws<Exception>(() => index["Gamma"]);
			Assert.Equal("Gamma - No mod by such name", ex.Message);
		}

		[Fact]
		public void InstalledListFindsAndRemovesMods()
		{
			InstalledList installed = new InstalledList();
			installed.AddList(Mod("Alpha", "a.big"));
			installed.AddList(Mod("Beta", "b1.big", "b2.big"));

			// The int indexer gives the mod name at that position and null past the end; after
			// RemoveMod, Beta moves up to position 0.
			Assert.Equal("Beta", installed[1]);
			Assert.Null(installed[2]);
			Assert.Equal(2, installed["Beta"].Length);
			Assert.Null(installed["Gamma"]);

			installed.RemoveMod("Alpha");

			Assert.Equal(1, installed.Length);
			Assert.Null(installed["Alpha"]);
			Assert.Equal("Beta", installed[0]);
		}
	}
}
