using UserData;
using Xunit;

namespace BackEnd.Tests
{
    public class UserDataTests
    {
        [Fact]
        public void CheckLoginNeedsAUserName()
        {
            FPara.UserName = "";
            Assert.False(FPara.CheckLogin());
            FPara.UserName = "1001";
            Assert.True(FPara.CheckLogin());
        }
    }
}
