/*
 * Runs the game as a state machine driven by currentState. SPLASH picks the gamepad that presses A
 * or Start, and MENU hands input to Menu until it reports a new state. INIT turns the chosen
 * difficulty and defend flag into a spawn interval and a ramp speed, and PLAY spawns and moves
 * balls and the wall and checks collisions each frame. LOSE records the high score and waits for
 * Start, while PAUSE waits for Start or a pause-menu choice. reset prepares a fresh round and
 * leaves the state at INIT; lastState carries the previous gamepad reading so presses are detected
 * on their first frame.
 */
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace BallDodge
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {

        /// <summary>
        /// Lower bound for the ramp: interval is only decremented while it is at least 3, so it
        /// bottoms out at 2.
        /// </summary>
        private const int MIN = 3;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        Random rand;


        SpriteFont font;
        Wall wall;
        /// <summary>
        /// Defend mode: balls bounce off the player instead of ending the round, and the round is
        /// lost when a ball reaches either of the two defend targets.
        /// </summary>
        bool defend;
       
        Rectangle defendPosition;
        Rectangle defendPosition2;
        SoundEffect pauseSound;
        List<Ball> balls;
        /// <summary>
        /// Full-screen destination for backgrounds and overlays; replaced in Initialize by the real
        /// viewport size.
        /// </summary>
        static public Rectangle screenRect = new Rectangle(0, 0, 1024, 576);
        /// <summary>
        /// Frame counter for ball spawning; a ball is added whenever it is a multiple of interval.
        /// </summary>
        int timeToNext;

        /// <summary>
        /// Frames since interval was last decreased; compared with scale.
        /// </summary>
        int toIntervalChange;
        /// <summary>
        /// Eight slots, indexed by difficulty plus 4 in defend mode.
        /// </summary>
        int[] highscores;
      
        Player player;
        int playerwidth;
        int score;
        /// <summary>
        /// Frames between spawned balls; overwritten in INIT for each difficulty.
        /// </summary>
        int interval = 10;
        /// <summary>
        /// Frames between each one-step decrease of interval.
        /// </summary>
        int scale = 1;
        Vector2 scorepos;
        Vector2 hspos;
        Texture2D defendtex1;
        Texture2D defendtex2;

        /// <summary>
        /// Frame counter for the expert background alternation in Draw.
        /// </summary>
        int counter;
         /// <summary>
         /// Field width used for random ball x positions and for the right-edge ball, independent
         /// of screenRect.
         /// </summary>
         int WIDTH = 1280;
         int HEIGHT = 720;

        private enum GAMESTATE { MENU, PLAY, PAUSE, LOSE, SPLASH, QUIT, INIT };

        private enum DIFFICULTY { EASY, MEDIUM, HARD, EXPERT };
        Texture2D[] backgrounds;
        Texture2D balltex;
        Texture2D walltex;
        Texture2D playertex;
        Texture2D blankbox;
        GAMESTATE currentState;
        DIFFICULTY difficulty;
        Menu currentMenu;
        /// <summary>
        /// Previous frame's reading of the selected controller; comparing it with the current
        /// reading makes a held button count as one press.
        /// </summary>
        GamePadState lastState;
        PlayerIndex controller;
        Texture2D gameOverScreen;
        Texture2D splash;
        /// <summary>
        /// Title-safe area shared with Player, which clamps the player inside it.
        /// </summary>
        public static Rectangle tsa;
        /// <summary>
        /// Together with gamesongstart, makes each song's Play run once per stay in its state.
        /// </summary>
        bool menusongstart;
        
        bool gamesongstart;

        AudioEngine _audioEngine;
        SoundBank _soundEffectsSoundBank;
        WaveBank _soundEffectsWaveBank;

        Cue gameplay;
        Cue menuMusic;

        GAMESTATE lastgs;





        public GamerServicesComponent gs;
        bool newhigh;
        Vector2 newhspos;


        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            rand = new Random();
            highscores = new int[8];
            defend = false;


            // Registering the component lets Update check Guide.IsVisible.
            gs = new GamerServicesComponent(this);
            Components.Add(gs);

            // Five backgrounds: slots 0 to 3 match DIFFICULTY, and slot 4 is the second expert
            // frame alternated in Draw.
            backgrounds = new Texture2D[5];
        }


        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {

            balls = new List<Ball>();

            counter = 0;

            difficulty = DIFFICULTY.EASY;
            currentState = GAMESTATE.SPLASH;

            font = Content.Load<SpriteFont>("SpriteFont1");
            currentMenu = new Menu(font, Content.Load<Texture2D>("Arrow"),Content.Load<Texture2D>("control screen copy"));
            controller = PlayerIndex.One;
            // After switching to full screen, the back buffer is sized to the device viewport, and
            // tsa and screenRect below are taken from it.
            graphics.ToggleFullScreen();
            graphics.PreferredBackBufferHeight = graphics.GraphicsDevice.Viewport.Height;
            graphics.PreferredBackBufferWidth = graphics.GraphicsDevice.Viewport.Width;
          
            
            tsa = graphics.GraphicsDevice.Viewport.TitleSafeArea;
            


       screenRect = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);
                // Both targets sit 20 percent of the height above the bottom, at 43.75 and 58.75
                // percent of the width; on 1280x720 that is (560, 576) and (752, 576), each 40
                // pixels square.
                defendPosition = new Rectangle(screenRect.Width - (int)(0.5625 * screenRect.Width), screenRect.Height - (int)(0.2 * screenRect.Height), 40, 40);


                defendPosition2 = new Rectangle(screenRect.Width - (int)(0.4125*screenRect.Width), screenRect.Height - (int)(0.2 * screenRect.Height), 40, 40);
            MediaPlayer.IsRepeating = true;
            // Score and high score are drawn inside the title-safe area, the high score 40 pixels
            // below the score.
            scorepos = new Vector2(tsa.X + 14, tsa.Y - 0 + 10);
            hspos = new Vector2(tsa.X + 14, tsa.Y + 40 + 10);
            lastgs = currentState;

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);




            playertex = Content.Load<Texture2D>("Player");
            player = new Player(playertex);
            balltex = Content.Load<Texture2D>("Ball");
            walltex = Content.Load<Texture2D>("Wall");
            defendtex1 = Content.Load<Texture2D>("defendtex1");
            defendtex2 = Content.Load<Texture2D>("defendtex2");
            wall = new Wall(walltex, rand);

            blankbox = Content.Load<Texture2D>("blankbox");
            backgrounds[4] = Content.Load<Texture2D>("expert background");
            backgrounds[2] = Content.Load<Texture2D>("hard background");
            backgrounds[1] = Content.Load<Texture2D>("medium background");
            backgrounds[0] = Content.Load<Texture2D>("easy background");
            backgrounds[3] = Content.Load<Texture2D>("expertalt background");

            gameOverScreen = Content.Load<Texture2D>("penkin death screen copy");
            splash = Content.Load<Texture2D>("penkin splash page copy");
            // Player collision radius, half the texture width less one; a 50 pixel texture gives
            // 24.
            playerwidth = (playertex.Width - 2) / 2;
            pauseSound = Content.Load<SoundEffect>("Pause");


            _audioEngine = new AudioEngine(@"Content\GameMusic.xgs");
            _soundEffectsSoundBank = new SoundBank(_audioEngine, @"Content\Sound Bank.xsb");
            _soundEffectsWaveBank = new WaveBank(_audioEngine, @"Content\Wave Bank.xwb");
            _audioEngine.Update();

            menuMusic = _soundEffectsSoundBank.GetCue("Menu");

            gameplay = _soundEffectsSoundBank.GetCue("Gameplay");
           
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // This local gs hides the GamerServicesComponent field; it holds the selected pad's
            // state for this frame.
            GamePadState gs = GamePad.GetState(controller);
            
            if (Keyboard.GetState().IsKeyDown(Keys.Escape)||currentState==GAMESTATE.QUIT)
            {
                this.Exit();
            }
            // While the system guide is open no state logic runs, but lastState is still updated
            // at the end.
            if (!Guide.IsVisible)
            {
                // Stops the menu song once when any state other than MENU takes over.
                if (currentState!=(GAMESTATE.MENU)&&menusongstart)
                {
                    menusongstart = false;

                    menuMusic.Stop(AudioStopOptions.AsAuthored);

                }


                if (currentState == GAMESTATE.SPLASH)
                {

                    // Polls all four pads, and the first one with a new A or Start press becomes
                    // controller. A press counts as new only if lastState, which tracks the
                    // currently selected controller, did not hold that button.
                    for (int i = 0; i < 4; i++)
                    {
                        if (GamePad.GetState((PlayerIndex)i).Buttons.A != ButtonState.Pressed || lastState.IsButtonDown(Buttons.A))
                        {
                            if (GamePad.GetState((PlayerIndex)i).Buttons.Start != ButtonState.Pressed || lastState.IsButtonDown(Buttons.Start))
                            {
                                continue;
                            }
                        }
                        controller = (PlayerIndex)i;
                        currentState = GAMESTATE.MENU;
                        _audioEngine.Update();
                        // A fresh Menu cue is fetched before MENU plays it on the next frame.
                        menuMusic = _soundEffectsSoundBank.GetCue("Menu");
                        break;
                    }
                }
                else if (currentState==GAMESTATE.INIT)
                {
                    // Reads the menu choice and converts it into spawn settings; for example, EASY
                    // without defend spawns a ball every 20 frames, with interval dropping by one
                    // every 750 frames.
                    difficulty = (DIFFICULTY)currentMenu.getDifficulty();
                    defend = currentMenu.isDefend();
                    if (difficulty == DIFFICULTY.EASY)
                    {
                        interval = 20;

                        scale = defend ? 550 : 750;
                    }
                    else if (difficulty == DIFFICULTY.MEDIUM)
                    {
                        interval = defend ? 17 : 12;
                        scale = defend ? 500 : 700;
                    }
                    else if (difficulty == DIFFICULTY.HARD)
                    {
                        interval = defend ? 13 : 7;
                        scale = defend ? 450 : 620;
                    }
                    else if (difficulty == DIFFICULTY.EXPERT)
                    {
                        interval = defend ? 6 : 3;
                        // With scale 0 the ramp check in PLAY passes every frame, so the expert
                        // interval falls by one per frame until it reaches 2.
                        scale = 0;
                    }

                    currentState = GAMESTATE.PLAY;
                }
                else if (currentState == GAMESTATE.MENU)
                {
                    if (!menusongstart)
                    {
                        menuMusic.Play();
                        menusongstart = true;
                    }

                    // Menu.Update returns true once a choice is made; choosing INIT runs reset,
                    // which leaves the state at INIT so the settings are read next frame.
                    if (currentMenu.Update(gs, lastState))
                    {
                        currentState = (GAMESTATE)currentMenu.getNewState();
                        menuMusic.Stop(AudioStopOptions.AsAuthored);
                        if(currentState==GAMESTATE.INIT)
                        {
                            reset();
                        }
                       
                    }
                }
                else if (currentState == GAMESTATE.PLAY)
                {
                    // Starts the gameplay cue once it is prepared, resumes it after a pause, and
                    // otherwise keeps the audio engine updated.
                    if (!gamesongstart&&gameplay.IsPrepared)
                    {
                        gameplay.Play();
                        gamesongstart = true;
                    }
                    else if (gameplay.IsPaused)
                    {
                        gameplay.Resume();
                    }
                    else
                    {
                        _audioEngine.Update();
                    }

                    if ((gs.IsButtonDown(Buttons.Start) && lastState.IsButtonDown(Buttons.Start) == false) || Guide.IsVisible)
                    {
                        pauseSound.Play();
                        currentState = GAMESTATE.PAUSE;

                    }
                    // One point per frame survived.
                    score += 1;
                    player.Update(gs, lastState);


                    timeToNext++;

                    // Cycle example with interval 20: balls spawn at frames 20, 40, up to 2000; at
                    // 2020 the count exceeds 2000 and is set back to 0, and that frame still
                    // spawns a ball.
                    if (timeToNext % interval == 0)
                    {
                        if (timeToNext > interval * 100)
                        {
                            timeToNext = 0;
                        }
                        Vector2 newPos = new Vector2(rand.Next(WIDTH), 0);
                        // Horizontal speed is -6 to 3; downward speed is 1 to 7 in defend mode or
                        // 1 to 10 otherwise.
                        Vector2 newVelocity = new Vector2(rand.Next(10) - 6, defend ? rand.Next(7) + 1 : rand.Next(10) + 1);

                        balls.Add(new Ball(balltex, newPos, newVelocity, rand));

                    }

                    toIntervalChange += 1;
                    // Ramp: every scale frames the spawn interval shrinks by one frame while it is
                    // at least MIN.
                    if (toIntervalChange >= scale)
                    {
                        toIntervalChange = 0;
                        if (interval >= MIN)
                        {
                            interval--;
                        }
                    }
                    if (wall.isActive())
                    {
                        wall.Update();
                    }
                    else
                    {
                        // A wall that has gone inactive is replaced at once with a new random one.
                        wall = new Wall(walltex, rand);
                    }

                    // One frame before the reset threshold (1999 when interval is 20), two balls
                    // fall straight down at speed 8 along the left and right edges.
                    if (timeToNext == interval * 100 - 1)
                    {
                        Vector2 ballpos = new Vector2(2, 0);
                        Vector2 ballpos2 = new Vector2(WIDTH - balltex.Width, 0);
                        Vector2 ballv = new Vector2(0, 8);
                        balls.Add(new Ball(balltex, ballpos, ballv, rand));
                        balls.Add(new Ball(balltex, ballpos2, ballv, rand));
                    }


                    // Drops balls made inactive in earlier frames (offscreen or hit by the wall)
                    // before collisions are tested.
                    balls.RemoveAll((Ball b) => { return !(b.isActive()); });
                    Vector2 center = player.getCenter();
                    Rectangle rect = wall.getRect();
                    if (wall.isActive())
                    {
                        // When the top of the player's circle is at most 6 pixels below the wall's
                        // top edge, and the player overlaps the wall horizontally with 2 pixels of
                        // slack on each side, the player is forced down as if B were pressed.
                        if (center.Y - playerwidth - 6 <= rect.Y && center.X + playerwidth - 2 >= rect.X && center.X - playerwidth+2 <= (rect.X + wall.getWidth()))
                        {
                            player.pressB();
                        }
                    }

                    // Dodge mode: any overlap of the player circle with a ball circle ends the
                    // round. The test uses the ball's position from before this frame's move,
                    // because b.Update runs last.
                    if (!defend)
                    {
                        foreach (Ball b in balls)
                        {
                            if (b.isActive())
                            {
                                Vector2 bcenter = b.getCenter();
                                int d = playerwidth + b.getWidth();
                                float x = bcenter.X - center.X;
                                float y = bcenter.Y - center.Y;
                                // Circles overlap when the squared center distance is below the
                                // squared sum of radii; with playerwidth 24 and ball width 7 they
                                // touch when the centers are under 31 pixels apart.
                                if (x * x + y * y < d * d)
                                {
                                    currentState = GAMESTATE.LOSE;
                                    // have lost
                                }
                                if (wall.isActive())
                                {
                                    Rectangle wallrect = wall.getRect();
                                    int w = b.getWidth();
                                    // The wall test uses a w-by-w box anchored at the ball's
                                    // center.
                                    Rectangle ballrect = new Rectangle((int)bcenter.X, (int)bcenter.Y, w, w);
                                    if (wallrect.Intersects(ballrect))
                                    {
                                        b.setActive(false);
                                    }
                                }
                                b.Update();
                            }
                        }
                    }
                    else
                    {
                        foreach (Ball b in balls)
                        {
                            if (b.isActive())
                            {
                                // In defend mode the ball moves before the tests, so they use its
                                // new position.
                                b.Update();
                                Vector2 bcenter = b.getCenter();
                                int d = playerwidth + b.getWidth();
                                float x = bcenter.X - center.X;
                                float y = bcenter.Y - center.Y;
                                if (x * x + y * y < d * d)
                                {

                                    // Bounce: the ball's velocity is reversed and the player's
                                    // velocity added, once per ball; a ball moving (2, 5) hit by a
                                    // player moving (4, -10) leaves with (2, -15).
                                    if (!b.getHit())
                                    {
                                        Vector2 playerv = player.getVelocity();
                                        Vector2 ballv=b.getVelocity();   
                                        b.setHit(true);
                                        b.setVelocity(-ballv.X+playerv.X,-ballv.Y+playerv.Y);
                                    }
                                }
                                if (wall.isActive())
                                {
                                    Rectangle wallrect = wall.getRect();
                                    int w = b.getWidth();
                                    Rectangle ballrect = new Rectangle((int)bcenter.X, (int)bcenter.Y, w, w);
                                    if (wallrect.Intersects(ballrect))
                                    {
                                        b.setActive(false);
                                    }
                                }
                                // Each defend target is treated as a circle of radius 20 around
                                // its center, and touching either one ends the round.
                                x = bcenter.X - (defendPosition.X + defendtex1.Width / 2);
                                y = bcenter.Y - (defendPosition.Y + defendtex1.Width / 2);
                                d = b.getWidth() + defendPosition.Width / 2;
                                float xx = bcenter.X - (defendPosition2.X + defendPosition.Width / 2);
                                float xy = bcenter.Y - (defendPosition2.Y + defendPosition.Width / 2);
                                if (x * x + y * y < d * d||xx*xx+xy*xy<d*d ) {
                                    currentState = GAMESTATE.LOSE;
                                            // have lost
                                        }
                                    
                            }
                        }
                    }
                }
                else if (currentState == GAMESTATE.LOSE)
                {
                    // The slot for the current difficulty and mode is compared on every LOSE
                    // frame, and newhigh makes Draw show the message.
                    if (score > highscores[(int)difficulty+(defend?4:0)])
                    {
                        highscores[(int)difficulty+(defend?4:0)]= score;
                        newhigh = true;
                    }

                    gameplay.Stop(AudioStopOptions.AsAuthored);
                    
                    // Start restarts through reset and INIT, keeping the difficulty and mode last
                    // chosen on the menu.
                    if ( gs.IsButtonDown(Buttons.Start))
                    {
                        reset();

                    }


                }
                else if (currentState == GAMESTATE.PAUSE)
                {
                    gameplay.Pause();
                    // Start resumes play; a choice in the pause menu instead replaces the state
                    // with the one Menu reports.
                    if (gs.IsButtonDown(Buttons.Start) && lastState.IsButtonDown(Buttons.Start) == false)
                    {
                        pauseSound.Play();
                        currentState = GAMESTATE.PLAY;
                    }

                    if (currentMenu.UpdatePauseMenu(gs, lastState))
                    {
                        currentState = (GAMESTATE)currentMenu.getNewState();
                    }
                }
                
            }

            // Saved even while the guide is open, so presses are measured against the latest
            // reading.
            lastState = gs;
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();

            // The difficulty background is drawn first. In EXPERT the counter then overlays slot 3
            // for counts up to 75 and slot 4 from 76 to 151, restarting at 0 after 150.
            spriteBatch.Draw(backgrounds[(int)difficulty], screenRect, Color.White);
            if (difficulty == DIFFICULTY.EXPERT)
            {
                counter += 1;
                if (counter > 75)
                {
                    if (counter > 150)
                    {
                        counter = 0;
                    }
                   spriteBatch.Draw( backgrounds[4], screenRect, Color.White);
                }
                else
                {
                    spriteBatch.Draw(backgrounds[3], screenRect, Color.White);
                }
                
            }
            if(currentState == GAMESTATE.MENU)
            {
                // The menu is drawn over a full-screen blank box.
                GraphicsDevice.Clear(Color.Black);
                spriteBatch.Draw(blankbox, screenRect, Color.White);
                currentMenu.Draw(spriteBatch);

            }
            else if(currentState == GAMESTATE.SPLASH)
            {
                spriteBatch.Draw(splash, screenRect, Color.White);
                spriteBatch.DrawString(font, "Press 'A' to start!", new Vector2((float)(0.32*tsa.Width),(float)(0.4*tsa.Width)), Color.White);

            }

            else if (currentState == GAMESTATE.PAUSE)
            {
               

                currentMenu.DrawPauseMenu(spriteBatch,blankbox);
            }
            else
            {
                // Gameplay view, also used in LOSE, where the game-over screen is drawn over the
                // playfield.
                player.Draw(spriteBatch);


                foreach (Ball b in balls)
                {
                    if (b.isActive())
                    {
                        b.Draw(spriteBatch);
                    }
                }
                if (defend)
                {
                    
                    spriteBatch.Draw(defendtex1, defendPosition, Color.White);
                    spriteBatch.Draw(defendtex2, defendPosition2, Color.White);

                }

                if (wall.isActive())
                {
                    wall.Draw(spriteBatch);
                }
               
                
                if (currentState==GAMESTATE.LOSE)
                {
                    spriteBatch.Draw(gameOverScreen, screenRect, Color.White);
                    spriteBatch.DrawString(font, "Press Start to try again",new Vector2((float)(0.45*tsa.Width), (float)(0.7*tsa.Height)), Color.White);

                    if (newhigh)
                        spriteBatch.DrawString(font,"New High Score!", newhspos , Color.White);
                }
                spriteBatch.DrawString(font, "Score: " + score.ToString(), scorepos, Color.White);
                    // The high score shown is the one for the current difficulty and mode slot.
                    spriteBatch.DrawString(font, "High: " + highscores[(int)difficulty+(defend?4:0)].ToString(), hspos, Color.White);
                
                



            }

            
            spriteBatch.End();
            base.Draw(gameTime);
        }



        private bool died(Ball b)
        {
            return !b.isActive();
        }


        /// <summary>
        /// Clears the round and stops both songs, fetching new cues so each can be played again.
        /// The state ends at INIT, so Update reads the menu settings on the next frame.
        /// </summary>
        private void reset()
        {
            newhigh = false;

            gameplay.Stop(AudioStopOptions.AsAuthored);
            menuMusic.Stop(AudioStopOptions.AsAuthored);
            player = new Player(playertex);
            balls = new List<Ball>();
            currentState = GAMESTATE.PLAY;
            score = 0;
            wall = new Wall(walltex, rand);
            counter = 75*rand.Next(0,1);
            menusongstart = false;
            gamesongstart = false;
            currentState = GAMESTATE.INIT;
            _audioEngine.Update();
            gameplay = _soundEffectsSoundBank.GetCue("Gameplay");
            menuMusic = _soundEffectsSoundBank.GetCue("Menu");
             // The new-high-score message position depends on tsa, so it is set here after
             // Initialize has run.
             newhspos = new Vector2((float)(0.32*tsa.Width),(float)(0.4*tsa.Height));
        }
    }
}
