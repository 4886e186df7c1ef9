/*
 * Drives an enemy that respawns where it stands and homes in on the player on a 1280 by 720 screen
 * whose edges wrap around. While not alive, Update runs a staged sequence keyed on spawnTimer,
 * frameRow, scale and currentFrame: a countdown, a growing animation on row 14, an emerging
 * animation on row 29, then the walking row 0 with alive set. Each update it also reads manpos,
 * stored through GetManPos, picks the shorter way to the player across the wrapped edges and turns
 * at most 3 degrees toward it. Explode starts the sequence over through an explosion row.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Zombie_Game
{
    class Enemy : Obj
    {
        /// <summary>
        /// Heading from the previous update; the turn limit in Update starts from it, and after
        /// each update it equals rotation.
        /// </summary>
        public float oldRotation;
        float newRotation;
        public int life = 2;
        /// <summary>
        /// Counts updates while not alive and not dead; reaching spawn starts the grow stage, and
        /// Explode resets it to 0. Setting dead stops the count, so the sequence stalls.
        /// </summary>
        public int spawnTimer = 0;
        public int spawn = 25;
        public bool sticking = false;
        public bool dead = false;
        public float enemySpd = .5f;

        public Enemy(Texture2D newTexture, Vector2 pos, int newFrameHeight, int newFrameWidth, int newFrames) : base(newTexture, pos, newFrameHeight, newFrameWidth, newFrames)
        {
            position = pos;
            frameWidth = newFrameWidth;
            frameHeight = newFrameHeight;
        }

        public override void Update(GameTime gameTime)
        {
            if (hidden == false)
            {

                // Runs animation and movement first; base movement only applies while alive, so a
                // spawning enemy stays in place.
                base.Update(gameTime);

                if (alive == false && dead == false)
                {
                    spawnTimer++;
                    collisionBox = new Rectangle(0, 0, 0, 0);
                }

                // Runs once per countdown, when the counter hits exactly spawn. The color picks
                // size, life and speed, and a color not listed keeps the previous values.
                if (alive == false && spawnTimer == spawn)
                {
                    speed = 0f;
                    if (color == Color.Snow)
                    { scaleMult = 7f; life = 1; enemySpd = 1f; }
                    if (color == Color.Gold)
                    { scaleMult = 1f; life = 1; enemySpd = 2.5f; }
                    if (color == Color.Bisque)
                    { scaleMult = .8f; life = 1; enemySpd = .5f; }
                    if (color == Color.SteelBlue)
                    { scaleMult = 1.3f; life = 5; enemySpd = .8f; }
                    if (color == Color.Beige)
                    { scaleMult = 6f; life = 200; enemySpd = 1.7f; }
                    if ((color == Color.White) || (color == Color.OrangeRed) || (color == Color.Yellow) || (color == Color.LawnGreen) || (color == Color.DodgerBlue) || (color == Color.Violet) || (color == Color.Red))
                    { scaleMult = 1.2f; life = 1; enemySpd = 1f; }
                    OGColor = color;
                    frameRow = 14;
                    frameWidth = 30;
                    frames = 10;
                    frameHeight = 14;
                }
                // Grows 0.005 per update, so starting from 0 after an explosion it takes 200
                // updates to reach 1.
                if (alive == false && spawnTimer > spawn && frameRow == 14)
                {
                    scale += .005f;
                }
                if (alive == false && scale >= 1f && frameRow == 14)
                {
                    currentFrame = 0;
                    scale = 1f;
                    frameRow = 29;
                    frameWidth = 55;
                    frames = 5;
                    frameHeight = 14;
                }
                // frames is an inclusive last index, so currentFrame 5 is the final emerging
                // frame. The enemy is then pushed 17 * scaleMult along its heading, e.g. 17 * 1.2
                // = 20.4 pixels for a white enemy, and becomes alive.
                if (alive == false && scale == 1 && frameRow == 29 && currentFrame == 5)
                {
                    frameRow = 0;
                    frameWidth = 23;
                    frames = 0;
                    frameHeight = 14;
                    position.X += scaleMult * (17 * (float)(Math.Cos(MathHelper.ToRadians(rotation))));
                    position.Y += scaleMult * (17 * (float)(Math.Sin(MathHelper.ToRadians(rotation))));

                    alive = true;
                }
                // At the last explosion frame the row moves to 100 and scale to 0, which is where
                // the next grow stage starts from.
                if (frameRow == 45 && currentFrame == 8)
                {
                    frameRow = 100;
                    scale = 0;
                }

                // Rebuilt after base.Update because the stages above may have changed the frame
                // row or size during this update.
                rectangle = new Rectangle(currentFrame * frameWidth, frameRow, frameWidth, frameHeight);
                origin = new Vector2(rectangle.Width / 2, rectangle.Height / 2);


                // Leaving one edge places the enemy just beyond the opposite edge.
                if (position.X <= -frameWidth)
                    position.X = 1280;
                if (position.Y <= -frameHeight)
                    position.Y = 720;
                if (position.Y > 720)
                    position.Y = -frameHeight;
                if (position.X > 1280)
                    position.X = -frameWidth;


                rotation = point_direction(position.X, position.Y, manpos.X, manpos.Y);


                // If crossing a wrapped edge is shorter, aim at a copy of the player shifted by
                // one screen; e.g. enemy x 1200, man x 100: direct 1100 is more than 100 + 80 =
                // 180, so it aims at x 1380. A later match replaces an earlier one's rotation
                // rather than combining with it.
                if (manpos.X < position.X)
                    if (position.X - manpos.X > manpos.X + (1280 - position.X))
                        rotation = point_direction(position.X, position.Y, manpos.X + 1280f, manpos.Y);
                if (manpos.X > position.X)
                    if (manpos.X - position.X > position.X + (1280 - manpos.X))
                        rotation = point_direction(position.X, position.Y, manpos.X - 1280f, manpos.Y);
                if (manpos.Y < position.Y)
                    if (position.Y - manpos.Y > manpos.Y + (720 - position.Y))
                        rotation = point_direction(position.X, position.Y, manpos.X, manpos.Y + 720f);
                if (manpos.Y > position.Y)
                    if (manpos.Y - position.Y > position.Y + (720 - manpos.Y))
                        rotation = point_direction(position.X, position.Y, manpos.X, manpos.Y - 720f);




                // Limits turning to 3 degrees per update along the shorter arc; e.g. old 200,
                // target 50 lies in (20, 200) so it turns to 197, while target 10 turns to 203 and
                // goes on past 360. Within 3 degrees newRotation keeps its last value, so the
                // heading holds.
                if (rotation - oldRotation > 3 || rotation - oldRotation < -3)
                {

                    if (oldRotation >= 180)
                    {
                        if (rotation < oldRotation && rotation > oldRotation - 180)
                            newRotation = oldRotation - 3;
                        if (rotation >= oldRotation || rotation <= oldRotation - 180)
                            newRotation = oldRotation + 3;
                    }

                    if (oldRotation < 180)
                    {
                        if (rotation > oldRotation && rotation < oldRotation + 180)
                            newRotation = oldRotation + 3;
                        if (rotation <= oldRotation || rotation >= oldRotation + 180)
                            newRotation = oldRotation - 3;
                    }
                    if (newRotation < 0)
                        newRotation += 360;
                    if (newRotation > 360)
                        newRotation -= 360;
                }

                rotation = newRotation;
                oldRotation = rotation;

                // Applied by pushTo during the next update's base.Update.
                speed = enemySpd;
            }
        }



        public override void Draw(SpriteBatch spriteBatch)
        {
            if (hidden == false)
            {
                // base.Draw only draws living objects, so spawning and exploding frames are drawn
                // here.
                if (alive == false)
                {
                    spriteBatch.Draw(spritePic, position, rectangle, color, MathHelper.ToRadians(rotation), origin, scale * scaleMult, SpriteEffects.None, 0);
                }
                base.Draw(spriteBatch);
            }
        }



        public float point_direction(float x, float y, float x2, float y2)
        {
            float dx;
            float dy;
            // atan2 of this point minus the target points from the target back here, and
            // subtracting 180 reverses it; e.g. from (0,0) to (0,10): atan2(-10, 0) = -90, -270
            // mod 360 = -270, plus 360 gives 90, which pushTo treats as down the screen.
            dx = x - x2;
            dy = y - y2;
            float dir;
            dir = MathHelper.ToDegrees((float)(Math.Atan2(dy, dx)));
            dir = (dir - 180) % 360;
            if (dir < 0)
                dir += 360;
            return dir;
        }

        public void Explode()
        {
            // Switches to the explosion row and zeroes spawnTimer, so the respawn countdown begins
            // at once.
            colorTimer = 0;
            color = OGColor;
            currentFrame = 0;
            frameRow = 45;
            frameHeight = 30;
            frameWidth = 39;
            frames = 8;
            alive = false;
            spawnTimer = 0;
        }
    }
}
