using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BallDodge.Tests
{
    // The menu, ball and wall rules, driven without a window.
    public class RuleTests
    {
        /// <summary>
        /// A pad with sticks and triggers at rest and only the given buttons down.
        /// </summary>
        static GamePadState Pad(params Buttons[] buttons)
        {
            return new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons);
        }

        // One press: the button is down now and was up the frame before.
        static bool Press(Menu menu, Buttons button)
        {
            return menu.Update(Pad(button), Pad());
        }

        [Fact]
        public void MainMenuWrapsAndChoosesEachEntry()
        {
            // With no content, only the menu's logic runs.
            var menu = new Menu(null, null, null);
            // Update gives true only when an entry leaves the menu; moving or opening a submenu
            // gives false.
            Assert.False(Press(menu, Buttons.DPadUp));         // Select Game wraps up to Quit
            Assert.True(Press(menu, Buttons.A));
            Assert.Equal(Menu.GAMESTATE.QUIT, menu.getNewState());

            Assert.False(Press(menu, Buttons.DPadDown));       // Back to splash screen
            Assert.True(Press(menu, Buttons.A));
            Assert.Equal(Menu.GAMESTATE.SPLASH, menu.getNewState());

            // the left stick moves too: down twice to Controls
            var down = new GamePadState(new Vector2(0, -1), Vector2.Zero, 0, 0, new Buttons[0]);
            menu.Update(down, Pad());
            // A frame with the stick at rest between moves, so the second move counts as a new
            // one.
            menu.Update(Pad(), down);
            menu.Update(down, Pad());
            foreach (var back in new[] { Buttons.A, Buttons.B, Buttons.X, Buttons.Y })
            {
                Assert.False(Press(menu, Buttons.A));          // Controls opens the help screen
                // Down in both frames is no press.
                Assert.False(menu.Update(Pad(back), Pad(back))); // a held button does not return
                Assert.False(Press(menu, back));               // a new press returns to the main menu
            }
            Assert.False(Press(menu, Buttons.DPadDown));       // Controls -> Quit, wrapping down to Select Game
            Assert.False(Press(menu, Buttons.DPadDown));
            Assert.False(Press(menu, Buttons.A));              // Select Game opens the game mode menu
            Assert.False(Press(menu, Buttons.DPadUp));         // Penkin Balldodge wraps up to Back
            Assert.False(Press(menu, Buttons.A));              // Back: main menu again, still on Select Game
            Assert.False(Press(menu, Buttons.DPadUp));
            Assert.True(Press(menu, Buttons.A));
            Assert.Equal(Menu.GAMESTATE.QUIT, menu.getNewState());
        }

        [Fact]
        public void GameModeAndDifficultyGiveInit()
        {
            var menu = new Menu(null, null, null);
            Press(menu, Buttons.A);                            // Select Game
            Press(menu, Buttons.DPadDown);                     // Protect the Penkins
            Press(menu, Buttons.A);
            Press(menu, Buttons.DPadUp);                       // Medium -> Easy
            Press(menu, Buttons.DPadUp);                       // Easy wraps up to Back
            Press(menu, Buttons.A);                            // back to the game mode menu
            Press(menu, Buttons.DPadUp);                       // Protect -> Penkin Balldodge
            Press(menu, Buttons.A);
            Press(menu, Buttons.DPadDown);                     // Medium again, -> Hard
            Assert.True(Press(menu, Buttons.A));
            Assert.Equal(Menu.GAMESTATE.INIT, menu.getNewState());
            Assert.Equal(Menu.DIFFICULTYMENUOPTIONS.HARD, menu.getDifficulty());
            Assert.False(menu.isDefend());

            // After INIT, the menu starts over on the main menu's Select Game.
            Press(menu, Buttons.A);                            // the menu starts over on Select Game
            Press(menu, Buttons.DPadDown);
            Press(menu, Buttons.A);                            // Protect the Penkins
            // Four downs from Medium: Hard, Expert, Back, then Easy.
            Press(menu, Buttons.DPadDown);                     // Medium -> Hard -> Expert -> Back wraps to Easy
            Press(menu, Buttons.DPadDown);
            Press(menu, Buttons.DPadDown);
            Press(menu, Buttons.DPadDown);
            Assert.True(Press(menu, Buttons.A));
            Assert.Equal(Menu.GAMESTATE.INIT, menu.getNewState());
            Assert.Equal(Menu.DIFFICULTYMENUOPTIONS.EASY, menu.getDifficulty());
            Assert.True(menu.isDefend());
        }

        [Fact]
        public void PauseMenuResumesOrGoesToMainMenu()
        {
            var menu = new Menu(null, null, null);
            // The pause menu starts on Resume; down moves to Main Menu.
            Assert.False(menu.UpdatePauseMenu(Pad(Buttons.DPadDown), Pad()));
            Assert.False(menu.UpdatePauseMenu(Pad(Buttons.A), Pad(Buttons.A)));
            Assert.True(menu.UpdatePauseMenu(Pad(Buttons.A), Pad()));
            Assert.Equal(Menu.GAMESTATE.MENU, menu.getNewState());
            // After a choice the pause menu is back on Resume.
            Assert.True(menu.UpdatePauseMenu(Pad(Buttons.A), Pad()));   // back on Resume
            Assert.Equal(Menu.GAMESTATE.PLAY, menu.getNewState());
            menu.UpdatePauseMenu(Pad(Buttons.DPadUp), Pad());           // up wraps to Main Menu
            Assert.True(menu.UpdatePauseMenu(Pad(Buttons.A), Pad()));
            Assert.Equal(Menu.GAMESTATE.MENU, menu.getNewState());
        }

        [Fact]
        public void BallMovesAndLeavesPastTheRightOrBottomEdge()
        {
            var rand = new Random(1);
            var ball = new Ball(null, new Vector2(1270, 100), new Vector2(4, 2), rand);
            int w = ball.getWidth();
            ball.Update();
            // getCenter adds getWidth() to both axes of the position: (1270+4, 100+2) + w.
            Assert.Equal(new Vector2(1274 + w, 102 + w), ball.getCenter());
            Assert.True(ball.isActive());
            // At x 1278 the ball is still active; at 1282 it is not.
            ball.Update();
            ball.Update();
            Assert.False(ball.isActive());

            ball = new Ball(null, new Vector2(100, 712), new Vector2(0, 5), rand);
            // From y 712 at 5 a frame: 717 is still active, 722 is not.
            ball.Update();
            Assert.True(ball.isActive());
            ball.Update();
            Assert.False(ball.isActive());
        }

        [Fact]
        public void WallGoesInactiveWhenItsLifeRunsOut()
        {
            var rand = new Random(1);
            Wall wall;
            // A Wall may start inactive from its Random, so walls are made until one is active.
            do wall = new Wall(null, rand); while (!wall.isActive());
            // The wall lasts exactly 250 updates; the 251st ends it.
            for (int i = 0; i < 250; i++) wall.Update();
            Assert.True(wall.isActive());
            wall.Update();
            Assert.False(wall.isActive());
        }
    }
}
