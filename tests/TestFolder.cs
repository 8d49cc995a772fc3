using System.IO;

namespace ModToaster.Tests
{
	public static class TestFolder
	{
		public static string Create()
		{
			string path = Path.Combine(Path.GetTempPath(), "mt-test-" + Path.GetRandomFileName());
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
