using System.IO;
using Xunit;

namespace DrawWeldsInDWG.Tests
{
	public class x_DrawerTests
	{
		[Fact]
		public void Create_AssemblyDrawing_DrawsWeldsIntoAllViews()
		{
			string path = x_TestModel.Use(File.ReadAllText(x_TestModel.Sample));
			Assert.Equal("", x_TestModel.Run(x_TestModel.Settings()));
			System.Console.WriteLine(File.ReadAllText(path));
		}
	}
}
