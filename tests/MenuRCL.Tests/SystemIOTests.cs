/*
 * Checks StripLastPanel on a Windows path, a Unix path and a bare file name. The file name has no
 * separator, so its Start is empty and its LastPanel is the whole input.
 */
using MenuRCL.Classes;
using Xunit;

namespace MenuRCL.Tests
{
    public class SystemIOTests
    {
        [Theory]
        [InlineData(@"C:\Work\Host\Pages", @"C:\Work\Host", "Pages")]
        [InlineData("/work/examples/Host", "/work/examples", "Host")]
        [InlineData("Users.razor", "", "Users.razor")]
        public void StripLastPanel_CutsAtTheLastSeparator(string path, string start, string lastPanel)
        {
            PathSplit ps = SystemIO.StripLastPanel(path);

            Assert.Equal(path, ps.Path);
            Assert.Equal(start, ps.Start);
            Assert.Equal(lastPanel, ps.LastPanel);
        }
    }
}
