/*
 * Runs the controller-driven menus: a main menu, game-mode and difficulty pickers, a controls
 * screen and a pause overlay. Update and UpdatePauseMenu compare the current and previous
 * GamePadState, move a highlighted option on newly started inputs, and switch between the pages
 * held in currentState. When a choice leaves the menu they set currentGS and return true.
 * getNewState then resets the menu to its main page and hands that state back, while getDifficulty
 * and isDefend report the confirmed difficulty and game mode. Draw and DrawPauseMenu render the
 * option text and place an arrow sprite beside the selected entry.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace BallDodge {
    class Menu {

        
        /// <summary>
        /// The declaration order matches the on-screen order from top to bottom, because Draw
        /// places the arrow and Update wraps the selection by each value's number.
        /// </summary>
        private enum MAINMENUOPTIONS { SELECT, BACK, HELP, QUIT};
        private enum MENUSTATE { MAIN, DIFFICULTY, GAMEMODE, HELP};
        /// <summary>
        /// Values 0 to 4 are drawn top to bottom on the difficulty page; BACK is a menu row, not a
        /// difficulty, and is never stored in difficulty.
        /// </summary>
        public enum DIFFICULTYMENUOPTIONS
        { EASY, MEDIUM, HARD, EXPERT, BACK};

        /// <summary>
        /// BACK doubles as the third row on the game-mode page, so currentGame cycles through all
        /// three values.
        /// </summary>
        public enum GAMEMODE
        {
            BALLDODGE,
            PENKIN_PROTECT,
            BACK
        }
        /// <summary>
        /// The caller reads these through currentGS or getNewState; this class itself only ever
        /// sets MENU, PLAY, SPLASH, QUIT and INIT.
        /// </summary>
        public enum GAMESTATE
        {
            MENU,
            PLAY,
            PAUSE,
            LOSE,
            SPLASH,
            QUIT,
            INIT,
            HELP
        }
        private enum PAUSEMENUOPTIONS
        {
            RESUME,
            MAINMENU
        };
        SpriteFont font;
        Vector2 menuTopLeftCorner;
        MAINMENUOPTIONS currentMainMenuSelection;
        /// <summary>
        /// The highlighted row on the difficulty page, reset to MEDIUM whenever that page is left
        /// or getNewState runs.
        /// </summary>
        public DIFFICULTYMENUOPTIONS currentDifficultyMenuSelection;
        /// <summary>
        /// The last confirmed difficulty; it keeps its value across returns to the menu until a new
        /// one is confirmed.
        /// </summary>
        public DIFFICULTYMENUOPTIONS difficulty;
        PAUSEMENUOPTIONS currentPauseMenuSelection;
        Texture2D arrow;
        MENUSTATE currentState;
        /// <summary>
        /// The target game state, set when a menu choice leaves the menu; it is public, so it can
        /// be read directly as well as through getNewState.
        /// </summary>
        public GAMESTATE currentGS;
        /// <summary>
        /// This is not set in the constructor, so it starts at BALLDODGE, the enum's zero value,
        /// and keeps its row between visits to the game-mode page.
        /// </summary>
        GAMEMODE currentGame;
        /// <summary>
        /// This is true only after Protect the Penkins is confirmed; confirming the other mode sets
        /// it back to false.
        /// </summary>
        bool defend;

        /// <summary>
        /// Each row sits 25 pixels below the one before, the same step Draw uses when it offsets
        /// the arrow by the selection's index.
        /// </summary>
        Vector2 balldodge = new Vector2(350, 275);
        Vector2 penkinProtect = new Vector2(350, 300);
        Vector2 gamemodeback = new Vector2(350, 325);
        Vector2 selectpos = new Vector2(350, 275);
        Vector2 backpos = new Vector2(350, 300);
        Vector2 helppos = new Vector2(350, 325);
        Vector2 quitpos = new Vector2(350, 350);
        Vector2 back2pos = new Vector2(350, 300);
        Vector2 expertpos = new Vector2(350, 275);
        Vector2 hardpos = new Vector2(350, 250);
        Vector2 mediumpos = new Vector2(350, 225);
        Vector2 easypos = new Vector2(350, 200);

        //Pause menu
        Vector2 resumepos = new Vector2(350, 250);
        Vector2 mainmenupos = new Vector2(350, 275);
        /// <summary>
        /// The backdrop under the pause options spans y 200 to 350, which encloses both rows at 250
        /// and 275.
        /// </summary>
        Rectangle pausebg = new Rectangle(300, 200, 200, 150);
        Texture2D helpScreen;
        /// <summary>
        /// sprite is the selection arrow; the menu starts on the main page with Select highlighted
        /// and Medium as both the highlighted and the confirmed difficulty.
        /// </summary>
        public Menu(SpriteFont toFont, Texture2D sprite,
            Texture2D helpScreen)
        {
            this.helpScreen = helpScreen;
            font = toFont;
            menuTopLeftCorner = Vector2.Zero;
            currentState = MENUSTATE.MAIN;
            currentMainMenuSelection = MAINMENUOPTIONS.SELECT;
            currentDifficultyMenuSelection = DIFFICULTYMENUOPTIONS.MEDIUM;
            arrow = sprite;
            currentGS = GAMESTATE.MENU;
            difficulty = DIFFICULTYMENUOPTIONS.MEDIUM;
            currentPauseMenuSelection = PAUSEMENUOPTIONS.RESUME;
            defend = false;
       }

        /// <summary>
        /// Draws only the page named by currentState; the pause overlay is drawn separately by
        /// DrawPauseMenu.
        /// </summary>
        public void Draw(SpriteBatch sb)
        {
            if (currentState == MENUSTATE.GAMEMODE)
            {
                sb.DrawString(font, "Penkin Balldodge", balldodge, Color.Black);
                sb.DrawString(font, "Protect the Penkins!!", penkinProtect, Color.Black);
                sb.DrawString(font, "Back", gamemodeback, Color.Black);
                // The arrow's y is 285 plus 25 per index, 10 pixels below each row's text:
                // BALLDODGE (0) gives 285 beside text at 275, and BACK (2) gives 335 beside text
                // at 325.
                sb.Draw(arrow, new Vector2(320, 285 + (int)currentGame * 25), Color.White);
            }
            // This is a separate if rather than an else-if, but the page states exclude each
            // other, so at most one page draws.
            if (currentState == MENUSTATE.MAIN)
            {
                sb.DrawString(font, "Select Game", selectpos, Color.Black);
                sb.DrawString(font, "Back to splash screen", backpos, Color.Black);
                sb.DrawString(font, "Controls", helppos, Color.Black);
                sb.DrawString(font, "Quit", quitpos, Color.Black);
                sb.Draw(arrow, new Vector2(320, 285 + (int)currentMainMenuSelection * 25), Color.White);
            }
            else if (currentState == MENUSTATE.DIFFICULTY)
            {
                sb.DrawString(font, "Expert", expertpos, Color.Black);
                sb.DrawString(font, "Hard", hardpos, Color.Black);
                sb.DrawString(font, "Medium", mediumpos, Color.Black);
                sb.DrawString(font, "Easy", easypos, Color.Black);
                sb.DrawString(font, "Back", back2pos, Color.Black);
                // Base 210 puts the arrow beside Easy at 200; Back, index 4, gives 310 beside its
                // text at 300.
                sb.Draw(arrow, new Vector2(320, 210 + (int)currentDifficultyMenuSelection * 25), Color.White);
            }
            else if (currentState == MENUSTATE.HELP) {
                // The controls page replaces the menu text with an image stretched over
                // Game1.screenRect.
                sb.Draw(helpScreen, Game1.screenRect, Color.White);
            }
        }

        /// <summary>
        /// gs is this frame's pad and oldGS the previous frame's. An input counts only on the frame
        /// it begins, when a button goes from up to down or the left stick's Y crosses zero, so
        /// holding a direction moves the arrow one row. Only one input is handled per call, checked
        /// in the order up, down, then A. Returns true only when currentGS has been given a new
        /// value.
        /// </summary>
        public bool Update(GamePadState gs, GamePadState oldGS)
        {
            if (currentState == MENUSTATE.GAMEMODE)
            {
                if ((gs.IsButtonDown(Buttons.DPadUp) && !oldGS.IsButtonDown(Buttons.DPadUp))
                    || (gs.ThumbSticks.Left.Y > 0 && oldGS.ThumbSticks.Left.Y <= 0))
                {
                    // Adding 2 modulo 3 steps back one row with wrap-around: from BALLDODGE (0),
                    // (0+2)%3 = 2 selects BACK.
                    currentGame = ((GAMEMODE)Math.Abs(((int)currentGame + 2) % 3));
                }
                else if ((gs.IsButtonDown(Buttons.DPadDown) && !oldGS.IsButtonDown(Buttons.DPadDown))
                    || (gs.ThumbSticks.Left.Y < 0 && oldGS.ThumbSticks.Left.Y >= 0))
                {
                    // From BACK (2), (2+1)%3 = 0 wraps round to BALLDODGE.
                    currentGame = ((GAMEMODE)Math.Abs(((int)currentGame + 1) % 3));
                }
                else if (gs.IsButtonDown(Buttons.A) && !oldGS.IsButtonDown(Buttons.A))
                {
                    if (currentGame == GAMEMODE.BACK)
                    {
                        currentState = MENUSTATE.MAIN;
                    }
                    else
                    {
                        defend = currentGame == GAMEMODE.PENKIN_PROTECT;
                        currentState = MENUSTATE.DIFFICULTY;
                    }
                }
            }
            else if (currentState == MENUSTATE.MAIN)
            {
                if ((gs.IsButtonDown(Buttons.DPadUp) && !oldGS.IsButtonDown(Buttons.DPadUp))
                    || (gs.ThumbSticks.Left.Y > 0 && oldGS.ThumbSticks.Left.Y <= 0))
                {
                    // Moving up uses (i+3)%4, one row back: from SELECT (0) it wraps round to QUIT
                    // (3).
                    currentMainMenuSelection = ((MAINMENUOPTIONS)Math.Abs(((int)currentMainMenuSelection + 3) % 4));
                }
                else if ((gs.IsButtonDown(Buttons.DPadDown) && !oldGS.IsButtonDown(Buttons.DPadDown))
                    || (gs.ThumbSticks.Left.Y < 0 && oldGS.ThumbSticks.Left.Y >= 0))
                {
                    currentMainMenuSelection = ((MAINMENUOPTIONS)(((int)currentMainMenuSelection + 1) % 4));
                }
                else if (gs.IsButtonDown(Buttons.A) && !oldGS.IsButtonDown(Buttons.A))
                {
                    if (currentMainMenuSelection == MAINMENUOPTIONS.SELECT)
                    {
                        currentState = MENUSTATE.GAMEMODE;
                    }
                    else if (currentMainMenuSelection == MAINMENUOPTIONS.BACK)
                    {
                        currentGS = GAMESTATE.SPLASH;
                        // Returning true here is what tells the caller to leave the menu; page
                        // changes inside the menu fall through to false.
                        return true;
                    }
                    else if (currentMainMenuSelection == MAINMENUOPTIONS.HELP)
                    {
                        currentState = MENUSTATE.HELP;
                    }
                    else if (currentMainMenuSelection == MAINMENUOPTIONS.QUIT)
                    {
                        currentGS = GAMESTATE.QUIT;
                        return true;
                    }
                }
            }
            else if (currentState == MENUSTATE.DIFFICULTY)
            {
                if ((gs.IsButtonDown(Buttons.DPadUp) && !oldGS.IsButtonDown(Buttons.DPadUp))
                    || (gs.ThumbSticks.Left.Y > 0 && oldGS.ThumbSticks.Left.Y <= 0))
                {
                    // Moving up heads toward Easy with (i+4)%5, so from EASY (0) it wraps round to
                    // BACK (4).
                    currentDifficultyMenuSelection = ((DIFFICULTYMENUOPTIONS)Math.Abs(((int)currentDifficultyMenuSelection + 4) % 5));
                }
                else if ((gs.IsButtonDown(Buttons.DPadDown) && !oldGS.IsButtonDown(Buttons.DPadDown))
                    || (gs.ThumbSticks.Left.Y < 0 && oldGS.ThumbSticks.Left.Y >= 0))
                {
                    currentDifficultyMenuSelection = ((DIFFICULTYMENUOPTIONS)(((int)currentDifficultyMenuSelection + 1) % 5));
                }
                else if (gs.IsButtonDown(Buttons.A) && !oldGS.IsButtonDown(Buttons.A))
                {
                    if (currentDifficultyMenuSelection == DIFFICULTYMENUOPTIONS.BACK)
                    {
                        // Backing out also resets the highlight, so the next visit to this page
                        // starts on Medium.
                        currentDifficultyMenuSelection = DIFFICULTYMENUOPTIONS.MEDIUM;
                        currentState = MENUSTATE.GAMEMODE;
                    }
                    else
                    {
                        // Only a real difficulty reaches this branch, so difficulty never holds
                        // BACK.
                        difficulty = currentDifficultyMenuSelection;
                        currentDifficultyMenuSelection = DIFFICULTYMENUOPTIONS.MEDIUM;
                        currentGS = GAMESTATE.INIT;
                        return true;
                    }
                }
            }
            else if (currentState == MENUSTATE.HELP) {
                // A new press of any of A, B, X or Y closes the controls page.
                if (    (!oldGS.IsButtonDown(Buttons.A)     && gs.IsButtonDown(Buttons.A))
                    ||  (!oldGS.IsButtonDown(Buttons.B)     && gs.IsButtonDown(Buttons.B))
                    ||  (!oldGS.IsButtonDown(Buttons.X)     && gs.IsButtonDown(Buttons.X))
                    ||  (!oldGS.IsButtonDown(Buttons.Y)     && gs.IsButtonDown(Buttons.Y))) {
                    currentState = MENUSTATE.MAIN;  
                }


            }
            return false;
        }

        /// <summary>
        /// Call this after Update or UpdatePauseMenu returns true. It resets the menu to the main
        /// page with Select and Medium highlighted and returns the pending state. It leaves
        /// currentGS, difficulty, defend, the game-mode row and the pause row unchanged.
        /// </summary>
        public GAMESTATE getNewState()
        {
            currentMainMenuSelection = MAINMENUOPTIONS.SELECT;
            currentState = MENUSTATE.MAIN;
            currentDifficultyMenuSelection = DIFFICULTYMENUOPTIONS.MEDIUM;
            return currentGS;
        }

        public DIFFICULTYMENUOPTIONS getDifficulty()
        {
            return difficulty;
        }

        /// <summary>
        /// Uses the same edge-triggered input as Update, but for the two-option pause overlay.
        /// Returns true after a new A press, with currentGS set to PLAY or MENU.
        /// </summary>
        public bool UpdatePauseMenu(GamePadState gs, GamePadState oldGS)
        {
            if ((gs.IsButtonDown(Buttons.DPadUp) && !oldGS.IsButtonDown(Buttons.DPadUp))
                    || (gs.ThumbSticks.Left.Y > 0 && oldGS.ThumbSticks.Left.Y <= 0))
            {
                // With only two options, adding 1 modulo 2 toggles the row, so up and down do the
                // same thing.
                currentPauseMenuSelection = ((PAUSEMENUOPTIONS)(((int)currentPauseMenuSelection + 1) % 2));
            }
            else if ((gs.IsButtonDown(Buttons.DPadDown) && !oldGS.IsButtonDown(Buttons.DPadDown))
                || (gs.ThumbSticks.Left.Y < 0 && oldGS.ThumbSticks.Left.Y >= 0))
            {
                currentPauseMenuSelection = ((PAUSEMENUOPTIONS)(((int)currentPauseMenuSelection + 1) % 2));
            }
            else if (gs.IsButtonDown(Buttons.A) && !oldGS.IsButtonDown(Buttons.A))
            {
                if (currentPauseMenuSelection == PAUSEMENUOPTIONS.RESUME)
                {
                    currentGS = GAMESTATE.PLAY;
                    return true;
                }
                else if (currentPauseMenuSelection == PAUSEMENUOPTIONS.MAINMENU)
                {
                    currentGS = GAMESTATE.MENU;
                    // The row is reset so the next pause opens on Resume; choosing Resume already
                    // leaves it there.
                    currentPauseMenuSelection = PAUSEMENUOPTIONS.RESUME;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// blankbox is stretched over pausebg as the background before the text and arrow are drawn
        /// on top of it.
        /// </summary>
        public void DrawPauseMenu(SpriteBatch sb, Texture2D blankbox)
        {
            sb.Draw(blankbox, pausebg, Color.White);
            sb.DrawString(font, "Resume", resumepos, Color.Black);
            sb.DrawString(font, "Main Menu", mainmenupos, Color.Black);
            // The arrow sits at 260 for Resume and 285 for Main Menu, 10 pixels below each row's
            // text.
            sb.Draw(arrow, new Vector2(320, 260 + (int)currentPauseMenuSelection * 25), Color.White);
        }

        public bool isDefend()
        {
            return defend;
        }
    }
}
