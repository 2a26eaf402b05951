using Bubblezoid;
using Microsoft.Xna.Framework;
using Xunit;

namespace Bubblezoid.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsOnTitleMenu()
        {
            Game1 game = new Game1();
            game.Tick();
            Assert.True(Game1.menu.bVisible);
        }
    }
}
