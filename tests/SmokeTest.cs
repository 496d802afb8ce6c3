namespace GameTests
{
    using Xunit;

    public class SmokeTest : GameTest
    {
        [Fact]
        public void LevelStarts()
        {
            Start("Level1");
            Do("touch Gem", "wait 1");
            Assert.Equal(5, Assets.BelnoFen.Scripts.UI.GameSessionModel.TempGems);
        }
    }
}
