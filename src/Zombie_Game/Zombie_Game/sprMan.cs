/*
 * Reads the keyboard and the gamepad for Player each update to pause, move, aim and set the fire
 * and ult flags of the player character. Movement edits position directly, with edge wrapping on a
 * 1280 by 720 screen, while stuck hands input to Stuck, where shaking left and right in turn
 * raises shake. After input, Cell is moved onto the player and updated, then the base animation
 * runs; all of this is skipped while paused.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Zombie_Game
{
    class Man : Obj
    {
        KeyboardState keyboard;

        /// <summary>
        /// Pixels moved per update for each held direction.
        /// </summary>
        float spd;
        /// <summary>
        /// Degrees added per update while J or K is held.
        /// </summary>
        float turnspd = 4f;
        float turn;
        float rot;
        public bool fire;
        public bool ult;

        /// <summary>
        /// Counts left-right alternations made in Stuck.
        /// </summary>
        public int shake = 0;
        public Obj Cell;
        public int attached = 0;
        public bool stuck;
        /// <summary>
        /// Direction Stuck expects next: 1 for a rightward shake, -1 for leftward, 0 before the
        /// first one.
        /// </summary>
        public int sway;
        /// <summary>
        /// Left stick X from the last Stuck call, used to tell which way the stick moved.
        /// </summary>
        float oldThumbStick;
        public PlayerIndex Player;
        public bool death;
        public bool invincible = false;
        public bool pause = false;
        /// <summary>
        /// Updates left before pause can toggle again; counts down once per update.
        /// </summary>
        public int pauseDelay = 10;

        public Man(Texture2D newTexture, Vector2 pos, int newFrameHeight, int newFrameWidth, int newFrames) : base(newTexture, pos, newFrameHeight, newFrameWidth, newFrames) 
        {
            position = pos;
            spd = 2.5f;
		}

		public override void Update(GameTime gameTime)
        {
            keyboard = Keyboard.GetState();
            GamePadState gamePadState = GamePad.GetState(Player);

            
            // A disconnected pad sets pause on every update, before the toggles below run.
            if ((gamePadState.IsConnected) == false)
            { pause = true; }
            if(pauseDelay > 0) pauseDelay--;
            
            
            
            if (GamePad.GetState(Player).Buttons.Start==ButtonState.Pressed )
            {    
                // The new pauseDelay keeps the second test from flipping pause straight back in
                // the same update; Start then waits 30 updates and T waits 10.
                if(pause==true && pauseDelay==0) {pause = false; pauseDelay = 30;}
                if(pause==false && pauseDelay==0) { pause = true; pauseDelay = 30; }
                
            }

             if (keyboard.IsKeyDown(Keys.T))
            {
                if (pause == true && pauseDelay == 0) { pause = false; pauseDelay = 10; }
                if (pause == false && pauseDelay == 0) { pause = true; pauseDelay = 10; }
            }

            if (pause == false)
            {
                if (!stuck)
                {
                    if (keyboard.IsKeyDown(Keys.W))
                    {
                        // Wrapping uses the full texture size, not the frame size, and is checked
                        // before the move.
                        if (position.Y <= -spritePic.Height)
                            position.Y = 720f;
                        position.Y -= spd;
                    }
                    if (keyboard.IsKeyDown(Keys.A))
                    {
                        if (position.X < -spritePic.Width)
                            position.X = 1280f;
                        position.X -= spd;
                    }
                    if (keyboard.IsKeyDown(Keys.S))
                    {
                        if (position.Y > 720f)
                            position.Y = -spritePic.Height;
                        position.Y += spd;
                    }
                    if (keyboard.IsKeyDown(Keys.D))
                    {
                        if (position.X > 1280f)
                            position.X = -spritePic.Width;
                        position.X += spd;
                    }
                    // rot is cleared after use, so rotation only changes while J or K is held, by
                    // 4 degrees per update.
                    if (keyboard.IsKeyDown(Keys.J))
                        rot = -1f;
                    if (keyboard.IsKeyDown(Keys.K))
                        rot = 1f;
                    // fire and ult are only ever set true in this class.
                    if (keyboard.IsKeyDown(Keys.Space))
                        fire = true;
                    if (keyboard.IsKeyDown(Keys.E))
                        ult = true;
                    turn = rot * turnspd;
                    rotation += turn;
                    rot = 0;

                    // Keyboard and stick moves add up, so holding both moves 2 * spd in one
                    // update. Stick Y is positive upward, so position Y decreases.
                    if (gamePadState.ThumbSticks.Left.Y > .1)
                    {
                        if (position.Y <= -spritePic.Height)
                            position.Y = 720f;
                        position.Y -= spd;
                    }
                    if (gamePadState.ThumbSticks.Left.Y < -.1)
                    {
                        if (position.Y >= 720f)
                            position.Y = -spritePic.Height;
                        position.Y += spd;
                    }
                    if (gamePadState.ThumbSticks.Left.X > .1)
                    {
                        if (position.X >= 1280f)
                            position.X = -spritePic.Width;
                        position.X += spd;
                    }
                    if (gamePadState.ThumbSticks.Left.X < -.1)
                    {
                        if (position.X <= -spritePic.Width)
                            position.X = 1280f;
                        position.X -= spd;
                    }
                    if (gamePadState.Triggers.Right > .1)
                        fire = true;
                    if (gamePadState.Triggers.Left > .1)
                        ult = true;
                    // Aiming with the right stick also fires. Y is negated because stick Y points
                    // up and screen Y down; e.g. stick (0, 1): atan2 gives 90, negated to -90
                    // degrees, which pushTo reads as up.
                    if (gamePadState.ThumbSticks.Right.Length() > .02)
                    {
                        fire = true;
                        rotation = -(float)Math.Atan2(gamePadState.ThumbSticks.Right.Y, gamePadState.ThumbSticks.Right.X);
                        rotation = MathHelper.ToDegrees(rotation);
                    }

                }
                else
                {
                    Stuck();
                }

                // Cell is used without a null check, so it must be set before the first unpaused
                // update.
                Cell.position = this.position;
                Cell.Update(gameTime);

                // Man's code never sets speed, so at the default 0 the base pushTo adds nothing
                // and only the input above moves the player.
                base.Update(gameTime);
            }

        }

        /// <summary>
        /// Counts a shake only when its direction alternates with the last one, tracked by sway, so
        /// holding one key counts at most once. Does nothing while death is set.
        /// </summary>
        public void Stuck()
        {
            keyboard = Keyboard.GetState();
            GamePadState gamePadState = GamePad.GetState(Player);

            if (!death)
            {
                // Stick X rising since the last call counts as a rightward shake only when sway is
                // 1.
                if (gamePadState.ThumbSticks.Left.X > oldThumbStick && sway == 1)
                {
                    if (sway == 1)
                    {
                        shake++;
                        position.X += 2;
                    }
                    sway = -1;
                }
                // Stick X falling counts when sway is -1, and sets sway to 1 either way.
                if (gamePadState.ThumbSticks.Left.X < oldThumbStick)
                {
                    if (sway == -1)
                    {
                        shake++;
                        position.X -= 2;
                    }
                    sway = 1;
                }
                // A and D follow the same sway rules as the stick tests, moving 2 pixels per
                // counted shake.
                if (keyboard.IsKeyDown(Keys.A))
                {
                    if (sway == -1)
                    {
                        shake++;
                        position.X -= 2;

                    }
                    sway = 1;
                }
                if (keyboard.IsKeyDown(Keys.D))
                {
                    if (sway == 1)
                    {
                        shake++;
                        position.X += 2;
                    }
                    sway = -1;
                }

                oldThumbStick = gamePadState.ThumbSticks.Left.X;
            }

        }
    }
}
