/*
 * Runs each game job end to end: a test hands Run an iterator script, and ScriptedGame steps it
 * between frames while the real Game1 updates. The script presses buttons on the virtual pad,
 * waits the frame counts it yields, and asserts on private state read by reflection. ToMenu and
 * ToPlay are shared opening moves that a script splices in by yielding their frame counts. Scripts
 * declared as local functions are used before their declaration. An assertion inside a script runs
 * during a game frame, so a failing one ends that game's run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace BallDodge.Tests
{
    // One test a job of the game, through Game1 under Xvfb with a virtual pad.
    public class JobTests
    {
        /// <summary>
        /// Runs as part of the first script step, so the seeded Random goes in on the first frame
        /// the script gets, before any input has moved the game past the splash screen.
        /// </summary>
        static IEnumerable<int> ToMenu(ScriptedGame g)
        {
            // a seeded Random, so that the balls and walls of play come the same way each run
            typeof(Game1).GetField("rand", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(g, new Random(7));
            // Five bare frames let the game draw the splash screen before its state is checked.
            yield return 5;
            Assert.Equal("SPLASH", g.State);
            yield return g.Hold(Pad.A);
            Assert.Equal("MENU", g.State);
        }

        // From the splash screen to play: Select Game, the game mode, then the difficulty
        // reached by that many presses down (up when negative) from Medium.
        static IEnumerable<int> ToPlay(ScriptedGame g, bool defend, int downs)
        {
            // Re-yielding each count passes the helper's waits straight through to ScriptedGame,
            // so the helper behaves as if its steps were written inline.
            foreach (var f in ToMenu(g)) yield return f;
            yield return g.Hold(Pad.A);
            // One Down moves from Penkin Balldodge to Protect the Penkins on the game mode menu.
            if (defend) yield return g.Hold(Pad.Down);
            yield return g.Hold(Pad.A);
            // Math.Abs gives the press count and the sign picks the direction; for example, -1
            // gives one Up, Medium to Easy, and 0 gives no presses and keeps Medium.
            for (int i = 0; i < Math.Abs(downs); i++) yield return g.Hold(downs > 0 ? Pad.Down : Pad.Up);
            yield return g.Hold(Pad.A);
            Assert.Equal("PLAY", g.State);
        }

        // Finished games are kept: a finalized one disposes SDL under the next game.
        static readonly List<Game1> finished = new List<Game1>();

        /// <summary>
        /// Every pad button is released in the finally, even when Run ends by an exception, so no
        /// button stays down into the next test.
        /// </summary>
        static ScriptedGame Run(Func<ScriptedGame, IEnumerable<int>> script)
        {
            var game = new ScriptedGame(script);
            finished.Add(game);
            try { game.Run(); }
            finally { Pad.ReleaseAll(); }
            return game;
        }

        static Cue Cue(ScriptedGame g, string name) { return g.Field<Cue>(name); }

        static Player Player(ScriptedGame g) { return g.Field<Player>("player"); }

        /// <summary>
        /// Uses the static overload because position belongs to the Player object, not to the game.
        /// </summary>
        static Vector2 Position(ScriptedGame g) { return ScriptedGame.Field<Vector2>(Player(g), "position"); }

        // A ball dropped just above a point, as the game's own spawner makes them.
        static Ball Drop(ScriptedGame g, Vector2 above, Vector2 velocity)
        {
            // The ball starts 80 pixels above the point, so with a velocity of (0, 5) it covers
            // that gap in 16 updates, within the 20 frames the scripts wait after a drop; the
            // seeded Random keeps its behaviour the same each run.
            var ball = new Ball(g.Field<Texture2D>("balltex"), above - new Vector2(8, 80), velocity, new Random(1));
            // Adding the ball to the game's own list is what makes Game1 move it and test it
            // against the player and the penkins.
            g.Field<List<Ball>>("balls").Add(ball);
            return ball;
        }

        [Fact]
        public void StartShowsTheSplashAndEscapeQuits()
        {
            // Escape must end the run while the script is still waiting, so ScriptEnded stays
            // false and the frame count stays far below the cap.
            var game = Run(Script);
            Assert.False(game.ScriptEnded);
            Assert.True(game.Frames < 100);

            IEnumerable<int> Script(ScriptedGame g)
            {
                yield return 3;
                Assert.Equal("SPLASH", g.State);
                Pad.PushEscape();
                // Waiting until the frame cap means only the pushed Escape can end the run within
                // 100 frames.
                yield return ScriptedGame.MaxFrames;
            }
        }

        [Fact]
        public void ATakesTheSplashToTheMenuWithItsMusic()
        {
            // ScriptEnded is true only if the script ran to its end, so every assertion inside it
            // was reached.
            Assert.True(Run(Script).ScriptEnded);

            IEnumerable<int> Script(ScriptedGame g)
            {
                foreach (var f in ToMenu(g)) yield return f;
                Assert.True(Cue(g, "menuMusic").IsPlaying);
                Assert.False(Cue(g, "gameplay").IsPlaying);
            }
        }

        [Fact]
        public void MainMenuControlsBackAndQuit()
        {
            // The script's last Up and A choose Quit, which exits before the script ends, so the
            // QUIT state is read after Run returns.
            var game = Run(Script);
            Assert.False(game.ScriptEnded);
            Assert.Equal("QUIT", game.State);

            IEnumerable<int> Script(ScriptedGame g)
            {
                foreach (var f in ToMenu(g)) yield return f;
                yield return g.Hold(Pad.Down);
                yield return g.Hold(Pad.Down);
                yield return g.Hold(Pad.A);
                Assert.Equal("HELP", g.MenuState);
                yield return g.Hold(Pad.B);
                Assert.Equal("MAIN", g.MenuState);
                yield return g.Hold(Pad.Up);
                yield return g.Hold(Pad.A);
                Assert.Equal("SPLASH", g.State);
                // Going back to the splash screen stops the menu music, and pressing A again
                // starts it.
                Assert.False(Cue(g, "menuMusic").IsPlaying);
                yield return g.Hold(Pad.A);
                Assert.Equal("MENU", g.State);
                Assert.True(Cue(g, "menuMusic").IsPlaying);
                yield return g.Hold(Pad.Up);
                yield return g.Hold(Pad.A);
                yield return ScriptedGame.MaxFrames;
            }
        }

        [Fact]
        public void GameModeMenuBackAndProtectThePenkins()
        {
            Assert.True(Run(Script).ScriptEnded);

            IEnumerable<int> Script(ScriptedGame g)
            {
                foreach (var f in ToMenu(g)) yield return f;
                yield return g.Hold(Pad.A);
                Assert.Equal("GAMEMODE", g.MenuState);
                // Up from the first game mode wraps to Back, which returns to the main menu.
                yield return g.Hold(Pad.Up);
                yield return g.Hold(Pad.A);
                Assert.Equal("MAIN", g.MenuState);
                yield return g.Hold(Pad.A);
                yield return g.Hold(Pad.Down);      // Back wraps to Penkin Balldodge
                yield return g.Hold(Pad.Down);      // Protect the Penkins
                yield return g.Hold(Pad.A);
                yield return g.Hold(Pad.A);         // Medium
                Assert.Equal("PLAY", g.State);
                Assert.True(g.Field<bool>("defend"));
            }
        }

        [Fact]
        public void DifficultyMenuBackAndHardStartsPlay()
        {
            Assert.True(Run(Script).ScriptEnded);

            IEnumerable<int> Script(ScriptedGame g)
            {
                foreach (var f in ToMenu(g)) yield return f;
                yield return g.Hold(Pad.A);
                yield return g.Hold(Pad.A);
                // Three presses down from Medium go past Hard and Expert to Back.
                for (int i = 0; i < 3; i++) yield return g.Hold(Pad.Down);   // Medium -> Back
                yield return g.Hold(Pad.A);
                Assert.Equal("GAMEMODE", g.MenuState);
                yield return g.Hold(Pad.A);
                yield return g.Hold(Pad.Down);                                // Medium -> Hard
                yield return g.Hold(Pad.A);
                Assert.Equal("PLAY", g.State);
                Assert.Equal("HARD", g.Field<object>("difficulty").ToString());
                Assert.False(g.Field<bool>("defend"));
                Assert.Equal(7, g.Field<int>("interval"));
                Assert.Equal(620, g.Field<int>("scale"));
                Assert.True(Cue(g, "gameplay").IsPlaying);
                Assert.False(Cue(g, "menuMusic").IsPlaying);
            }
        }

        [Fact]
        public void DodgePlayMovesJumpsSpawnsScoresAndLoses()
        {
            Assert.True(Run(Script).ScriptEnded);

            IEnumerable<int> Script(ScriptedGame g)
            {
                foreach (var f in ToPlay(g, false, -1)) yield return f;   // Easy
                // The player starts standing 40 pixels above the bottom of the tsa rectangle.
                float floor = Game1.tsa.Bottom - 40;
                Assert.Equal(floor, Position(g).Y);
                int score = g.Field<int>("score");
                yield return 10;
                // The score rises by one for each of the ten frames waited.
                Assert.Equal(score + 10, g.Field<int>("score"));
                yield return g.Hold(Pad.Left, 60);
                // Sixty frames of Left are enough to reach the left edge, and the player stops
                // exactly at it.
                Assert.Equal(Game1.tsa.X, Position(g).X);
                yield return g.Hold(Pad.A, 3);
                // This is checked 13 frames after the press: 3 with A held and 10 after its
                // release, while the player is still in the air.
                Assert.True(Position(g).Y < floor - 50);
                yield return 40;
                // Forty more frames bring the player back down to the floor; spawned balls should
                // also be on the field by then.
                Assert.Equal(floor, Position(g).Y);
                Assert.NotEmpty(g.Field<List<Ball>>("balls"));
                Assert.Equal("PLAY", g.State);
                Drop(g, Player(g).getCenter(), new Vector2(0, 5));
                yield return 20;
                Assert.Equal("LOSE", g.State);
            }
        }

        [Fact]
        public void ProtectPlayBouncesBallsOffThePlayerAndLosesAtAPenkin()
        {
            Assert.True(Run(Script).ScriptEnded);

            IEnumerable<int> Script(ScriptedGame g)
            {
                foreach (var f in ToPlay(g, true, -1)) yield return f;    // Easy
                var ball = Drop(g, Player(g).getCenter() - new Vector2(0, 40), new Vector2(1, 3));
                Vector2 before = ball.getVelocity();
                // Pad.Set is used instead of Hold, so the script can step one frame at a time and
                // ScriptedGame never releases the button on its own.
                Pad.Set(Pad.A, true);                                     // jump into it
                // The ball starts 120 pixels above the player's center. before keeps the velocity
                // from the frame just before the hit, and the loop gives up after 30 frames.
                for (int i = 0; i < 30 && !ball.getHit(); i++)
                {
                    before = ball.getVelocity();
                    yield return 1;
                }
                Pad.Set(Pad.A, false);
                Assert.True(ball.getHit());
                Vector2 player = Player(g).getVelocity();
                Assert.True(player.Y < 0);
                // A bounce reverses the ball's velocity from before the hit and adds the rising
                // player's velocity to it.
                Assert.Equal(-before + player, ball.getVelocity());
                Assert.Equal("PLAY", g.State);

                Rectangle penkin = g.Field<Rectangle>("defendPosition2");
                Drop(g, penkin.Center.ToVector2(), new Vector2(0, 5));
                yield return 20;
                Assert.Equal("LOSE", g.State);
                Assert.Equal(g.Field<int>("score"), g.Field<int[]>("highscores")[4]);
            }
        }

        [Fact]
        public void StartPausesResumesAndPauseMenuGoesToMainMenu()
        {
            Assert.True(Run(Script).ScriptEnded);

            IEnumerable<int> Script(ScriptedGame g)
            {
                foreach (var f in ToPlay(g, false, -1)) yield return f;
                // Each Hold keeps the button down for 10 frames and then waits 10 more; a held
                // Start toggles the pause once.
                yield return g.Hold(Pad.Start);
                Assert.Equal("PAUSE", g.State);
                Assert.True(Cue(g, "gameplay").IsPaused);
                int score = g.Field<int>("score");
                yield return g.Hold(Pad.Start);
                Assert.Equal("PLAY", g.State);
                Assert.True(Cue(g, "gameplay").IsPlaying);
                Assert.False(Cue(g, "gameplay").IsPaused);
                // The score is read while paused and checked after the 10 released frames of
                // resumed play, which must have added to it.
                Assert.True(g.Field<int>("score") > score);
                yield return g.Hold(Pad.Start);
                // Down moves the pause menu from Resume to Main Menu.
                yield return g.Hold(Pad.Down);
                yield return g.Hold(Pad.A);
                Assert.Equal("MENU", g.State);
                Assert.Equal("MAIN", g.MenuState);
                Assert.True(Cue(g, "menuMusic").IsPlaying);
            }
        }

        [Fact]
        public void GameOverKeepsTheHighScoreAndStartPlaysAgain()
        {
            Assert.True(Run(Script).ScriptEnded);

            IEnumerable<int> Script(ScriptedGame g)
            {
                foreach (var f in ToPlay(g, false, -1)) yield return f;
                // Thirty frames of play give the first game a higher score than the second game,
                // which is lost right after it starts.
                yield return 30;
                Drop(g, Player(g).getCenter(), new Vector2(0, 5));
                yield return 20;
                Assert.Equal("LOSE", g.State);
                int first = g.Field<int>("score");
                Assert.Equal(first, g.Field<int[]>("highscores")[0]);
                Assert.True(g.Field<bool>("newhigh"));
                Assert.True(Cue(g, "gameplay").IsStopped);

                yield return g.Hold(Pad.Start);
                Assert.Equal("PLAY", g.State);
                // The check comes 20 frames after Start (10 held, 10 released), so a score under
                // 20 shows that it was reset.
                Assert.True(g.Field<int>("score") < 20);
                Assert.Equal(20, g.Field<int>("interval"));
                Assert.False(g.Field<bool>("newhigh"));
                Assert.True(Cue(g, "gameplay").IsPlaying);
                Drop(g, Player(g).getCenter(), new Vector2(0, 5));
                yield return 20;
                Assert.Equal("LOSE", g.State);
                Assert.True(g.Field<int>("score") < first);
                Assert.Equal(first, g.Field<int[]>("highscores")[0]);
                Assert.False(g.Field<bool>("newhigh"));
            }
        }
    }
}
