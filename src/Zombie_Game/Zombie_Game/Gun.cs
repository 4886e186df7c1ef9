using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Zombie_Game
{
    /// <summary>
    /// Bullets live in a fixed ring of 30 slots. bullPos, bullSpd, bullRot, bullDistance and
    /// bullMaxDistance all share the same slot index.
    /// </summary>
    class Gun : Obj
    {
        public int upgrade;

        /* Normal Shot Variables */
        int shootingDelay = 15;
        int shotLength = 100;
        public Vector2[] bullPos = new Vector2[30];
        public int[] bullSpd = new int[30];
        public float[] bullRot = new float[30];
        public bool ultAlive = false;
        public int pushBack = 0;
        /// <summary>
        /// The next slot to overwrite. It wraps from 30 to 0, so with more than 30 bullets out the
        /// oldest is reused.
        /// </summary>
        public int bullNumber = 0;
        public bool charged = false;
        int[] bullDistance = new int[30];
        int[] bullMaxDistance = new int[30];
        private bool manFire;
        private bool manUlt;
        private int loop;

        /* Ultimate Shot Variables */
        public int ultSpd;
        public Vector2 ultPos;
        public float ultRot;
        public float manRot;

        /* Sound and Vibration Variables */
        int shotTimer;
        int vibrate;
        PlayerIndex Player;

        /* Other Variables*/
        int shotsFired;
        int shotDelay = 3;

        /// <summary>
        /// Sets up the <see cref="Gun"/> class.
        /// </summary>
        public Gun(Texture2D newTexture, Vector2 pos, int newFrameHeight, int newFrameWidth, int newFrames)
            : base(newTexture, pos, newFrameHeight, newFrameWidth, newFrames)
        {
            position = pos;
        }

        /// <summary>
        /// Updates the <see cref="Gun"/> class.
        /// </summary>
        public void GunUpdate(GameTime gameTime, SoundEffect shot, SoundEffect charge, SoundEffect blast)
        {
            // The charge sound plays once on reaching upgrade 4. The ultimate clears charged, so
            // the sound plays again after recharging.
            if (upgrade == 4 && charged == false)
            {
                charge.Play(0.5f, 1, 0);
                charged = true;
            }

            // Only the first volley sound plays at fire time; the rest follow 3 updates apart.
            // With shotsFired 4 they play at fire, +3, +6 and +9 updates.
            if (shotsFired > 1)
            {
                shotDelay--;

                if (shotDelay == 0)
                {
                    shot.Play(.1f, 1, 0);
                    shotDelay = 3;
                    shotsFired--;
                }
            }

            // Fires your normal shots
            // The weapon fires one shot if it's the first weapon,
            //    two shots if its' the second weapon, 3 shots if its
            //    the third weapon, and 4 shots if it's the last weapon.

            if (manFire == true && shotTimer == 0)
            {
                // Single Shot
                // This is the equal of a pea shooter.
                // Plays a shot sound and shortly vibrates the controller. 
                // Makes sure only 1 shot is fired, and the bullet is pointed in
                //     the direction you are pointed.
                // Once it's done shooting it goes to the next weapon shot.
                if (upgrade == 0)
                {                    
                    vibrate = 10;
                    shot.Play(.1f, 1, 0);
                    // shotTimer drops by one later in this same call, so the next volley can fire
                    // exactly 15 updates later.
                    shotTimer = shootingDelay;
                    bullDistance[bullNumber] = 0;
                    bullMaxDistance[bullNumber] = (int)(shotLength * scaleMult);
                    bullPos[bullNumber] = manpos;
                    bullRot[bullNumber] = manRot;
                    bullSpd[bullNumber] = 5;
                    // There is no wrap here; the check after all modes keeps bullNumber below 30.
                    bullNumber++;
                    shotsFired = 1;
                }

                // Double Shot
                // This is the equal of Double Slug Repeaters.
                // Plays a shot sound and vibrates the controller.
                // Fires two shots in the direction you are pointed, each one
                //     offset to the right or left of you.
                // Once it's done shooting it goes to the next weapon shot.
                if (upgrade == 1)
                {
                    vibrate = 10;
                    shot.Play(.1f, 1, 0);
                    shotTimer = shootingDelay;

                    bullDistance[bullNumber] = 0;
                    bullMaxDistance[bullNumber] = (int)(shotLength * scaleMult);
                    // manRot is in degrees. A +-90 degree offset of 3 units puts the twin shots
                    // side by side, flying parallel.
                    bullPos[bullNumber].X = manpos.X + 3 * (float)Math.Cos(MathHelper.ToRadians(manRot + 90));
                    bullPos[bullNumber].Y = manpos.Y + 3 * (float)Math.Sin(MathHelper.ToRadians(manRot + 90));
                    bullRot[bullNumber] = manRot;
                    bullSpd[bullNumber] = 5;
                    bullNumber++;
                    if (bullNumber >= 30)
                        bullNumber = 0;

                    bullDistance[bullNumber] = 0;
                    bullMaxDistance[bullNumber] = (int)(shotLength * scaleMult);
                    bullPos[bullNumber].X = manpos.X + 3 * (float)Math.Cos(MathHelper.ToRadians(manRot - 90));
                    bullPos[bullNumber].Y = manpos.Y + 3 * (float)Math.Sin(MathHelper.ToRadians(manRot - 90));
                    bullRot[bullNumber] = manRot;
                    bullSpd[bullNumber] = 5;
                    bullNumber++;
                    shotsFired = 2;
                }

                // Triple Shot
                // This is the equal of Triple Slug Repeaters.
                // Plays a shot sound and vibrates the controller.
                // Fires three shots in the direction you are pointed to create a
                //     humble spread. One in the middle, one at a small right
                //     angle, and one a tiny left angle.
                // Once it's done shooting it goes to the next weapon shot.
                if (upgrade == 2)
                {
                    vibrate = 10;
                    shot.Play(.1f, 1, 0);
                    shotTimer = shootingDelay;

                    bullDistance[bullNumber] = 0;
                    bullMaxDistance[bullNumber] = (int)(shotLength * scaleMult);
                    bullPos[bullNumber].X = manpos.X;
                    bullPos[bullNumber].Y = manpos.Y;
                    bullRot[bullNumber] = manRot;
                    bullSpd[bullNumber] = 5;
                    bullNumber++;
                    if (bullNumber >= 30)
                        bullNumber = 0;

                    bullDistance[bullNumber] = 0;
                    bullMaxDistance[bullNumber] = (int)(shotLength * scaleMult);
                    bullPos[bullNumber] = manpos;
                    // The centre shot plus shots 3 degrees to each side.
                    bullRot[bullNumber] = manRot + 3;
                    bullSpd[bullNumber] = 5;
                    bullNumber++;
                    if (bullNumber >= 30)
                        bullNumber = 0;

                    bullDistance[bullNumber] = 0;
                    bullMaxDistance[bullNumber] = (int)(shotLength * scaleMult);
                    bullPos[bullNumber] = manpos;
                    bullRot[bullNumber] = manRot - 3;
                    bullSpd[bullNumber] = 5;
                    bullNumber++;
                    if (bullNumber >= 30)
                        bullNumber = 0;
                    shotsFired = 3;
                }

                // Quadruple Shot
                // Plays a shot sound and vibrates the controller.
                // Fires four shots in the direction you are pointed: two
                //     offset to the right and left of you, and two at a
                //     small right and left angle.
                // Once it's done shooting it goes to the next weapon shot.
                if (upgrade >= 3)
                {
                    vibrate = 10;
                    shot.Play(.1f, 1, 0);
                    shotTimer = shootingDelay;

                    bullDistance[bullNumber] = 0;
                    bullMaxDistance[bullNumber] = (int)(shotLength * scaleMult);
                    bullPos[bullNumber].X = manpos.X + 3 * (float)Math.Cos(MathHelper.ToRadians(manRot + 90));
                    bullPos[bullNumber].Y = manpos.Y + 3 * (float)Math.Sin(MathHelper.ToRadians(manRot + 90));
                    bullRot[bullNumber] = manRot;
                    bullSpd[bullNumber] = 5;
                    bullNumber++;
                    if (bullNumber >= 30)
                        bullNumber = 0;

                    bullDistance[bullNumber] = 0;
                    bullMaxDistance[bullNumber] = (int)(shotLength * scaleMult);
                    bullPos[bullNumber].X = manpos.X + 3 * (float)Math.Cos(MathHelper.ToRadians(manRot - 90));
                    bullPos[bullNumber].Y = manpos.Y + 3 * (float)Math.Sin(MathHelper.ToRadians(manRot - 90));
                    bullRot[bullNumber] = manRot;
                    bullSpd[bullNumber] = 5;
                    bullNumber++;
                    if (bullNumber >= 30)
                        bullNumber = 0;

                    bullDistance[bullNumber] = 0;
                    bullMaxDistance[bullNumber] = (int)(shotLength * scaleMult);
                    bullPos[bullNumber] = manpos;
                    // The side shots use a wider spread of 5 degrees.
                    bullRot[bullNumber] = manRot + 5;
                    bullSpd[bullNumber] = 5;
                    bullNumber++;
                    if (bullNumber >= 30)
                        bullNumber = 0;

                    bullDistance[bullNumber] = 0;
                    bullMaxDistance[bullNumber] = (int)(shotLength * scaleMult);
                    bullPos[bullNumber] = manpos;
                    bullRot[bullNumber] = manRot - 5;
                    bullSpd[bullNumber] = 5;
                    bullNumber++;
                    shotsFired = 4;
                }

                // Wraps the last increment of whichever mode just fired.
                if (bullNumber >= 30)
                    bullNumber = 0;
            }

            // Ultimate Shot
            // Once the weapon is fully upgraded it is charged, and
            //     the ultimate button fires a powerful shot.
            // The ultimate shot here fires a slug of sorts from your body
            //     at a very high speed. It goes very fast.
            if (manUlt == true && upgrade >= 4)
            {
                // Firing the ultimate drops upgrade to 3, so the weapon must reach 4 again before
                // the next one.
                pushBack = 10;
                blast.Play(.3f, 1, 0);
                vibrate = 30;
                upgrade = 3;
                ultPos = manpos;
                ultAlive = true;
                ultSpd = 15;
                ultRot = manRot;
                charged = false;
            }

            // bullDistance counts updates, not pixels. A bullet lives bullMaxDistance updates and
            // is then parked at (-300,-300) with speed 0. The slot itself is never freed.
            for (int i = 0; i < 30; i++)
            {
                bullDistance[i]++;
                if (bullDistance[i] > bullMaxDistance[i])
                {
                    bullPos[i] = new Vector2(-300, -300);
                    bullSpd[i] = 0;
                }
            }

            // Only the speed is zeroed once the ultimate leaves x -300..2000 or y -300..1000;
            // ultAlive is not touched here.
            if (ultPos.X > 2000 || ultPos.X < -300 || ultPos.Y > 1000 || ultPos.Y < -300)
            {
                ultSpd = 0;
            }

            if (shotTimer > 0)
                shotTimer--;
            // The gun follows the man's position each update.
            position = manpos;

            if (vibrate > 0)
                vibrate--;

            base.Update(gameTime);
        }

        /// <summary>
        /// Gets the mans position.
        /// </summary>
        public void GetManPos(Rectangle manCollisionBox, Vector2 manPosition, bool manFiring, float manRotation, bool manUlting)
        {
            // These values are read by the next GunUpdate, so they must be set before it each
            // frame.
            base.GetManPos(manCollisionBox, manPosition);
            manFire = manFiring;
            manRot = manRotation;
            manUlt = manUlting;
        }

        /// <summary>
        /// Gets the bullets position.
        /// </summary>
        public void GetBulletPos(Vector2 BulletPosition)
        {
            // loop is a separate cursor from bullNumber. The nth call writes slot n mod 30, so
            // bullets must be reported in slot order for each position to reach the right slot.
            bullPos[loop] = BulletPosition;
            loop++;
            if (loop >= 30)
                loop = 0;
        }

        /// <summary>
        /// Gets ult position.
        /// </summary>
        public void GetUltimatePos(Vector2 UltimatePosition)
        {
            ultPos = UltimatePosition;
        }

        public void GetPlayer(PlayerIndex newPlayer)
        {
            this.Player = newPlayer;
        }
    }
}
