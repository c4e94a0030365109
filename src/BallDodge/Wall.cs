/*
 * Builds a horizontal bar with a random fixed position and tint. It starts active with a
 * one-in-600 chance, and once Update has run 251 times it reports inactive for good.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDodge
{
    class Wall
    {
        const int RECT_HEIGHT = 15;
        const int RECT_WIDTH = 150;
        Texture2D tex;
        Vector2 position;
        Color color;
        Random rand;
        bool active;
        int life;
        Rectangle rect;

        public Wall(Texture2D tex, Random rand)
        {
            this.tex = tex;
            this.rand = rand;
            // X falls in [150, screen width − 250), so the 150-wide bar ends at least 100 pixels
            // before the right edge; Next needs the screen width to be at least 400.
            this.position.X = rand.Next(RECT_WIDTH, Game1.screenRect.Width - 250);
            this.position.Y = rand.Next(200, 300);
            this.color = new Color((float)(rand.NextDouble() * 2.5), (float)(rand.NextDouble() * 2.5), (float)(rand.NextDouble() * 2.5));
            // rand.Next(600) returns 0 to 599, so only the value 0 makes the wall active at
            // creation.
            active = (rand.Next(600) == 0);
            life = 250;
            // rect is computed once here and never updated, so the wall never moves.
            rect = new Rectangle((int)position.X, (int)position.Y, RECT_WIDTH, RECT_HEIGHT);
        }

        public void Update()
        {
            // life counts down from 250 and drops below zero on the 251st call.
            life--;
            if (life < 0) active = false;
        }

        public void Draw(SpriteBatch sb)
        {
            sb.Draw(tex, rect, color);
        }

        public bool isActive() { return active; }
        public int getWidth() { return RECT_WIDTH; }
        public int getHeight() { return RECT_HEIGHT; }
        public Rectangle getRect() { return rect; }
    }
}
