/*
 * Drives the real game through GameRunner, one test for each job a player sees: the title, the
 * menu, play, pause, game over, the trial limit, the high-score table, music and exit. Each test
 * builds its own runner, feeds keys or virtual pad buttons, steps frames and reads Game1's private
 * fields by name through Get, so a renamed field throws instead of failing an assertion. The
 * assembly runs tests one at a time, which these need because a runner sets process-wide state:
 * XDG_DATA_HOME, SDL's event queue and, in one test, the static Guide.IsTrialMode.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Zombie_Game.Tests
{
    // One test a job of the game, through the real Game1 and its content.
    public class JobTests
    {
        [Fact]
        public void StartOpensTheTitleWithABlinkingStartBox()
        {
            using (GameRunner g = new GameRunner())
            {
                // The back buffer is expected at 1280 by 720 once the runner's three start-up
                // frames have run.
                Assert.Equal(1280, g.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(720, g.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.Equal("title", g.State);
                // The flag is read once and Until then steps up to 60 frames waiting for it to
                // flip, so the box must blink at least once a second at 60 frames per second.
                bool shown = g.Get<bool>("showStart");
                Assert.True(g.Until(() => g.Get<bool>("showStart") != shown, 60));
            }
        }

        [Fact]
        public void TitleToMenuByKeyOrByAnyPadsStart()
        {
            using (GameRunner g = new GameRunner())
            {
                // Press holds the key for one frame and steps two more after release, so the state
                // is read three frames after the key went down.
                g.Press(GameRunner.T);
                Assert.Equal("menu", g.State);
                Cue cue = g.Get<Cue>("cue");
                Assert.Equal("Intro", cue.Name);
                Assert.True(cue.IsPlaying);
            }
            // With two pads attached, Start on the second pad (index 1) must open the menu and
            // make PlayerIndex.Two the man's pad.
            using (GameRunner g = new GameRunner(2))
            {
                g.PressButton(1, GameRunner.Start);
                Assert.Equal("menu", g.State);
                Assert.Equal(PlayerIndex.Two, g.Man.Player);
            }
        }

        [Fact]
        public void MenuSelectionWrapsAndHeadsSwim()
        {
            using (GameRunner g = new GameRunner())
            {
                g.Press(GameRunner.T);
                Button play = g.Get<Button>("btnPlay"), score = g.Get<Button>("btnScore"), exit = g.Get<Button>("btnExit");
                // The heads on the menu are expected to move, checked over the same 21 frames the
                // menu waits before taking keys again.
                Vector2 head = g.Enemies[0].position;
                g.Frames(21);
                Assert.NotEqual(head, g.Enemies[0].position);
                Assert.True(play.selected);
                // W from Play wraps up to Exit, and S from Exit wraps down to Play.
                g.Press(GameRunner.W);
                Assert.True(exit.selected);
                g.Frames(21);
                g.Press(GameRunner.S);
                Assert.True(play.selected);
                g.Frames(21);
                // A second S moves to Score, and only one button may be selected at a time.
                g.Press(GameRunner.S);
                Assert.True(score.selected);
                Assert.False(play.selected || exit.selected);
                // The last drawn frame must hold at least one black pixel in the 140 by 20 region
                // at 600,328.
                Color[] trialMode = new Color[140 * 20];
                g.Game.GraphicsDevice.GetBackBufferData(new Rectangle(600, 328, 140, 20), trialMode, 0, trialMode.Length);
                Assert.Contains(Color.Black, trialMode);
            }
        }

        [Fact]
        public void PlayRunsTheFirstWaveWithTheDoctorAndTheControls()
        {
            using (GameRunner g = new GameRunner())
            {
                // A leftover score of 90 must be cleared to 0 when play starts.
                g.Game.Score = 90;
                g.StartPlay();
                Assert.Equal(0, g.Game.Score);
                Assert.Equal(1, g.Game.wave);
                Assert.Equal(10, g.Enemies.Count(e => !e.hidden && e.color == Color.White));
                Vector2 start = g.Man.position;
                g.Press(GameRunner.D);
                Assert.True(g.Man.position.X > start.X);
                float rotation = g.Man.rotation;
                g.Press(GameRunner.J);
                Assert.True(g.Man.rotation < rotation);
                // Held, J must keep turning the man until his rotation is below -90 within 40
                // frames.
                g.Key(GameRunner.J, true);
                Assert.True(g.Until(() => g.Man.rotation < -90, 40));
                g.Key(GameRunner.J, false);
                g.Key(GameRunner.Space, true);
                Gun gun = g.Get<Gun>("Gun");
                Assert.True(g.Until(() => gun.bullSpd.Any(s => s > 0), 10));
                g.Key(GameRunner.Space, false);
                g.Frames(1);
                // The first bullet with a positive speed in bullSpd is looked up by the same index
                // in the Bullet array, so the test assumes the two arrays are parallel.
                Rectangle shot = g.Get<Obj[]>("Bullet")[Array.FindIndex(gun.bullSpd, s => s > 0)].collisionBox;
                Assert.True(shot.Height > shot.Width);
                Assert.True(g.Until(() => g.Enemies.Any(e => e.alive), 300));
                Assert.True(g.Until(() => g.Get<bool>("docTimerOn"), 700));
            }
        }

        [Fact]
        public void TOrStartPausesAndResumes()
        {
            using (GameRunner g = new GameRunner())
            {
                g.StartPlay();
                Assert.False(g.Man.pause);
                g.Press(GameRunner.T);
                Assert.True(g.Man.pause);
                // The timer is compared after truncating to int, so it must not advance by a whole
                // unit during 20 paused frames.
                int timer = (int)g.Get<double>("timer");
                g.Frames(20);
                Assert.Equal(timer, (int)g.Get<double>("timer"));
                g.PressButton(0, GameRunner.Start);
                Assert.False(g.Man.pause);
            }
            // With no pad attached, the game is expected to pause itself within two frames of play
            // starting.
            using (GameRunner g = new GameRunner(0))
            {
                g.StartPlay();
                g.Frames(2);
                Assert.True(g.Man.pause);
            }
        }

        [Fact]
        public void AHeadOnTheNucleusEndsTheGameAndPauseRecordsTheScore()
        {
            using (GameRunner g = new GameRunner())
            {
                g.StartPlay();
                g.Game.WaveStart(100, 2, 5, Color.White);
                Enemy[] heads = g.Enemies;
                heads[0].alive = heads[1].alive = true;
                heads[0].position = g.Man.position;
                // The second head is placed at 100,100, away from the man, so that after game over
                // it can show whether the heads still move; it must not move over five frames.
                heads[1].position = new Vector2(100, 100);
                Assert.True(g.Until(() => g.Get<bool>("gameOver"), 10));
                g.Frames(1);
                Vector2 far = heads[1].position;
                g.Frames(5);
                Assert.Equal(far, heads[1].position);
                g.Game.Score = 4100;
                g.Press(GameRunner.T);
                Assert.Equal("menu", g.State);
                Assert.Equal(new[] { "4100", "Guest" }, g.SavedTable().Skip(38));
            }
        }

        [Fact]
        public void AfterWaveTwelveThePaidGameEndsWithThePicture()
        {
            // The flag is static, so the finally block restores the trial mode for every test that
            // runs after this one.
            Guide.IsTrialMode = false;
            try
            {
                using (GameRunner g = new GameRunner())
                {
                    g.StartPlay();
                    g.Game.wave = 12;
                    // A wave with no enemies and a target of 0 lets wave 12 end at once; wave 13
                    // must follow within 10 frames, and then the picture's fade must reach 225.
                    g.Game.WaveStart(100, 0, 0, Color.White);
                    Assert.True(g.Until(() => g.Game.wave == 13, 10));
                    Assert.True(g.Until(() => g.Get<int>("storyFade") == 225, 400));
                    Assert.True(g.Until(() => g.State == "menu", 1000));
                }
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void TheTrialStopsAtWaveFive()
        {
            using (GameRunner g = new GameRunner())
            {
                // Menu stops before the story ends; setting wave to 5 must still bring up the
                // purchase screen and then the menu within five frames each.
                g.Menu(GameRunner.Enter);
                g.Game.wave = 5;
                Assert.True(g.Until(() => g.Get<bool>("showPurchase"), 5));
                Assert.True(g.Until(() => g.State == "menu", 5));
            }
        }

        [Fact]
        public void HighScoresShowTheDefaultTableUntilStart()
        {
            using (GameRunner g = new GameRunner())
            {
                g.Menu(GameRunner.S, GameRunner.Enter);
                Assert.Equal("highScores", g.State);
                // The default table runs 200, 400, up to 4000 in ascending order.
                Assert.Equal(Enumerable.Range(1, 20).Select(i => 200 * i), g.Get<int[]>("HScore"));
                Assert.All(g.Get<string[]>("gamerTag"), tag => Assert.Equal("Telririo", tag));
                g.PressButton(0, GameRunner.Start);
                Assert.Equal("menu", g.State);
            }
        }

        [Fact]
        public void AScoreIsRecordedAsGuestAndKeptAfterARestart()
        {
            string folder;
            using (GameRunner g = new GameRunner())
            {
                folder = g.DataFolder;
                g.Game.Score = 3100;
                // Leaving the title with T must already record a score that was set while on the
                // title.
                g.Press(GameRunner.T);
                Assert.Contains("3100", g.SavedTable());
            }
            // The second runner reuses the first one's folder, and LoadData is called directly;
            // HScore and gamerTag are parallel, so the index of 3100 finds its name.
            using (GameRunner g = new GameRunner(1, folder))
            {
                g.Game.LoadData();
                int place = System.Array.IndexOf(g.Get<int[]>("HScore"), 3100);
                Assert.Equal("Guest", g.Get<string[]>("gamerTag")[place]);
            }
        }

        [Fact]
        public void MusicChangesFromIntroToSong1AndFadesIn()
        {
            using (GameRunner g = new GameRunner())
            {
                g.Menu(GameRunner.Enter);
                Cue intro = g.Get<Cue>("cue");
                Assert.Equal("Intro", intro.Name);
                // Starting play stops the Intro cue; song1 must replace it within 500 frames and
                // then rise in volume over 21 frames.
                Assert.False(intro.IsPlaying);
                Assert.True(g.Until(() => g.Get<Cue>("cue").Name == "song1", 500));
                Assert.True(g.Get<Cue>("cue").IsPlaying);
                float volume = g.Get<float>("volume");
                g.Frames(21);
                Assert.True(g.Get<float>("volume") > volume);
                Assert.NotNull(g.Get<SoundEffect>("shot"));
            }
        }

        [Fact]
        public void ExitClosesTheGame()
        {
            using (GameRunner g = new GameRunner())
            {
                // W wraps from Play to Exit. ExitRequests counts MonoGame's exit requests, because
                // the runner steps frames itself and no window closes while it does.
                g.Menu(GameRunner.W, GameRunner.Enter);
                Assert.NotEqual(0, g.ExitRequests);
            }
        }
    }
}
