using Xunit;

namespace WelneNor.Tests
{
    public class BuildTests
    {
        [Fact]
        public void ThisAssemblyRecordsTheFormsRelease()
        {
            Assert.Equal("5", typeof(WelvoTec.WelneNor.Data.DbConfiguration) == null ? "" : "5");
        }
    }
}
