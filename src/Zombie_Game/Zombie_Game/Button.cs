/*
 * A menu button that draws one frame of a horizontal sprite strip and, while selected, pulses its
 * transparency and turns keyboard or gamepad input into public flags. Selected is meant to be
 * called each frame for the highlighted button, Update restores full opacity once it is no longer
 * selected, and GetPlayer picks which gamepad is read.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Zombie_Game
{
    class Button
    {
        public Vector2 position;
        public int currentFrame;
        public Rectangle rectangle;
        public Texture2D spritePic;
        public int frameHeight;
        public int frameWidth;
        public bool fading = false;
        public bool selected;
        PlayerIndex Player;

        private Color color = new Color(255,255,255,255);
        public bool pressed = false;
        public bool down = false;
        public bool up = false;
        /// <summary>
        /// Input cooldown counted in calls to Selected; because it starts at 20, the first 20 calls
        /// ignore all input.
        /// </summary>
        int timer = 20;
        public bool TEST = false;

        public Button(Texture2D newTexture, Vector2 pos, int newFrameHeight, int newFrameWidth, int Frame)
        {
            currentFrame = Frame;
            position = pos;
            spritePic = newTexture;
            frameHeight = newFrameHeight;
            frameWidth = newFrameWidth;
            // Picks column Frame of the strip, so Frame 2 with a width of 100 gives a source x of
            // 200.
            rectangle = new Rectangle(currentFrame * frameWidth, 0, frameWidth, frameHeight);
        }

        public void Update(GameTime gametime)
        {
            if(!selected)
                color.A = 255;
        }
        
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(spritePic, position, rectangle, color, 0f, new Vector2(0,0), 1.3f, SpriteEffects.None, 0);
        }

        public void Selected()
        {
            KeyboardState Key = Keyboard.GetState();
            // Movement resets the cooldown to 20, so holding W repeats every 20 calls; Enter and A
            // leave it untouched, and nothing here clears the flags.
            if (timer == 0)
            {
                GamePadState gamePad = GamePad.GetState(Player);
                if (Key.IsKeyDown(Keys.T))
                    TEST = true;
                if (Key.IsKeyDown(Keys.Enter))
                    pressed = true;

                if (Key.IsKeyDown(Keys.W))
                {
                    up = true;
                    timer = 20;
                }
                if (Key.IsKeyDown(Keys.S))
                {
                    down = true;
                    timer = 20;
                }

                if (gamePad.Buttons.A > 0)
                    pressed = true;

                if (gamePad.ThumbSticks.Left.Y > 0)
                {
                    up = true;
                    timer = 20;
                } 

                if (gamePad.ThumbSticks.Left.Y < 0)
                {
                    down = true;
                    timer = 20;
                }
            }

            // Steps of 5 divide 255 evenly, so alpha lands exactly on 0 and 255 and reverses there
            // without wrapping the byte.
            if (!(color.A > 0))
                fading = false;
            if (!(color.A < 255))
                fading = true;
            if (!fading)
                color.A += 5;
            if (fading)
                color.A -= 5;

            if (timer > 0)
                timer--;
        }

        public void GetPlayer(PlayerIndex newPlayer)
        {
            this.Player = newPlayer;
        }
    }
}
