/*
 * Moves the gamepad-driven player sprite. Update turns D-pad or left stick input and the A, B and
 * X buttons into velocity changes. move then applies the velocity, adds one unit of gravity per
 * frame and clamps the sprite inside Game1.tsa, which must be set before the first Update. Game1
 * also calls pressB to push the player down on touching the wall, and reads the center and
 * velocity for collisions.
 */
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
    class Player
    {
        // position of player's upper left corner 
        private Vector2 position;
        private Vector2 velocity;
        private Texture2D texture;
        private bool isJumping;
        private int count;

        public Player(Texture2D tex)
        {
            position = new Vector2(400, 600);
            velocity = new Vector2();
            texture = tex;
            count = 0;
            // Starting airborne means A cannot jump until move first lands the player on the
            // bottom of the title-safe area.
            isJumping = true;
        }

        public void Update(GamePadState gs, GamePadState oldGS)
        {

            // The limit is checked before adding 4, so speed steps 0, 4, 8, 12 and stops at 12 in
            // either direction.
            if ((gs.IsButtonDown(Buttons.DPadLeft) || gs.ThumbSticks.Left.X < 0) && velocity.X > -10)
            {
                velocity.X -= 4;
            }
            else if ((gs.IsButtonDown(Buttons.DPadRight) || gs.ThumbSticks.Left.X > 0) && velocity.X < 10)
            {
                velocity.X += 4;
            }
            else if (!oldGS.IsButtonDown(Buttons.DPadLeft) && !oldGS.IsButtonDown(Buttons.DPadRight))
            {
                if (oldGS.ThumbSticks.Left.X == 0)
                {
                    velocity.X = 0;
                }
            }

            // Jumps only on a new A press while grounded.
            if (gs.IsButtonDown(Buttons.A) && !isJumping && !oldGS.IsButtonDown(Buttons.A))
            {
                velocity.Y -= 18;
                isJumping = true;
            }

            // B slams the player down and re-enables jumping at once.
            if (gs.IsButtonDown(Buttons.B) && isJumping)
            {
                velocity.Y += 30;
                isJumping = false;
            }

            // Jump boosting
            if (gs.IsButtonDown(Buttons.X) && isJumping && count == 0 && velocity.Y <= 0)
            {
                velocity.Y = 0f;
                count = 18;
            }
            else if (count > 0)
            {
                count--;
                velocity.Y -= 1;
            }
            move();
        }
        public void pressB()
        {
            velocity.Y += 30;
            isJumping = false;
        }
        private void move()
        {
            position += velocity;
            // Gravity is added after moving, so it takes effect on the next frame's step.
            velocity.Y += 1;
            // Landing on the bottom of the title-safe area stops the fall and allows the next
            // jump.
            if (position.Y > Game1.tsa.Y+Game1.tsa.Height - texture.Height)
            {
                velocity.Y = 0;
                position.Y = Game1.tsa.Y + Game1.tsa.Height - texture.Height;
                isJumping = false;
            }
            if (position.X < Game1.tsa.X)
            {
                position.X = Game1.tsa.X;
            }else        if (position.X > Game1.tsa.X+Game1.tsa.Width - texture.Width)
            {
                position.X = Game1.tsa.X+Game1.tsa.Width - texture.Width;
            }
            

        }
        public Vector2 getCenter()
        {
            return new Vector2(position.X + texture.Width / 2, position.Y + texture.Height / 2);
        }

        public Vector2 getVelocity()
        {
            return velocity;
        }

        public void Draw(SpriteBatch sb)
        {
            sb.Draw(texture, position, Color.White);
        }
    }
}
