/*
 * Checks the rules the jobs rest on. Gun, Enemy and Obj are built directly with a null first
 * argument and stepped by hand with one fixed GameTime. Waves, the doctor, the score table,
 * scoring, power-ups and swaying go through a GameRunner, so they use the game's real content,
 * fields and saved table.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Zombie_Game.Tests
{
    // The rules the jobs rest on.
    public class RuleTests
    {
        /// <summary>
        /// 166667 ticks of 100 ns is about 16.67 ms, one frame at 60 per second, with total time
        /// zero.
        /// </summary>
        static readonly GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromTicks(166667));

        [Fact]
        public void TheGunFiresOneBulletPerLevelAndTheUltimateDropsItToLevelThree()
        {
            // A four-byte sound gives GunUpdate something to play without loading content.
            SoundEffect silence = new SoundEffect(new byte[4], 22050, AudioChannels.Mono);
            for (int level = 0; level < 4; level++)
            {
                Gun gun = new Gun(null, Vector2.Zero, 0, 0, 0);
                gun.upgrade = level;
                gun.GetManPos(Rectangle.Empty, new Vector2(100, 100), true, 0, true);
                gun.GunUpdate(frame, silence, silence, silence);
                // For each upgrade level 0 to 3, one update must fire level plus one bullets at
                // speed 5; for example, level 2 fires three. The level is kept and no ultimate
                // starts.
                Assert.Equal(level + 1, gun.bullSpd.Count(s => s == 5));
                Assert.Equal(level, gun.upgrade);
                Assert.False(gun.ultAlive);
            }
            Gun charged = new Gun(null, Vector2.Zero, 0, 0, 0);
            charged.upgrade = 4;
            // At level 4, with false in place of true and 90 passed as the rotation, the gun must
            // fire its ultimate and drop to level 3; the 90 must come back as ultRot.
            charged.GetManPos(Rectangle.Empty, new Vector2(100, 100), false, 90, true);
            charged.GunUpdate(frame, silence, silence, silence);
            Assert.Equal(3, charged.upgrade);
            Assert.True(charged.ultAlive);
            Assert.Equal(10, charged.pushBack);
            Assert.Equal(90, charged.ultRot);
        }

        [Fact]
        public void AnEnemyTakesItsSpawnSettingsFromItsColour()
        {
            var expected = new[] { (Color.Gold, 1, 2.5f, 1f), (Color.SteelBlue, 5, .8f, 1.3f), (Color.Beige, 200, 1.7f, 6f), (Color.Bisque, 1, .5f, .8f), (Color.Violet, 1, 1f, 1.2f) };
            foreach (var (color, life, speed, size) in expected)
            {
                Enemy enemy = new Enemy(null, new Vector2(300, 300), 14, 23, 0);
                enemy.alive = false;
                enemy.color = color;
                // From these counters a single update is expected to spawn the enemy, and its
                // colour then picks its life, speed and size: SteelBlue gives 5 life, speed 0.8
                // and size 1.3. The colour is also kept in OGColor.
                enemy.spawn = 5;
                enemy.spawnTimer = 4;
                enemy.scale = 0;
                enemy.Update(frame);
                Assert.Equal((life, speed, size, color), (enemy.life, enemy.enemySpd, enemy.scaleMult, enemy.OGColor));
                Assert.Equal(14, enemy.frameRow);
            }
        }

        [Fact]
        public void AnEnemyTurnsTowardsThePlayerTheShortWayAcrossTheScreenEdge()
        {
            // Across the edge of the 1280-wide screen the player is 20 pixels away, against 1260
            // straight across; one update from 90 is expected to give 87. From x 300 the straight
            // way is the short one, and the next update gives 90.
            Enemy enemy = new Enemy(null, new Vector2(1270, 360), 14, 23, 0);
            enemy.oldRotation = 90;
            enemy.GetManPos(Rectangle.Empty, new Vector2(10, 360));
            enemy.Update(frame);
            Assert.Equal(87, enemy.rotation);
            enemy.position = new Vector2(300, 360);
            enemy.Update(frame);
            Assert.Equal(90, enemy.rotation);
        }

        [Fact]
        public void AnExplodingEnemyDiesAndWaitsToSpawnAgain()
        {
            Enemy enemy = new Enemy(null, new Vector2(300, 300), 14, 23, 0);
            enemy.OGColor = Color.Gold;
            enemy.color = Color.OrangeRed;
            enemy.spawnTimer = 40;
            // Exploding must switch to the frame row, size and frame count given here, reset
            // spawnTimer to 0 and restore the original Gold colour.
            enemy.Explode();
            Assert.False(enemy.alive);
            Assert.Equal((45, 39, 30, 8, 0), (enemy.frameRow, enemy.frameWidth, enemy.frameHeight, enemy.frames, enemy.spawnTimer));
            Assert.Equal(Color.Gold, enemy.color);
            // The loop is capped at 40 updates, so an animation that never leaves row 45 fails
            // instead of hanging.
            for (int i = 0; i < 40 && enemy.frameRow == 45; i++)
                enemy.Update(frame);
            Assert.Equal(100, enemy.frameRow);
            Assert.Equal(0, enemy.scale);
        }

        [Fact]
        public void AnObjectMovesByItsSpeedInItsDirectionUnlessHiddenOrDead()
        {
            Obj obj = new Obj(null, new Vector2(100, 100), 10, 10, 0);
            obj.speed = 2;
            // Rotation is in degrees: at 90 a speed of 2 moves the object 2 pixels along +Y. Three
            // decimals absorb float rounding in the sine and cosine.
            obj.rotation = 90;
            obj.Update(frame);
            Assert.Equal(100, obj.position.X, 3);
            Assert.Equal(102, obj.position.Y, 3);
            // One update while dead and one while hidden must both leave the position at 102.
            obj.alive = false;
            obj.Update(frame);
            obj.alive = true;
            obj.hidden = true;
            obj.Update(frame);
            Assert.Equal(102, obj.position.Y, 3);
        }

        [Fact]
        public void WaveStartShowsItsCountWithItsColoursAndTarget()
        {
            using (GameRunner g = new GameRunner())
            {
                g.Game.kills = 7;
                // With 7 leftover kills, WaveStart must show 30 enemies, none of them alive, reset
                // kills to 0 and take 50 as maxKills. Red gives a mix of colours from this
                // palette, not a single one.
                g.Game.WaveStart(150, 30, 50, Color.Red);
                Assert.Equal(30, g.Enemies.Count(e => !e.hidden));
                Assert.All(g.Enemies, e => Assert.False(e.alive));
                Color[] palette = { Color.Red, Color.OrangeRed, Color.Yellow, Color.LawnGreen, Color.DodgerBlue, Color.Violet };
                Assert.All(g.Enemies, e => Assert.Contains(e.color, palette));
                Assert.True(g.Enemies.Select(e => e.color).Distinct().Count() > 1);
                Assert.Equal((0, 50), (g.Game.kills, g.Get<int>("maxKills")));
                // A smaller SteelBlue wave must leave exactly its 15 enemies visible, all in that
                // colour, so the rest from the 30 are hidden again.
                g.Game.WaveStart(200, 15, 30, Color.SteelBlue);
                Assert.Equal(15, g.Enemies.Count(e => !e.hidden && e.color == Color.SteelBlue));
            }
        }

        [Fact]
        public void TheDoctorSaysOneTutorialAtATimeAndMarksIt()
        {
            using (GameRunner g = new GameRunner())
            {
                // Two starts in a row: the first keeps the doctor, so tut3 is marked, tut4 is not,
                // and the timer keeps 1050.
                g.Game.DoctorStart(1050, g.Get<SoundEffect>("tutorial3"));
                g.Game.DoctorStart(700, g.Get<SoundEffect>("tutorial4"));
                Assert.True(g.Get<bool>("tut3"));
                Assert.False(g.Get<bool>("tut4"));
                Assert.Equal(1050, g.Get<int>("docTimerMax"));
            }
        }

        [Fact]
        public void AGameIsRecordedOnceHoweverOftenTheMenuReturns()
        {
            using (GameRunner g = new GameRunner())
            {
                g.Menu();
                g.Game.Score = 3100;
                // Menu() with no keys only leaves the title. 3100 enters the 20-entry table, so
                // 200 drops out and table[0] becomes 400; 3100 sits between 3000 and 3200. Further
                // returns to the menu must not record it again.
                g.Game.menuReturn(frame);
                string[] table = g.SavedTable();
                Assert.Equal(new[] { "3000", "Telririo", "3100", "Guest", "3200" }, table.Skip(26).Take(5));
                Assert.Equal("400", table[0]);
                g.Game.menuReturn(frame);
                g.Game.menuReturn(frame);
                Assert.Equal(table, g.SavedTable());
            }
        }

        [Fact]
        public void AScoreEqualToAnEntryIsPlacedBesideIt()
        {
            using (GameRunner g = new GameRunner())
            {
                g.Menu();
                g.Game.Score = 3000;
                g.Game.menuReturn(frame);
                Assert.Equal(new[] { "2600", "Telririo", "2800", "Telririo", "3000", "Guest", "3000", "Telririo", "3200" }, g.SavedTable().Skip(22).Take(9));
            }
        }

        [Fact]
        public void AKillScoresThirtyTimesTheMultiplier()
        {
            using (GameRunner g = new GameRunner())
            {
                g.StartPlay();
                g.Game.WaveStart(100, 1, 5, Color.White);
                Enemy head = g.Enemies[0];
                head.alive = true;
                head.life = 1;
                // The head is 80 pixels along +X, where rotation 0 aims; one kill at multiplier 2
                // must score 30 × 2 = 60.
                head.position = g.Man.position + new Vector2(80, 0);
                g.Man.rotation = 0;
                g.Game.multiplyr = 2;
                g.Key(GameRunner.Space, true);
                Assert.True(g.Until(() => g.Game.kills == 1, 30));
                Assert.Equal(60, g.Game.Score);
            }
        }

        [Fact]
        public void PowerUpsGiveGunLevelsAndMultipliersAndTheTrialStopsUpgradesAfterTwo()
        {
            using (GameRunner g = new GameRunner())
            {
                g.StartPlay();
                Obj power = g.Get<Obj[]>("Power")[0];
                Gun gun = g.Get<Gun>("Gun");
                foreach (int level in new[] { 1, 2 })
                {
                    // The power-up's frameRow picks its kind: row 0 raises the gun a level each
                    // time it reaches the man. In trial mode, upgradeDropChance must be 0 after
                    // level 2.
                    power.frameRow = 0;
                    power.position = g.Man.position;
                    Assert.True(g.Until(() => gun.upgrade == level, 5));
                }
                Assert.Equal(0, g.Get<int>("upgradeDropChance"));
                // Row 40 takes the multiplier from 1 to 2 and row 20 takes it from 1 to 4, so the
                // multiplier is reset to 1 between the two.
                power.frameRow = 40;
                power.position = g.Man.position;
                Assert.True(g.Until(() => g.Game.multiplyr == 2, 5));
                g.Game.multiplyr = 1;
                power.frameRow = 20;
                power.position = g.Man.position;
                Assert.True(g.Until(() => g.Game.multiplyr == 4, 5));
            }
        }

        [Fact]
        public void SwayingShakesOffOneHeadButNotTwo()
        {
            using (GameRunner g = new GameRunner())
            {
                g.StartPlay();
                g.Game.WaveStart(100, 1, 5, Color.White);
                Enemy[] heads = g.Enemies;
                heads[0].alive = true;
                // A single head 40 pixels away must stick to the man within five frames; at most
                // 12 alternating A and D presses must shake it off without killing him.
                heads[0].position = g.Man.position + new Vector2(40, 0);
                Assert.True(g.Until(() => g.Man.stuck, 5));
                for (int i = 0; i < 12 && heads[0].alive; i++)
                    g.Press(i % 2 == 0 ? GameRunner.A : GameRunner.D);
                Assert.False(heads[0].alive);
                Assert.False(g.Man.death);
                g.Game.WaveStart(100, 3, 5, Color.White);
                heads[1].alive = heads[2].alive = true;
                // Two heads stuck on both sides must kill the man, after which swaying must no
                // longer change shake.
                heads[1].position = g.Man.position + new Vector2(40, 0);
                heads[2].position = g.Man.position - new Vector2(40, 0);
                Assert.True(g.Until(() => g.Man.death, 5));
                int shake = g.Man.shake;
                g.Press(GameRunner.A);
                g.Press(GameRunner.D);
                Assert.Equal(shake, g.Man.shake);
            }
        }
    }
}
