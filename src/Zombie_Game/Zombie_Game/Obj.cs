/*
 * Holds the shared sprite state for game objects: a position moved by speed along rotation in
 * degrees, a sprite-sheet frame picked by frameRow and currentFrame, and a collision box. Update
 * advances the animation and moves living objects; Draw draws living objects and refreshes
 * collisionBox and the color reset. Subclasses change the frame fields and call these base
 * methods, and GetManPos hands each object the player's box and position.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
namespace Zombie_Game
{
    class Obj
    {
        public bool active = true;
        /// <summary>
        /// Updates left before color returns to OGColor; Draw counts it down and restores the color
        /// once it is 0.
        /// </summary>
        public int colorTimer;
        //Color Variables
        public Color OGColor;

        public Vector2 position;

        public Texture2D spritePic;
        public string sprName;
        public Rectangle collisionBox;
        public Rectangle rectangle;
        public Vector2 origin;//The centerpoint of the current sprite frame (used for drawing in the center of the object's position)
        public float rotation = 0f;
        public float speed = 0f;
        public float scale = 1.3f;


        //FRAMES & ANIMATION VARIABLES
        public int currentFrame;
        /// <summary>
        /// Half the elapsed milliseconds is added to timer, so frames advance after more than 50 ms
        /// of game time.
        /// </summary>
        public float interval = 25f;

        public int frameHeight;
        public int frameWidth;
        public float timer;//Keeps track of time between frames
        /// <summary>
        /// Index of the last frame, inclusive: currentFrame runs from 0 to frames.
        /// </summary>
        public int frames;

        //Man's Collision Variables
        public Rectangle manBox;
        public Vector2 manpos;

        public bool alive = true;

        /// <summary>
        /// Used directly as the pixel Y of the frame's top edge in the sheet, not as a row count.
        /// </summary>
        public int frameRow = 0;

        public bool hidden = false;//Toggle this to temporarily hide an object
        /// <summary>
        /// Multiplies scale when drawing, and alone sizes the collision box.
        /// </summary>
        public float scaleMult = 1.3f;

        public Color color;

        public Obj(Texture2D newTexture, Vector2 pos, int newFrameHeight, int newFrameWidth, int newFrames)
        {
            color = Color.White;
            position = pos;
            spritePic = newTexture;
            frameHeight = newFrameHeight;
            frameWidth = newFrameWidth;
            frames = newFrames;
            OGColor = color;
        }

        public virtual void LoadContent(ContentManager content, string spriteName)
        {
            sprName = spriteName;
        }

        public virtual void Update(GameTime gameTime)
        {
            if (hidden == false)
            {
                // Source rectangle in the sheet: column from currentFrame times frameWidth, top at
                // frameRow.
                rectangle = new Rectangle(currentFrame * frameWidth, frameRow, frameWidth, frameHeight);
                origin = new Vector2(rectangle.Width / 2, rectangle.Height / 2);

                timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds/2;
                if (timer > interval)
                {
                    currentFrame++;
                    timer = 0f;
                    if (currentFrame > frames)
                        currentFrame = 0;
                }

                if (alive)
                    pushTo(speed, rotation);
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            if (alive == true && hidden == false)
            {
                spriteBatch.Draw(spritePic, position, rectangle, color, MathHelper.ToRadians(rotation), origin, scale*scaleMult, SpriteEffects.None, 0);

                //Body Collision rectangle
                //Below makes it so that the collisionbox is always vertically aligned (0 or 180 rotation, which is facing left or right)
                float facing = (rotation % 360 + 360) % 360;//rotation can be below 0 or past 360 from turning and aiming
                // When facing is nearer straight up or down, width and height swap so the box
                // follows the turned sprite; e.g. a 23 by 14 frame at 90 degrees with scaleMult
                // 1.2 gives a box 16 wide and 27 tall centred on position.
                if (((225 < facing) && (facing < 315)) || ((45 < facing) && (facing < 135)))
                {

                    collisionBox = new Rectangle((int)(position.X - (frameHeight*scaleMult) / 2), (int)(position.Y - (frameWidth*scaleMult) / 2), (int)(frameHeight*scaleMult), (int)(frameWidth*scaleMult));
                }
                else
                { collisionBox = new Rectangle((int)(position.X - (frameWidth*scaleMult) / 2), (int)(position.Y - (frameHeight*scaleMult) / 2), (int)(frameWidth*scaleMult), (int)(frameHeight*scaleMult)); };
                // The collision box and this color reset only happen while Draw runs for a living,
                // shown object.
                if (colorTimer == 0)
                { color = OGColor; }
                if (colorTimer > 0)
                { colorTimer--; }
            }
        }

            
        

        /// <summary>
        /// Moves pix pixels along dir degrees; 0 is right and 90 is down because screen Y grows
        /// downward, e.g. pix 2 at dir 90 adds about 2 to Y.
        /// </summary>
        public void pushTo(float pix, float dir)
        {
           float spdtotalH = (float)(Math.Cos(MathHelper.ToRadians(dir)));
           float spdtotalV = (float)(Math.Sin(MathHelper.ToRadians(dir)));
                position.X += pix * spdtotalH;
                position.Y += pix * spdtotalV;      

         }
        /// <summary>
        /// Stores the player's box and position for subclasses to steer by.
        /// </summary>
        public virtual void GetManPos(Rectangle manCollisionBox, Vector2 manPosition)
        {
            manBox = manCollisionBox;
            manpos = manPosition;
        }
    }
}
