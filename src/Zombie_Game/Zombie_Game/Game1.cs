/*
 * Runs an XNA game through four screens (title, menu, high scores and play) held in one gameState
 * field. Update advances only the current screen's logic, and Draw renders the matching layers. In
 * play, fixed pools are updated every frame: 50 enemies with matching tails, 30 bullets mirrored
 * from the Gun, and 20 reusable power-ups. Frame counters drive the wave breaks, the tutorial
 * doctor, the intro story fade and the score multiplier. High scores are 20 parallel score and tag
 * entries kept in ascending order; LoadData reads them, and menuReturn merges and writes them back
 * through the EasyStorage device chosen after PromptMe. LoadContent must fill every pool before
 * the first Update, because the loops index them without null checks.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using EasyStorage;
using System.IO;
using Microsoft.Xna.Framework.Input.Touch;


#endregion

namespace Zombie_Game
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont mainFont;

        /// <summary>
        /// The device created in PromptMe is kept here, but LoadData and SaveData go through
        /// Global.SaveDevice, which is only assigned once the player selects a device.
        /// </summary>
        IAsyncSaveDevice saveDevice;

        Man Man;
        Obj Doctor;
        Button btnPlay;
        Button btnExit;
        Button btnScore;
        Obj Ultimate;
        Gun Gun;
        bool showPurchase = false;

        /// <summary>
        /// Index 0 holds the lowest score and index 19 the highest; Draw lists index 19 at the top,
        /// and menuReturn relies on this ascending order when it inserts a new score.
        /// </summary>
        int[] HScore = new int[20];
        /// <summary>
        /// Parallel to HScore: gamerTag[i] is the name shown and saved beside HScore[i].
        /// </summary>
        string[] gamerTag = new string[20];

        Random r = new Random();

        /// <summary>
        /// Power-up pool reused round-robin through pUp. frameRow picks the kind (0 gun upgrade, 20
        /// four-times multiplier, 40 two-times multiplier), and an unused slot is parked at (-300,
        /// -300), off the 1280x720 screen.
        /// </summary>
        Obj[] Power = new Obj[20];
        /// <summary>
        /// Tail[i] belongs to Enemy[i]: each frame the tail copies that enemy's position, rotation
        /// and scale, and its alive and hidden flags are set alongside the enemy's.
        /// </summary>
        Obj[] Tail = new Obj[50];
        Enemy[] Enemy = new Enemy[50];
        /// <summary>
        /// Drawn and collision-tested copies of the Gun's 30 bullet slots; their position, speed
        /// and rotation are overwritten from Gun.bullPos, bullSpd and bullRot every play frame.
        /// </summary>
        Obj[] Bullet = new Obj[30];

        /// <summary>
        /// The three drop chances are cumulative thresholds tested in order against r.Next(0, 500).
        /// A roll below upgradeDropChance drops an upgrade, else a roll below xFourDropChance drops
        /// a x4, else a roll below xTwoDropChance drops a x2. With the starting values (20, 20, 40)
        /// that is 20 in 500 for an upgrade, none for x4 and 20 in 500 for x2; once
        /// upgradeDropChance falls to 15, rolls 15 to 19 become x4 drops.
        /// </summary>
        int upgradeDropChance = 20;
        int xFourDropChance = 20;
        int xTwoDropChance = 40;
        /// <summary>
        /// Next Power slot to fill; it wraps from 19 back to 0, so a 21st drop reuses the oldest
        /// slot.
        /// </summary>
        int pUp = 0;
        bool music = true;

        /// <summary>
        /// Score factor of 1, 2 or 4; a kill is worth 30 times this value, so 120 while x4 is
        /// active.
        /// </summary>
        public int multiplyr = 1;
        /// <summary>
        /// Frames the active multiplier has left. It counts down only while multiplyr is above 1
        /// and is refilled to 200 on expiry, so the first multiplier lasts 601 frames and later
        /// ones 201. The play button sets multiplyr back to 1 but leaves this count as it was.
        /// </summary>
        public int multiplyrDuration = 600;

        public int Score;
        /// <summary>
        /// Kills counted toward maxKills in the current wave; WaveStart sets it back to 0.
        /// </summary>
        public int kills;
        int maxKills;
        int bullTime2;
        public int wave = 0;
        /// <summary>
        /// Live enemy count from the previous pass of the enemy loop; the wave-advance test reads
        /// it before the loop recounts it in the same frame.
        /// </summary>
        int stillAlive = 0;
        /// <summary>
        /// Frames since the last wave advance; on the frame it equals waveTimerMax, the next wave's
        /// WaveStart runs.
        /// </summary>
        int waveTimer;
        /// <summary>
        /// Length of the break between waves: 200 normally, raised to 2000 when wave 13 begins, and
        /// put back to 200 by the play button.
        /// </summary>
        int waveTimerMax = 200;
        /// <summary>
        /// Frames the doctor has been shown; it counts up in every state while docTimerOn is set,
        /// and the doctor is drawn while it is below docTimerMax.
        /// </summary>
        int docTimer;
        int docTimerMax;
        /// <summary>
        /// Roll from 0 to 499 used for the drop tests when an enemy's life reaches 0.
        /// </summary>
        int dropRoll;

        /// <summary>
        /// Game clock in frames, counting from 0 while timerOn is set and stopping once above 2000;
        /// the tutorials are keyed to it at 500 and from 1500. It is a double but grows by exactly
        /// 1, so the test for 500 matches on a single frame.
        /// </summary>
        double timer;

        bool timerOn = false;
        /// <summary>
        /// True while a tutorial clip is running; DoctorStart ignores new requests until the
        /// doctor's time runs out.
        /// </summary>
        bool docTimerOn = false;
        bool waveTimerOn;
        /// <summary>
        /// Set by DoctorStart once tutorial clips 2 to 5 have played, so each is started only once
        /// per run; the play button clears them.
        /// </summary>
        bool tut2 = false;
        bool tut3 = false;
        bool tut4 = false;
        bool tut5 = false;
        /// <summary>
        /// True while the intro story image covers the play screen; the main play step is held back
        /// until its fade ends.
        /// </summary>
        bool story = false;

        /// <summary>
        /// Compared with 0 to choose the intro story image; every assignment to it in this class
        /// sets it to 0.
        /// </summary>
        int storyLine;
        /// <summary>
        /// Intro countdown: it starts at 300 and drops by one per frame while story is true; song1
        /// starts at -150, and the fade begins once the value is below 0.
        /// </summary>
        int storyTimer;
        bool storyTimerOn;
        /// <summary>
        /// Brightness and alpha of the story overlays, from 255 (opaque) down to 0. The intro fade
        /// starts when storyTimer goes negative and ends 255 frames later, so song1, starting at
        /// -150, begins partway through it.
        /// </summary>
        int storyFade = 255;

        /// <summary>
        /// Music category volume, pushed to XACT at the end of every processed Update. It ramps up
        /// by 0.002 per frame toward 0.4, which takes about 200 frames from 0.
        /// </summary>
        float volume = 0.4f;

        Texture2D Background;
        Texture2D Telririo;
        Texture2D Start;
        Texture2D menuBackground;
        Texture2D scoreBackground;
        Texture2D Story1;
        Texture2D Story2;

        SoundEffect shot;
        SoundEffect splat;
        SoundEffect charge;
        SoundEffect blast;
        SoundEffect tutorial1;
        SoundEffect tutorial2;
        SoundEffect tutorial3;
        SoundEffect tutorial4;
        SoundEffect tutorial5;

        AudioEngine engine;
        WaveBank waveBank;
        SoundBank soundBank;
        AudioCategory musicCategory;
        Cue cue;

        /// <summary>
        /// Screen selector. Update and Draw test it in separate if blocks, so a state changed in
        /// Update also takes effect in the blocks that follow in that same call: a title-to-menu or
        /// menu-to-play switch runs the new screen in the same frame.
        /// </summary>
        enum gameState {play,menu,title,highScores};
        gameState gamestate = gameState.title;
        /// <summary>
        /// Keyboard state, polled only on the title screen for the T key.
        /// </summary>
        KeyboardState titleKey;

        /// <summary>
        /// Blink flag for the start prompt. titleInterval flips it every 51 processed frames on the
        /// title, high-score and game-over screens.
        /// </summary>
        bool showStart = true;
        /// <summary>
        /// Random pick used by WaveStart for multicoloured waves.
        /// </summary>
        int rndmColor;
        int titleInterval;

        /// <summary>
        /// Recomputed at the start of every play frame; it is true only while a live enemy overlaps
        /// the player's own collision box.
        /// </summary>
        bool gameOver;

        /// <summary>
        /// Requests a 1280x720 back buffer with 4x multisampling; the PreparingDeviceSettings
        /// handler sets the sample count on the presentation parameters before the device is
        /// created.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferMultiSampling = true;
            graphics.PreparingDeviceSettings += (s, e) => e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferredBackBufferWidth = 1280;
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {            
            // PromptMe adds the save device and gamer services components first, so
            // base.Initialize initializes them along with the rest of the Components collection.
            PromptMe();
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

            // XACT music: the engine settings, wave bank and sound bank load from fixed Content
            // paths, and the "Default" category is the one whose volume Update sets each frame.
            engine = new AudioEngine("Content/sprmMusic.xgs");
            waveBank = new WaveBank(engine, "Content/Wave Bank.xwb");
            soundBank = new SoundBank(engine, "Content/Sound Bank.xsb");
            musicCategory = engine.GetCategory("Default");
            Background = Content.Load<Texture2D>("background");
            Telririo = Content.Load<Texture2D>("telririo");
            Start = Content.Load<Texture2D>("start");
            menuBackground = Content.Load<Texture2D>("MenuBackground");
            scoreBackground = Content.Load<Texture2D>("score1");
            shot = Content.Load<SoundEffect>("laser2");
            splat = Content.Load<SoundEffect>("splat");
            blast = Content.Load<SoundEffect>("blast");
            charge = Content.Load<SoundEffect>("charge");
            tutorial1 = Content.Load<SoundEffect>("tutorial1");
            tutorial2 = Content.Load<SoundEffect>("tutorial2");
            tutorial3 = Content.Load<SoundEffect>("tutorial3");
            tutorial4 = Content.Load<SoundEffect>("tutorial4");
            tutorial5 = Content.Load<SoundEffect>("tutorial5");
            Story1 = Content.Load<Texture2D>("story1");
            Story2 = Content.Load<Texture2D>("story2");
            
            // The three menu buttons share one texture and sit 75 pixels apart vertically; only
            // their last argument differs (0, 1, 2).
            btnPlay = new Button(Content.Load<Texture2D>("playbtn"), new Vector2(400, 375), 50, 150, 0);
            btnScore = new Button(Content.Load<Texture2D>("playbtn"), new Vector2(400, 450), 50, 150, 1);
            btnExit = new Button(Content.Load<Texture2D>("playbtn"), new Vector2(400, 525), 50, 150, 2);

            Gun = new Gun(Content.Load<Texture2D>("gun"), new Vector2(200, 200), 0, 0, 0);
            // Man.Cell is a separate object that enemies stick to. Update tests sticking and
            // pickups against Man.Cell, and game over against Man's own box.
            Man = new Man(Content.Load<Texture2D>("nucleus"), new Vector2(200, 200), 12, 12, 0);
            Man.interval = 50;
            Man.Cell = new Obj(Content.Load<Texture2D>("egg"), new Vector2(300, 300), 50, 50, 7);
            Doctor = new Obj(Content.Load<Texture2D>("doctor"), new Vector2(175,80), 113, 250, 4);
            Doctor.scaleMult = 0.6f;
            Doctor.interval = 50;
            // All 20 power-ups use the same sheet and start parked off screen at (-300, -300).
            // ContentManager caches loaded assets by name, so the repeated Load calls return one
            // shared texture.
            for (int i = 0; i < 20; i++)
            {
                Power[i] = new Obj(Content.Load<Texture2D>("powerUps"), new Vector2(-300, -300), 20, 20, 0);
                Power[i].scaleMult = 1f;
            }

            mainFont = Content.Load<SpriteFont>("text");

            for (int i=0;i<50;i++)
            {
                // Enemies start on the right of the screen, x from 720 to 1279 and y from 0 to
                // 719, each with its tail at the same point.
                Enemy[i] = new Enemy(Content.Load<Texture2D>("head"), new Vector2(r.Next(720, 1280), r.Next(0, 720)), 14, 23, 0);
                Tail[i] = new Obj(Content.Load<Texture2D>("tail"), new Vector2(Enemy[i].position.X, Enemy[i].position.Y), 14, 55, 7);
            }

            for (int i=0;i<30;i++)
            {
                // Bullets start parked off screen, like the power-ups, until the Gun's arrays move
                // them.
                Bullet[i] = new Obj(Content.Load<Texture2D>("bull"), new Vector2(-300, -300), 2, 5, 0);
                Bullet[i].LoadContent(Content, "bull");
            }

            // The charged shot, parked at (-100, -100) until the Gun supplies a position.
            Ultimate = new Obj(Content.Load<Texture2D>("ultbull"), new Vector2(-100, -100), 60, 120, 4);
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
            // Gamer services are pumped every frame, even while the Guide overlay is up.
            GamerServicesDispatcher.Update();
            
            // Everything below is skipped while the Guide is visible, including the volume push,
            // engine.Update and Man.Update. The game therefore freezes behind the marketplace or
            // sign-in screens.
            if (!Guide.IsVisible)
            {
            //Plain Update
            if (docTimerOn) docTimer++;
            //HIGH SCORES
            if (gamestate == gameState.highScores)
            {
                // Only Man.Player's pad can leave the high-score screen.
                GamePadState gs = GamePad.GetState(Man.Player);
                titleInterval++;
                if (titleInterval > 50)
                {
                    if (showStart == true)
                    {
                        showStart = false;
                    }
                    else if (showStart == false)
                    {
                        showStart = true;
                    }
                    titleInterval = 0;
                }

                // menuReturn reloads the table, merges Score (0 on this path), resaves and
                // switches to the menu.
                if (gs.Buttons.Start > 0)
                {
                    menuReturn(gameTime);
                }

            }
            //TITLE
            if (gamestate == gameState.title)
            {
                titleInterval++;
                if (titleInterval > 50)
                {
                    if (showStart == true)
                    {
                        showStart = false;
                    }
                    else if (showStart == false)
                    {
                        showStart = true;
                    }
                    titleInterval = 0;
                }
                // The T key enters the menu through menuReturn, which also restarts the intro cue;
                // it does not set Man.Player.
                titleKey = Keyboard.GetState();

                if (titleKey.IsKeyDown(Keys.T))
                {
                    if (music == true)
                    {
                        cue = soundBank.GetCue("Intro");
                        cue.Play();
                    }
                    menuReturn(gameTime);
                }

                // Start on any of the four pads enters the menu and binds Man, the Gun and the
                // three buttons to that pad. The pads are checked in order One to Four, so if
                // several press Start in one frame, the last one checked wins.
                if (GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed)
                {                  
                    if (music == true)
                    {
                        cue = soundBank.GetCue("Intro");
                        cue.Play();
                    }
                    gamestate = gameState.menu;
                    Man.Player = PlayerIndex.One;
                    Gun.GetPlayer(Man.Player);
                    btnPlay.GetPlayer(Man.Player);
                    btnExit.GetPlayer(Man.Player);
                    btnScore.GetPlayer(Man.Player);
                }
                if (GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed)
                {
                    if (music == true)
                    {
                        cue = soundBank.GetCue("Intro");
                        cue.Play();
                    }
                    gamestate = gameState.menu;
                    Man.Player = PlayerIndex.Two;
                    Gun.GetPlayer(Man.Player);
                    btnPlay.GetPlayer(Man.Player);
                    btnExit.GetPlayer(Man.Player);
                    btnScore.GetPlayer(Man.Player);
                }

                if (GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed)
                {
                    if (music == true)
                    {
                        cue = soundBank.GetCue("Intro");
                        cue.Play();
                    }
                    gamestate = gameState.menu;
                    Man.Player = PlayerIndex.Three;
                    Gun.GetPlayer(Man.Player);
                    btnPlay.GetPlayer(Man.Player);
                    btnExit.GetPlayer(Man.Player);
                    btnScore.GetPlayer(Man.Player);
                }

                if (GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed)
                {
                    if (music == true)
                    {
                        cue = soundBank.GetCue("Intro");
                        cue.Play();
                    }
                    gamestate = gameState.menu;
                    Man.Player = PlayerIndex.Four;
                    Gun.GetPlayer(Man.Player);
                    btnPlay.GetPlayer(Man.Player);
                    btnExit.GetPlayer(Man.Player);
                    btnScore.GetPlayer(Man.Player);
                }

            }


            //MENU
            if(gamestate == gameState.menu)
			{
                // Menu music is held at 0.1, and the first 10 enemies drift across as a backdrop
                // with fixed speed and rotation; menuReturn shows those 10 and hides the rest.
                volume = 0.1f;
                for(int i=0;i<10;i++)
                {
                    Enemy[i].Update(gameTime);
                    Tail[i].scaleMult = Enemy[i].scaleMult;

                    Enemy[i].speed = 1;
                    Enemy[i].rotation = 270;
                    Tail[i].position = Enemy[i].position;
                    Tail[i].rotation = Enemy[i].rotation;
                    // The tail speed is -16 times the enemy's scaleMult, truncated to int, so a
                    // scaleMult of 1 gives -16.
                    Tail[i].speed = (int)(-16 * Enemy[i].scaleMult);

                    Tail[i].Update(gameTime);
                    
                }
                
                // Each button reads its own pad input in Update; the chain below acts only on the
                // one marked selected, and selects Play when none is.
                btnPlay.Update(gameTime);
                btnExit.Update(gameTime);
                btnScore.Update(gameTime);

				// Down moves the selection round the cycle Play, Score, Exit and up moves it back,
				// wrapping at both ends. Each flag is cleared once used, so one press moves one
				// step.
				if (btnPlay.selected == true)
				{
                    btnPlay.Selected();
					if (btnPlay.up == true)
					{
						btnPlay.selected = false;
						btnExit.selected = true;
						btnPlay.up = false;
					}

					if (btnPlay.down == true)
					{
						btnPlay.selected = false;
						btnScore.selected = true;
						btnPlay.down = false;
					}

					// Resets the run: score, multiplier, kill counters, tutorials, gun upgrade and
					// drop chance, power-up positions and the story countdown. It then starts wave
					// 1 and centres the player before switching to play.
					if (btnPlay.pressed == true)
					{
                        multiplyr = 1;
                        waveTimer = 0;
                        waveTimerOn = false;

                        maxKills = 1;
                        kills = 0;
                        showPurchase = false;
                        waveTimerMax = 200;
                        Score = 0;
                        Man.death = false;

                        storyLine = 0;
                        story = true;
                        storyTimerOn = false;

                        for (int i=0;i<20;i++)Power[i].position = new Vector2(-300, -300);

                        btnPlay.pressed = false;
                        timer = 0;
                        // Restarts the tutorial clock from 0.
                        timerOn = true;

                        tut2 = false;
                        tut3 = false;
                        tut4 = false;
                        tut5 = false;
                        kills = 0;
                        maxKills = 0;
                        Gun.upgrade = 0;
                        upgradeDropChance = 20;
                        Man.stuck = false;
                        wave = 1;
                        // Wave 1 shows 10 enemies and needs 20 kills. WaveStart sets kills and
                        // maxKills itself, replacing the values assigned above.
                        WaveStart(100, 10, 20, Color.White);
                        Man.position = new Vector2(640, 360);
                        Man.Cell.position = new Vector2(640, 360);
                        
                        storyLine = 0;
                        // Stops the intro cue; song1 is started later by the story countdown.
                        if (music == true)
                        {
                            cue.Stop(AudioStopOptions.Immediate);
                        }
                        gamestate = gameState.play;
					}
				}

				else if (btnScore.selected == true)
				{
                    btnScore.Selected();
					if (btnScore.up == true)
					{
						btnScore.selected = false;
						btnPlay.selected = true;
						btnScore.up = false;
					}

					if (btnScore.down == true)
					{
						btnScore.selected = false;
						btnExit.selected = true;
						btnScore.down = false;
					}

					// Loads the saved table before showing it, so the screen reflects storage.
					if (btnScore.pressed == true)
					{
                        btnScore.pressed = false;
                        LoadData();
                        gamestate = gameState.highScores;
						
					}
				}

				else if (btnExit.selected == true)
				{
                    btnExit.Selected();
					if (btnExit.up == true)
					{
						btnExit.selected = false;
						btnScore.selected = true;
						btnExit.up = false;
					}

					if (btnExit.down == true)
					{
						btnExit.selected = false;
						btnPlay.selected = true;
						btnExit.down = false;
					}

					if (btnExit.pressed == true)
					{
						this.Exit();
					}
				}

				else btnPlay.selected = true;
                
			}

            if(gamestate == gameState.play)
            {                
                // After the marketplace has been shown in trial mode, the run ends on the first
                // processed frame once the Guide closes, if the game is still a trial.
                if (showPurchase == true)
                {
                    if (Guide.IsTrialMode == true)
                    {
                        menuReturn(gameTime);
                    }
                }   

                // Game over is tested against Man's own box, not Man.Cell. Any live enemy touching
                // it sets death, freezes every enemy and keeps the start prompt blinking; pausing
                // while that contact holds returns to the menu.
                gameOver = false;
                for (int i=0;i<50;i++)
                {
                    if (Enemy[i].alive == true && Enemy[i].collisionBox.Intersects(Man.collisionBox))
                    {
                        titleInterval++;
                        if (titleInterval > 50)
                        {
                            if (showStart == true)
                            {
                                showStart = false;
                            }
                            else if (showStart == false)
                            {
                                showStart = true;
                            }
                            titleInterval = 0;
                        }
                        Man.death = true;
                        gameOver = true;
                        for (int j = 0; j < 50; j++) Enemy[j].speed = 0;
                        if (Man.pause == true) menuReturn(gameTime);
                    }
                }
                // Wave 13 is the ending. Its overlay brightens by one step per frame up to 225,
                // even while paused, and the run returns to the menu once waveTimer reaches 1000.
                if (wave == 13)
                {
                    if (waveTimer >= 1000) menuReturn(gameTime);
                    if (storyFade >= 225)
                    {
                        storyFade = 225;
                    }
                    else
                    {
                        storyFade += 1;
                    }
                }

                
                // Arms the intro countdown at 300 with a full-brightness overlay. Ending the story
                // clears storyTimerOn too, so this runs once more afterwards, but storyTimer only
                // moves while story is true.
                if (storyLine == 0 && storyTimerOn == false)
                {
                    storyFade = 255;
                    storyTimerOn = true;
                    storyTimer = 300;
                }

                if (story == true)
                {
                    // The story overrides pause. The volume ramp runs here because the main ramp
                    // below is skipped during the story.
                    Man.pause = false;
                    if (music == true && volume <= 0.4)
                    {
                        volume += 0.002f;
                    }
                    //rest
                    if (storyTimerOn == true) storyTimer--;

                    // At -150, song1 starts at volume 0 and ramps in over about the next 200
                    // frames.
                    if (storyTimer == -150)
                    {
                        if (music == true)
                        {
                            cue = soundBank.GetCue("song1");
                            cue.Play();
                            volume = 0;
                        }
                    }

                    // For example, storyTimer reaches -1 about 300 frames after arming; storyFade
                    // then drops from 255 to 0 over 255 more frames, at which point story ends and
                    // normal play begins.
                    if (storyTimer < 0)
                    {
                        storyFade--;
                        if (storyFade <= 0)
                        {
                            story = false;
                            storyTimerOn = false;
                            storyTimer = 0;
                        }
                    }   
                }


                // Main play step, skipped while paused or while the story is up.
                if (Man.pause == false && story == false)
                {
                    // Music climbs back toward 0.4, except while the doctor speaks (DoctorStart
                    // ducks it to 0.2); any overshoot above 0.4 is clamped.
                    if (music == true && volume <= 0.4f && docTimerOn == false)
                    {
                        volume += 0.002f;
                    }
                    else if (music == true && volume > 0.4f)
                    {
                        volume = 0.4f;
                    }
                    
                    
                    //Doc Stuff
                    if (timerOn == true) timer++;
                    if (timer > 2000) timerOn = false;

                    // The doctor ends once docTimer passes docTimerMax, which restores full music
                    // volume.
                    if (docTimer > docTimerMax) 
                    {
                        volume = 0.4f;
                        docTimerOn = false;
                    }
                    if (docTimerOn == true) Doctor.Update(gameTime);

                    // Tutorial 1 plays on the single frame when timer equals 500, and only if no
                    // clip is already running. Tutorial 2 is retried every frame from 1500 until
                    // DoctorStart accepts it and sets tut2.
                    if (timer == 500) DoctorStart(575, tutorial1);
                    if (timer >= 1500 && tut2 == false) DoctorStart(575, tutorial2);

                    // The stop test runs before the increment, so on the frame waveTimer reaches
                    // waveTimerMax, waveTimerOn is still true and WaveStart fires below.
                    if (waveTimer >= waveTimerMax) waveTimerOn = false;
                    if (waveTimerOn == true) waveTimer++;

                    //Advance Wave
                    if (kills >= maxKills && stillAlive == 0 && waveTimerOn == false)
                    {
                        wave++;
                        waveTimer = 0;
                        waveTimerOn = true;
                        // Wave 13 has no WaveStart entry; its 2000-frame timer carries the ending
                        // until the wave 13 block returns to the menu at 1000.
                        if (wave == 13) 
                        {
                            storyFade = 0;
                            waveTimerMax = 2000;
                        }
                    }

                    //WaveS
                    if (waveTimer == waveTimerMax && waveTimerOn ==true)
                    {
                        if (wave == 12) WaveStart(300, 45, 150, Color.Red);
                        if (wave == 11) WaveStart(150, 40, 100, Color.White);
                        if (wave == 10) WaveStart(150, 3, 10, Color.Beige);
                        if (wave == 9) WaveStart(200, 35, 60, Color.White);
                        if (wave == 8) WaveStart(150, 30, 50, Color.Red);
                        if (wave == 7) WaveStart(200, 10, 20, Color.Gold);
                        if (wave == 6) WaveStart(300, 40, 75, Color.Bisque);
                        if (wave == 5) 
                        {
                            WaveStart(175, 25, 50, Color.Red);
                        }
                        if (wave == 4) WaveStart(200, 15, 30, Color.SteelBlue);
                        if (wave == 3) WaveStart(50, 1, 1, Color.Beige);
                        if (wave == 2) WaveStart(100, 15, 30, Color.White);
                        waveTimerOn = false;
                    }

                    // The multiplier counts down only while active; on expiry it drops to 1 and
                    // the duration is refilled to 200.
                    if (multiplyr > 1)
                    {
                        multiplyrDuration--;
                        if (multiplyrDuration < 0)
                        {
                            multiplyr = 1;
                            multiplyrDuration = 200;
                        }
                    }
                    // Every bullet slot is tested against every enemy, 1500 tests per frame. The
                    // && and || group as (bullet hit and alive) or (Ultimate hit and alive).
                    // Because the Ultimate test sits inside the bullet loop, an enemy touching the
                    // Ultimate can lose a life once per bullet index in the same frame.
                    for(int i=0; i<30;i++)
                    {
                        for(int j=0; j<50;j++)
                        {
                            if (Bullet[i].collisionBox.Intersects(Enemy[j].collisionBox) && Enemy[j].alive == true || Ultimate.collisionBox.Intersects(Enemy[j].collisionBox) && Enemy[j].alive == true)
                            {
                                Enemy[j].life--;
                                if (Enemy[j].life > 0)
                                {
                                    // Hits that leave life above 0 flash the enemy OrangeRed;
                                    // enemies whose OGColor is Beige or SteelBlue also get a
                                    // colorTimer of 25 or 10.
                                    Enemy[j].color = Color.OrangeRed;
                                    if (Enemy[j].OGColor == Color.Beige)
                                    {
                                        Enemy[j].colorTimer = 25;
                                    }
                                    if (Enemy[j].OGColor == Color.SteelBlue)
                                    {
                                        Enemy[j].colorTimer = 10;
                                    }
                                }
                                // Parks the Gun's copy of slot i, whichever test matched;
                                // Bullet[i] follows when it is refreshed from Gun.bullPos later in
                                // the frame.
                                Gun.bullPos[i] = new Vector2(-300, -300);

                                // Only the hit that brings life exactly to 0 scores, rolls a drop
                                // and explodes the enemy.
                                if (Enemy[j].life == 0 )
                                {
                                    // With the starting chances (20, 20, 40): a roll of 7 drops an
                                    // upgrade, 25 drops a x2 and 300 drops nothing.
                                    dropRoll = r.Next(0, 500);
                                    if (Enemy[j].alive == true && dropRoll < upgradeDropChance)
                                    {
                                        // Drops after the first 1500 frames also start the
                                        // matching tutorial clip, once per run.
                                        if (tut4 == false && timer > 1500) DoctorStart(700, tutorial4);
                                        Power[pUp].frameRow = 0;
                                        Power[pUp].position = new Vector2(Enemy[j].position.X, Enemy[j].position.Y);
                                        pUp++;
                                        if (pUp >= 20) pUp = 0;
                                    }
                                    else if (Enemy[j].alive == true && dropRoll < xFourDropChance)
                                    {
                                        if (tut3 == false && timer > 1500) DoctorStart(1050, tutorial3);
                                        Power[pUp].frameRow = 20;
                                        Power[pUp].position = new Vector2(Enemy[j].position.X, Enemy[j].position.Y);
                                        pUp++;
                                        if (pUp >= 20) pUp = 0;
                                    }
                                    else if (Enemy[j].alive == true && dropRoll < xTwoDropChance)
                                    {
                                        if (tut3 == false && timer > 1500) DoctorStart(1050, tutorial3);
                                        Power[pUp].frameRow = 40;
                                        Power[pUp].position = new Vector2(Enemy[j].position.X, Enemy[j].position.Y);
                                        pUp++;
                                        if (pUp >= 20) pUp = 0;
                                    }
                                
                                    Enemy[j].Explode();
                                    splat.Play(0.3f, 1, 0);
                                    Tail[j].alive = false;
                                    // A kill is worth 30 points times the multiplier and counts
                                    // toward the wave quota.
                                    Score += 30 * multiplyr;
                                    kills++;
                                }
                            }
                        }

                    }
                    if (bullTime2 > 0) bullTime2 --;

                    // stillAlive and Man.stuck are rebuilt by the loop below; the next frame's
                    // wave-advance test reads stillAlive.
                    stillAlive = 0;
                    Man.stuck = false;
                    for(int i=0; i< 50; i++)
                    {
                        // On the frame a dormant enemy's spawnTimer equals its spawn value, it is
                        // moved to a random spot anywhere on screen before its own Update runs.
                        if (Enemy[i].alive == false && Enemy[i].spawnTimer == Enemy[i].spawn) Enemy[i].position = new Vector2(r.Next(0, 1280), r.Next(0, 720));
                        if (Enemy[i].alive == true) Tail[i].alive = true;
                        Enemy[i].Update(gameTime);
                        // Passes Man.Cell's box and Man's position to the enemy.
                        Enemy[i].GetManPos(Man.Cell.collisionBox, Man.position);

                        // The tail is synced after the enemy's Update, so it follows this frame's
                        // position.
                        Tail[i].position = Enemy[i].position;
                        Tail[i].rotation = Enemy[i].rotation;
                        Tail[i].scaleMult = Enemy[i].scaleMult;
                        Tail[i].speed = (int)(-16 * Enemy[i].scaleMult);
                        Tail[i].Update(gameTime);

                        // Once the wave's quota is met, every enemy that is not alive is flagged
                        // dead.
                        if (Enemy[i].alive == false && kills >= maxKills) Enemy[i].dead = true;
 
                        if (Enemy[i].alive == true) stillAlive++;

                        // sticking is recomputed every frame from overlap with Man.Cell.
                        Enemy[i].sticking = false;
                        if (Enemy[i].collisionBox.Intersects(Man.Cell.collisionBox))
                        {
                            Enemy[i].sticking = true;
                        }

                        if (Enemy[i].sticking == true)
                        {
                            // Shaking past 8 tears a stuck enemy off: it is exploded and
                            // Man.attached is reduced, but no score or kill is counted.
                            if (Man.shake > 8) 
                            {
                                Enemy[i].life = 0;
                                Man.shake = 0;
                                Man.stuck = false;
                                Enemy[i].sticking = false;
                                Man.attached--;
                                Enemy[i].Explode();
                                splat.Play(0.4f, 1, 0);
                                Tail[i].alive = false;
                            }
                        }

                        // A live enemy on Man.Cell sticks while Man is not invincible. Man.Stuck
                        // is called, the enemy slows to 0.1 (0.3 once Man.death is set), and
                        // Man.attached grows by one.
                        if (Enemy[i].alive == true && Enemy[i].collisionBox.Intersects(Man.Cell.collisionBox) && Man.invincible == false )
                        {
                            Man.Stuck();
                            Man.stuck = true;
                            Enemy[i].sticking = true;
                            if(Man.death == false)
                            {
                            Enemy[i].speed = 0.1f;
                            }
                            else
                            {
                                Enemy[i].speed = 0.3f;
                            }
                            Man.attached++;
                        }
                        
                        
                        // Pairwise separation over 50 x 50 enemies, among live enemies with
                        // Enemy[j] not hidden: Enemy[i] is nudged 0.5 pixels away when Enemy[j]'s
                        // position falls in one half of i's frame. For example, with i at Y 100
                        // and frameHeight 14, a j at Y 110 lies in i's lower half (107 to 114); if
                        // j is also within one frame width horizontally, i moves up to 99.5.
                        for(int j=0; j<50; j++)
                        {
                            if (Enemy[i].alive == true && Enemy[j].alive == true && Enemy[j].hidden == false)
                            {
                                //top
                                if (Enemy[j].position.Y < Enemy[i].position.Y + Enemy[i].frameHeight && Enemy[j].position.Y > Enemy[i].position.Y + Enemy[i].frameHeight / 2 && (Enemy[j].position.X > Enemy[i].position.X - Enemy[i].frameWidth && Enemy[j].position.X < Enemy[i].position.X + Enemy[i].frameWidth && i != j))
                                {
                                    Enemy[i].position.Y -= .5f;
                                }
                                //bottom
                                if (Enemy[j].position.Y + Enemy[j].frameHeight < Enemy[i].position.Y + Enemy[i].frameHeight / 2 && Enemy[j].position.Y + Enemy[j].frameHeight > Enemy[i].position.Y && (Enemy[j].position.X > Enemy[i].position.X - Enemy[i].frameWidth && Enemy[j].position.X < Enemy[i].position.X + Enemy[i].frameWidth && i != j))
                                {
                                    // The downward nudge applies when j's bottom edge (its Y plus
                                    // its frameHeight) lies in i's upper half.
                                    Enemy[i].position.Y += .5f;
                                }
                                //left
                                if (Enemy[j].position.Y < Enemy[i].position.Y + Enemy[i].frameHeight && Enemy[j].position.Y > Enemy[i].position.Y - Enemy[i].frameHeight && (Enemy[j].position.X > Enemy[i].position.X + Enemy[i].frameWidth / 2 && Enemy[j].position.X < Enemy[i].position.X + Enemy[i].frameWidth && i != j))
                                {
                                    // Moves i left when j's X lies in i's right half, between X
                                    // plus half the frame width and X plus the full width.
                                    Enemy[i].position.X -= .5f;
                                }
                                //right
                                if (Enemy[j].position.Y < Enemy[i].position.Y + Enemy[i].frameHeight && Enemy[j].position.Y > Enemy[i].position.Y - Enemy[i].frameHeight && (Enemy[j].position.X > Enemy[i].position.X - Enemy[i].frameWidth && Enemy[j].position.X + Enemy[i].frameWidth < Enemy[i].position.X + Enemy[i].frameWidth && i != j))
                                {
                                    // This test reduces to j's X lying within one frame width to
                                    // the left of i, which pushes i right.
                                    Enemy[i].position.X += .5f;
                                }

                            }
                        }

                    }   
                    // Man.Cell collects pickups. Each upgrade lowers the upgrade drop chance by 5,
                    // or sets it to 0 in trial mode from the second upgrade on. From the third
                    // upgrade it is fixed at 10; that check runs after both branches, so it
                    // applies in trial mode too. Multiplier drops are taken only while no
                    // multiplier is active; otherwise they stay on the field.
                    for (int i=0;i<20;i++)
                    {
                        if (Power[i].collisionBox.Intersects(Man.Cell.collisionBox))
                        {
                            if (Power[i].frameRow == 0)
                            {
                                Gun.upgrade++;
                                if (Guide.IsTrialMode == true && Gun.upgrade >= 2)
                                {
                                    upgradeDropChance = 0;
                                }
                                else
                                {
                                    upgradeDropChance -= 5;
                                }
                                if (Gun.upgrade >= 3) upgradeDropChance = 10;
                                if (Gun.upgrade == 4 && tut5 == false && timer > 1500) DoctorStart(1000, tutorial5);
                                Power[i].position = new Vector2(-300, -300);
                            }
                            if (Power[i].frameRow == 20 && multiplyr == 1)
                            {
                                multiplyr = 4;
                                Power[i].position = new Vector2(-300, -300);
                            }
                            if (Power[i].frameRow == 40 && multiplyr == 1)
                            {
                                multiplyr = 2;
                                Power[i].position = new Vector2(-300, -300);
                            }
                        }
                        Power[i].Update(gameTime);
                    }

                    // From the fourth upgrade Man switches to sprite row 12 with 10 frames.
                    if (Gun.upgrade >= 4)
                    {
                        Man.frameRow = 12;
                        Man.frames = 10;
                    }
                    else
                    {
                        Man.frameRow = 0;
                        Man.frames = 0;
                    }
                    // The Gun is placed on Man every frame and given Man's fire and ult flags;
                    // GunUpdate receives the shot, charge and blast sounds to play.
                    Gun.position = Man.position;
                    Gun.speed = 23;
                    Gun.rotation = Man.rotation;
                    Gun.GetManPos(Man.Cell.collisionBox, Man.position, Man.fire, Man.rotation, Man.ult);                   
                    Gun.GunUpdate(gameTime, shot, charge, blast);
                    // Bullet state comes from the Gun's arrays; each Bullet then runs its own
                    // Update, and the resulting position is handed back through GetBulletPos.
                    for (int i = 0; i < 30; i++)
                    {
                        Bullet[i].position = Gun.bullPos[i];
                        Bullet[i].speed = Gun.bullSpd[i];
                        Bullet[i].rotation = Gun.bullRot[i];
                        Bullet[i].Update(gameTime);
                        Gun.GetBulletPos(Bullet[i].position);
                    }
                    // The Ultimate takes its position from the Gun only on a frame when Man.ult is
                    // set; otherwise it keeps the position from its own Update and reports it
                    // back.
                    if (Man.ult == true) Ultimate.position = Gun.ultPos;
                    Ultimate.alive = Gun.ultAlive;
                    Ultimate.rotation = Gun.ultRot;
                    Ultimate.speed = Gun.ultSpd;
                    Ultimate.Update(gameTime);
                    Gun.GetUltimatePos(Ultimate.position);
                    // Each remaining pushBack count pushes Man by -5 along his rotation for one
                    // frame.
                    if (Gun.pushBack > 0)
                    {
                        Man.pushTo(-5, Man.rotation);
                        Gun.pushBack--;
                    }
                    // Two or more enemies stuck on Man.Cell in the same frame set Man.death.
                    if (Man.attached >= 2)
                    {
                        Man.death = true;
                    }
                        
                    // attached is recounted every frame, and fire and ult are cleared after the
                    // Gun has read them. Man.Update runs at the end of Update, so whatever it sets
                    // is read in the next frame.
                    Man.attached = 0;
                    Man.fire = false;
                    Man.ult = false;


                }
                
                // In trial mode, reaching wave 5 pauses the game and opens the marketplace for
                // Man.Player. If that call throws, the online-only sign-in screen is shown instead
                // and showPurchase stays false, so the attempt repeats on a later frame.
                if (Guide.IsTrialMode == true && showPurchase == false && wave == 5)
                {
                    if (wave == 6)
                    {
                        wave = 5;
                    }
                    Man.pause = true;
                    try
                    {
                        Guide.ShowMarketplace(Man.Player);
                        showPurchase = true;
                    }
                    catch
                    {
                        Guide.ShowSignIn(1, true);
                    }
                }
            }
                


            
            // Pushes the volume to the music category and advances XACT once per processed frame;
            // Man.Update runs in every state.
            musicCategory.SetVolume(volume);
            engine.Update();
            Man.Update(gameTime);
            base.Update(gameTime);
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // SpriteBatch.Begin with default settings draws in call order, so later calls in each
            // block appear on top.
            GraphicsDevice.Clear(Color.CornflowerBlue);
            spriteBatch.Begin();

            if(gamestate == gameState.title)
            {
                spriteBatch.Draw(Telririo, new Rectangle(0, 0, 1280, 720), Color.White);
                if (showStart == true)
                {
                    spriteBatch.Draw(Start, new Rectangle(480, 550, 320, 50), Color.White);
                }
            }

            if(gamestate == gameState.menu)
            {
                spriteBatch.Draw(menuBackground, new Rectangle(0, 0, 1280, 720), Color.White);
                if (Guide.IsTrialMode == true)
                spriteBatch.DrawString(mainFont, "TRIAL MODE", new Vector2(600, 325), Color.Black, 0, new Vector2(0, 0), 1, SpriteEffects.None, 1);
                // The menu draws all 50 enemies, although only the first 10 are updated there.
                for(int i=0;i<50;i++)
                {
                    Tail[i].Draw(spriteBatch);
                    Enemy[i].Draw(spriteBatch);  
                }
                btnPlay.Draw(spriteBatch);
				btnExit.Draw(spriteBatch);
                btnScore.Draw(spriteBatch);
            }
            if (gamestate == gameState.highScores)
            {
                spriteBatch.Draw(Background, new Rectangle(0, 0, 1280, 720), Color.White);
                spriteBatch.DrawString(mainFont, "HIGH SCORES", new Vector2(475, 40), Color.Gold, 0, new Vector2(0, 0), 2, SpriteEffects.None, 1);
                // Each row's y is (19 - i) * 25 + 125, so index 19, the highest score, sits at y
                // 125 and index 0 at y 600.
                for (int i = 0; i < 20; i++)
                {
                    spriteBatch.DrawString(mainFont, gamerTag[i] + ":   " + HScore[i], new Vector2(475, (19-i)*25+125), Color.Gold, 0, new Vector2(0, 0), 1, SpriteEffects.None, 1);
                }
                if (showStart == true)
                {
                    spriteBatch.Draw(Start, new Rectangle(480, 650, 320, 50), Color.White);
                }
            }
            
            // Play layers from back to front: background and text, doctor, power-ups, tails then
            // enemies, bullets, Ultimate, Man.Cell, Man, Gun, and finally the story overlays.
            if (gamestate == gameState.play)
            {
                
                spriteBatch.Draw(Background, new Rectangle(0, 0, 1280, 720), Color.White);
                if (gameOver == true)
                {
                    spriteBatch.DrawString(mainFont, "GAME OVER", new Vector2(450, 300), Color.Black, 0, new Vector2(0, 0), 2, SpriteEffects.None, 1);
                }
                if (Man.pause == true && gameOver == false)
                {
                    spriteBatch.DrawString(mainFont, "GAME PAUSED", new Vector2(450, 300), Color.Black, 0, new Vector2(0, 0), 2, SpriteEffects.None, 1);
                }
                if (showStart == true && gameOver == true)
                {
                    spriteBatch.Draw(Start, new Rectangle(480, 550, 320, 50), Color.White);
                }
                // The score carries a X4 or X2 suffix while a multiplier is active.
                if (multiplyr == 1)spriteBatch.DrawString(mainFont, "" + Score, new Vector2(75, 40), Color.Gold, 0, new Vector2(0, 0), 0.8f, SpriteEffects.None, 1);
                if (multiplyr == 4)spriteBatch.DrawString(mainFont, Score + " X4", new Vector2(75, 40), Color.Gold, 0, new Vector2(0, 0), 0.8f, SpriteEffects.None, 1);
                if (multiplyr == 2) spriteBatch.DrawString(mainFont, Score + " X2", new Vector2(75, 40), Color.Gold, 0, new Vector2(0, 0), 0.8f, SpriteEffects.None, 1);
            
                // docTimerMax is 0 until the first DoctorStart, so no doctor is drawn before then;
                // afterwards the doctor shows while docTimer is below docTimerMax.
                if (docTimer < docTimerMax)
                {
                    Doctor.Draw(spriteBatch);
                }

                for (int i = 0; i < 20; i++) Power[i].Draw(spriteBatch);

                for(int i = 0; i < 50; i++)
                {
                    Tail[i].Draw(spriteBatch);
                    Enemy[i].Draw(spriteBatch);
                }

                for(int i = 0; i < 30; i ++)
                {
                    Bullet[i].Draw(spriteBatch);
                }
                Ultimate.Draw(spriteBatch);
                Man.Cell.Draw(spriteBatch);
                Man.Draw(spriteBatch);
                Gun.Draw(spriteBatch);

                // The intro image uses storyFade for all four colour channels, so it darkens and
                // turns transparent together as the fade runs.
                if (story == true && storyLine == 0)
                {
                    spriteBatch.Draw(Story1, new Vector2(0, 0), new Rectangle(0, 0, 1280, 720), new Color(storyFade, storyFade, storyFade, storyFade), 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
                }

                // During a wave break the upcoming wave number is shown, or the ending image at
                // wave 13.
                if (waveTimerOn == true)
                {
                    if (wave == 13)
                    {
                        spriteBatch.Draw(Story2, new Vector2(0, 0), new Rectangle(0, 0, 1280, 720), new Color(storyFade, storyFade, storyFade, storyFade), 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
                    }
                    else
                    {
                        spriteBatch.DrawString(mainFont, "Wave " + wave, new Vector2(570, 150), Color.Gold, 0, new Vector2(0, 0), 0.8f, SpriteEffects.None, 1);
                    }
                }
            }
            
            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Ends a run or leaves the high-score screen. It loads the stored table, merges Score,
        /// saves and zeroes Score. It then restarts the intro cue and sets up the first 10 enemies
        /// as the menu backdrop before switching to the menu.
        /// </summary>
        public void menuReturn(GameTime gameTime)
        {
            LoadData();
            // Inserts Score into the ascending table by walking up it: each entry Score beats
            // moves down one slot, dropping the old lowest, and Score lands just below the first
            // entry it does not beat. For example, with 200, 400, 600 at the bottom and Score 500:
            // j 0 changes nothing; j 1 moves 400 into slot 0 and, since 600 is not below 500,
            // writes 500 into slot 1, giving 400, 500, 600. Ties do not displace an entry.
            for (int j = 0; j < 20; j++)
            {
                if (Score > HScore[j])
                {
                    if (j != 0)
                    {
                        HScore[j - 1] = HScore[j];
                        gamerTag[j - 1] = gamerTag[j];
                    }
                    if (j != 19)
                    {
                        if (Score <= HScore[j + 1])
                        {
                            HScore[j] = Score;
                            try
                            {
                                // With no signed-in gamer for Man.Player, or any other failure
                                // reading the tag, the entry is saved as "Guest".
                                gamerTag[j] = Gamer.SignedInGamers[Man.Player].Gamertag;
                            }
                            catch
                            {
                                gamerTag[j] = "Guest";
                            }
                        }
                    }
                    else
                    {
                        // Beating the top entry writes Score into slot 19, after the old top has
                        // moved down to slot 18.
                        HScore[j] = Score;
                        try
                        {
                            gamerTag[j] = Gamer.SignedInGamers[Man.Player].Gamertag;
                        }
                        catch
                        {
                            gamerTag[j] = "Guest";
                        }
                    }
                }
            }
            
            SaveData();
            Score = 0;
            // Stops whatever cue is playing and starts the intro cue again.
            if (music == true)
            {
                cue.Stop(AudioStopOptions.Immediate);
                cue = soundBank.GetCue("Intro");
                cue.Play();
            }
            // The first 10 enemies become the visible, living menu backdrop, at random positions
            // on the right side with reset frame settings; the other 40 are hidden and not alive.
            for (int i = 0; i < 50; i++)
            {
                if (i < 10)
                {
                    Enemy[i].frameRow = 0;
                    Enemy[i].frameWidth = 23;
                    Enemy[i].frames = 0;
                    Enemy[i].frameHeight = 14;
                    Enemy[i].scale = 1;
                    Enemy[i].position = new Vector2(r.Next(720, 1280), r.Next(0, 720));
                    Enemy[i].hidden = false;
                    Tail[i].hidden = false;
                    Enemy[i].alive = true;
                    Tail[i].alive = true;
                }
                if (i >= 10)
                {
                    Enemy[i].hidden = true;
                    Tail[i].hidden = true;
                    Enemy[i].alive = false;
                    Tail[i].alive = false;
                }
                // These resets sit inside the loop and simply repeat on each of the 50 passes.
                Man.death = false;
                gameOver = false;
                wave = 0;
                gamestate = gameState.menu;
            }
        }

        /// <summary>
        /// Puts all 50 enemies into a dormant state for a new wave (colour, spawn timing, not alive
        /// and not dead) with only the first howManyEnemys visible, then clears kills and sets the
        /// quota.
        /// </summary>
        public void WaveStart(int newSpawn, int howManyEnemys, int newMaxKills, Color enemyColor)
        {
            for (int i = 0; i < 50; i++)
                {
                    Enemy[i].color = enemyColor;
                    // Red waves draw one of seven outcomes per enemy. Both 0 (which keeps the Red
                    // set above) and 6 leave it red, so about 2 in 7 stay red and the rest get one
                    // of five other colours.
                    if (enemyColor == Color.Red)
                    {
                        rndmColor = r.Next(0, 7);
                        if (rndmColor == 1) Enemy[i].color = Color.OrangeRed;
                        if (rndmColor == 2) Enemy[i].color = Color.Yellow;
                        if (rndmColor == 3) Enemy[i].color = Color.LawnGreen;
                        if (rndmColor == 4) Enemy[i].color = Color.DodgerBlue;
                        if (rndmColor == 5) Enemy[i].color = Color.Violet;
                        if (rndmColor == 6) Enemy[i].color = Color.Red;
                    }
                    Enemy[i].frameRow = 100;
                    Enemy[i].scale = 0;
                    // Each enemy gets a random starting spawnTimer from -200 up to newSpawn - 1;
                    // the Update loop moves a dormant enemy to a random spot on the frame its
                    // spawnTimer equals spawn.
                    Enemy[i].spawnTimer = r.Next(-200,newSpawn );
                    Enemy[i].spawn = newSpawn;
                    Enemy[i].alive = false;
                    Tail[i].alive = false;
                    Enemy[i].dead = false;

                    // Indices 0 to howManyEnemys - 1 are visible; for wave 1 that is 0 to 9.
                    if (i > howManyEnemys - 1)
                    {
                        Enemy[i].hidden = true;
                        Tail[i].hidden = true;
                    }
                    if (i <= howManyEnemys - 1)
                    {
                        Enemy[i].hidden = false;
                        Tail[i].hidden = false;
                    }
                }
                // maxKills can exceed the visible count, as in wave 1, which shows 10 enemies and
                // requires 20 kills.
                kills = 0;
                maxKills = newMaxKills;
        }

        /// <summary>
        /// Starts a tutorial clip and shows the doctor for newdocMaxTimer frames. While a clip is
        /// already running the call does nothing, and callers whose conditions still hold retry on
        /// later frames.
        /// </summary>
        public void DoctorStart(int newdocMaxTimer, SoundEffect newsoundEffect)
        {
            if(docTimerOn == false)
            {
                // Ducks the music to 0.2 while the clip plays; Update's ramp holds off until
                // docTimerOn is cleared.
                volume = 0.2f;
                docTimerOn = true;
                docTimer = 0;
                docTimerMax = newdocMaxTimer;
                // Plays the clip at volume 0.2 with no pitch shift or pan.
                newsoundEffect.Play(0.2f, 0, 0);
                // Clips are identified by reference to mark tutorials 2 to 5 as played. Tutorial 1
                // has no flag and relies on the single frame when timer is 500.
                if (newsoundEffect == tutorial2)tut2 = true;
                if (newsoundEffect == tutorial3)tut3 = true;
                if (newsoundEffect == tutorial4) tut4 = true;
                if (newsoundEffect == tutorial5) tut5 = true;
            
            
            }
            
        }

        #region load and save
        /// <summary>
        /// Sets up storage and gamer services before base.Initialize runs. It adds a
        /// SharedSaveDevice component that prompts for a storage device and publishes the chosen
        /// one through Global.SaveDevice, and it adds the GamerServicesComponent that the Guide and
        /// Gamer calls need.
        /// </summary>
        void PromptMe()
        {
            // Languages EasyStorage may use for its own prompts.
            EasyStorageSettings.SetSupportedLanguages(Language.English, Language.French, Language.Spanish);

            // Declare and initialize our SaveDevice using the SharedSaveDevice
            // The SaveDevice will be added as a service and as a game component
            SharedSaveDevice saveDevice = new SharedSaveDevice();
            Components.Add(saveDevice);
            this.saveDevice = saveDevice;

            // Add our event handlers
            saveDevice.DeviceSelectorCanceled += (s, e) => e.Response = SaveDeviceEventResponse.Force;
            saveDevice.DeviceDisconnected += (s, e) => e.Response = SaveDeviceEventResponse.Force;
            // Prompt for a device on the first available opportunity
            saveDevice.PromptForDevice();
            // Subscribe to the DeviceSelected event
            saveDevice.DeviceSelected += (s, e) =>
            {
                // Keep the chosen SaveDevice in a static wrapper class
                Global.SaveDevice = (SaveDevice)s;
                
            };

            
            // Create the GamerServicesComponent instance
            GamerServicesComponent gamerServices = new GamerServicesComponent(this);

            // Add it to the Components collection
            Components.Add(gamerServices);
        }

        /// <summary>
        /// Fills HScore and gamerTag from the stored file, 40 lines alternating a score and its tag
        /// from index 0 to 19. Any failure, including no selected device, is swallowed and leaves
        /// whatever was already in the arrays.
        /// </summary>
        public void LoadData()
        {
            try
            {
                // Without the file the arrays keep their current contents, and the default check
                // below decides what is shown.
                if (Global.SaveDevice.FileExists(Global.containerName, Global.fileName_highScores))
                {
                    // Load stuff
                    Global.SaveDevice.Load(
                        Global.containerName,
                        Global.fileName_highScores,
                        (stream) =>
                        {
                            // The reader works line by line, so the order must match SaveData
                            // exactly; a short or malformed file throws at int.Parse and leaves
                            // the earlier slots loaded.
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                // Grab your saved information from the stream
                                HScore[0] = int.Parse(reader.ReadLine());
                                gamerTag[0] = reader.ReadLine();
                                HScore[1] = int.Parse(reader.ReadLine());
                                gamerTag[1] = reader.ReadLine();
                                HScore[2] = int.Parse(reader.ReadLine());
                                gamerTag[2] = reader.ReadLine();
                                HScore[3] = int.Parse(reader.ReadLine());
                                gamerTag[3] = reader.ReadLine();
                                HScore[4] = int.Parse(reader.ReadLine());
                                gamerTag[4] = reader.ReadLine();
                                HScore[5] = int.Parse(reader.ReadLine());
                                gamerTag[5] = reader.ReadLine();
                                HScore[6] = int.Parse(reader.ReadLine());
                                gamerTag[6] = reader.ReadLine();
                                HScore[7] = int.Parse(reader.ReadLine());
                                gamerTag[7] = reader.ReadLine();
                                HScore[8] = int.Parse(reader.ReadLine());
                                gamerTag[8] = reader.ReadLine();
                                HScore[9] = int.Parse(reader.ReadLine());
                                gamerTag[9] = reader.ReadLine();
                                HScore[10] = int.Parse(reader.ReadLine());
                                gamerTag[10] = reader.ReadLine();
                                HScore[11] = int.Parse(reader.ReadLine());
                                gamerTag[11] = reader.ReadLine();
                                HScore[12] = int.Parse(reader.ReadLine());
                                gamerTag[12] = reader.ReadLine();
                                HScore[13] = int.Parse(reader.ReadLine());
                                gamerTag[13] = reader.ReadLine();
                                HScore[14] = int.Parse(reader.ReadLine());
                                gamerTag[14] = reader.ReadLine();
                                HScore[15] = int.Parse(reader.ReadLine());
                                gamerTag[15] = reader.ReadLine();
                                HScore[16] = int.Parse(reader.ReadLine());
                                gamerTag[16] = reader.ReadLine();
                                HScore[17] = int.Parse(reader.ReadLine());
                                gamerTag[17] = reader.ReadLine();
                                HScore[18] = int.Parse(reader.ReadLine());
                                gamerTag[18] = reader.ReadLine();
                                HScore[19] = int.Parse(reader.ReadLine());
                                gamerTag[19] = reader.ReadLine();
                            }
                        });
                }
                // A top score of 0 means no table was loaded, so the defaults 200 * i + 200 (200,
                // 400, up to 4000) are filled in. This check sits inside the try, so an earlier
                // exception skips it.
                if (HScore[19] == 0)
                {
                    for (int i = 0; i < 20; i++)
                    {
                        HScore[i] = 200 * i + 200;
                        gamerTag[i] = "Telririo";
                    }

                }
            }
            catch { }
            
        }

        /// <summary>
        /// Writes the table in the same 40-line layout that LoadData reads, only when the device is
        /// ready. SaveAsync starts the write without waiting for it, and any exception is ignored.
        /// </summary>
        public void SaveData()
        {
            try
            {
                if (Global.SaveDevice.IsReady)
                {
                    // Save stuff
                    Global.SaveDevice.SaveAsync(
                        Global.containerName,
                        Global.fileName_highScores,
                        (stream) =>
                        {
                            // Same order as LoadData: a score then its tag for each index from 0
                            // to 19.
                            using (StreamWriter writer = new StreamWriter(stream))
                            {
                                writer.WriteLine(HScore[0]);
                                writer.WriteLine(gamerTag[0]);
                                writer.WriteLine(HScore[1]);
                                writer.WriteLine(gamerTag[1]);
                                writer.WriteLine(HScore[2]);
                                writer.WriteLine(gamerTag[2]);
                                writer.WriteLine(HScore[3]);
                                writer.WriteLine(gamerTag[3]);
                                writer.WriteLine(HScore[4]);
                                writer.WriteLine(gamerTag[4]);
                                writer.WriteLine(HScore[5]);
                                writer.WriteLine(gamerTag[5]);
                                writer.WriteLine(HScore[6]);
                                writer.WriteLine(gamerTag[6]);
                                writer.WriteLine(HScore[7]);
                                writer.WriteLine(gamerTag[7]);
                                writer.WriteLine(HScore[8]);
                                writer.WriteLine(gamerTag[8]);
                                writer.WriteLine(HScore[9]);
                                writer.WriteLine(gamerTag[9]);
                                writer.WriteLine(HScore[10]);
                                writer.WriteLine(gamerTag[10]);
                                writer.WriteLine(HScore[11]);
                                writer.WriteLine(gamerTag[11]);
                                writer.WriteLine(HScore[12]);
                                writer.WriteLine(gamerTag[12]);
                                writer.WriteLine(HScore[13]);
                                writer.WriteLine(gamerTag[13]);
                                writer.WriteLine(HScore[14]);
                                writer.WriteLine(gamerTag[14]);
                                writer.WriteLine(HScore[15]);
                                writer.WriteLine(gamerTag[15]);
                                writer.WriteLine(HScore[16]);
                                writer.WriteLine(gamerTag[16]);
                                writer.WriteLine(HScore[17]);
                                writer.WriteLine(gamerTag[17]);
                                writer.WriteLine(HScore[18]);
                                writer.WriteLine(gamerTag[18]);
                                writer.WriteLine(HScore[19]);
                                writer.WriteLine(gamerTag[19]);
                                      
                            }
                        });
                }
            }
            catch { }
        }
        #endregion
    }
}
