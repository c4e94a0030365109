/*
 * Represents one falling ball. The constructor fixes a random radius and tint, and Update moves
 * the ball by a constant velocity each frame. It marks the ball inactive once it passes the right
 * or bottom edge of a fixed 1280x720 field. Game1 reads the ball's center, radius, velocity and
 * hit flag for its collision tests, and sets the flag and velocity when a ball bounces.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace BallDodge
{
    class Ball
    {

        private const int WIDTH = 1280;
        private const int HEIGHT = 720;
        /// <summary>
        /// Set by Game1 in defend mode on the first contact with the player, so each ball is
        /// deflected at most once.
        /// </summary>
        private bool hit;

        private Vector2 position;
        private Texture2D tex;
        private Vector2 velocity;
        private bool active;

        private Color color;
        private int width;
        /// <summary>
        /// Kept in step with position so Draw only copies whole-pixel coordinates; its size is
        /// twice width, which therefore acts as the radius.
        /// </summary>
        private Rectangle drawRect;

        /*
         * Initializes a position with a random width and random color
         */
        public Ball(Texture2D tex, Vector2 startpos, Vector2 startvelo, Random rand)
        {
            this.tex = tex;
            position = startpos;
            // Next(6, 10) yields 6 to 9, so a ball is drawn 12 to 18 pixels across.
            width = rand.Next(6, 10);
            drawRect = new Rectangle((int)position.X, (int)position.Y, width * 2, width * 2);
            velocity = startvelo;
            active = true;
            hit = false;
            color = new Color((float)(rand.NextDouble() * 1.5), (float)(rand.NextDouble() * 1.5), (float)(rand.NextDouble() * 1.5));
        }

        public bool getHit()
        {
            return hit;
        }

        public void setHit(bool hit)
        {
            this.hit = hit;
        }


        public void setVelocity(float x, float y)
        {
            velocity.X = x;
            velocity.Y = y;
        }

        public Vector2 getVelocity()
        {
            return velocity;
        }

        public void Update()
        {
            // The velocity is applied unchanged every frame; only Game1's bounce in defend mode
            // alters it after construction.
            position += velocity;
            drawRect.X = (int)position.X;
            drawRect.Y = (int)position.Y;
            // if ball goes offscreen,  no longer draw or update
            if (position.X > WIDTH || position.Y > HEIGHT)
            {
                active = false;
            }
        }

        public void setActive(bool change)
        {
            active = change;
        }

        public void Draw(SpriteBatch sb)
        {
            sb.Draw(tex, drawRect, color);
        }

        public Vector2 getCenter()
        {
            // Offsets the top-left corner by the radius; for width 7 at (100, 50) the center is
            // (107, 57).
            return new Vector2(position.X+ width, position.Y + width);
        }
        public bool isActive()
        {
            return active;
        }

        public int getWidth()
        {
            return width;
        }
    }
}
