/*
 * Drives Game1 from a test script through an SDL virtual pad. Pad attaches one virtual joystick
 * and sets its buttons through native SDL calls. ScriptedGame's Update advances the script's
 * iterator whenever its frame wait runs out. Hold sets a button and records it, and Update lets it
 * go once the wait ends. Field and the two state properties read private members of the game and
 * its menu by reflection, for assertions.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;

namespace BallDodge.Tests
{
    // An SDL virtual game controller (PlayerIndex.One), attached once per process.
    static class Pad
    {
        const string SDL = "libSDL2-2.0.so.0";
        [DllImport(SDL)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SDL)] static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport(SDL)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte down);
        [DllImport(SDL)] static extern int SDL_PushEvent(byte[] ev);

        /// <summary>
        /// Button indexes on the virtual joystick, which has 15 buttons, 0 to 14.
        /// </summary>
        public const int A = 0, B = 1, X = 2, Start = 6, Up = 11, Down = 12, Left = 13, Right = 14;
        static IntPtr joystick;

        public static void Attach()
        {
            // Attaching only while no joystick is open keeps a single virtual pad across every
            // game in the test process.
            if (joystick == IntPtr.Zero)
                joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
        }

        public static void Set(int button, bool down)
        {
            SDL_JoystickSetVirtualButton(joystick, button, (byte)(down ? 1 : 0));
        }

        public static void ReleaseAll()
        {
            // Covers all 15 buttons the joystick was attached with.
            for (int button = 0; button < 15; button++) Set(button, false);
        }

        public static void PushEscape()
        {
            var ev = new byte[56];
            BitConverter.GetBytes(0x300).CopyTo(ev, 0);   // SDL_KEYDOWN
            ev[12] = 1;
            BitConverter.GetBytes(41).CopyTo(ev, 16);     // scancode
            BitConverter.GetBytes(27).CopyTo(ev, 20);     // SDLK_ESCAPE
            SDL_PushEvent(ev);
        }
    }

    // Game1 as Program.Main runs it, with a script that plays the pad frame by frame.
    // The script yields how many game frames pass before it goes on; Hold presses a button for
    // that many frames, then lets it go for ten more. The run ends with the script, or at MaxFrames.
    class ScriptedGame : Game1
    {
        public const int MaxFrames = 3000;
        public int Frames;
        public bool ScriptEnded;
        readonly IEnumerator<int> script;
        int wait, held = -1;

        /// <summary>
        /// Pad.Attach runs before the script is turned into an enumerator. The script body runs
        /// only on the first MoveNext in Update, so its first step happens inside a game frame.
        /// </summary>
        public ScriptedGame(Func<ScriptedGame, IEnumerable<int>> script)
        {
            Pad.Attach();
            // With a fixed time step turned off, Update runs as fast as frames come instead of at
            // a set rate, so scripted runs finish faster.
            IsFixedTimeStep = false;
            this.script = script(this).GetEnumerator();
        }

        public int Hold(int button, int frames = 10)
        {
            Pad.Set(button, true);
            held = button;
            return frames;
        }

        /// <summary>
        /// The wait is counted down first, then the frame cap is checked. A pending Hold is
        /// released before the script moves on. For example, Hold(A) on frame k keeps A down for
        /// frames k to k+9, releases it on k+10, and resumes the script on k+20.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            if (wait > 0) wait--;
            // Past MaxFrames the game exits whatever the script is doing, which leaves ScriptEnded
            // false.
            if (++Frames > MaxFrames) Exit();
            else if (wait == 0 && held >= 0)
            {
                Pad.Set(held, false);
                held = -1;
                wait = 10;
            }
            else if (wait == 0 && !ScriptEnded)
            {
                // A yield of 0 lets the script go on at the next frame; when the iterator ends,
                // the game exits.
                if (script.MoveNext()) wait = script.Current;
                else { ScriptEnded = true; Exit(); }
            }
            // base.Update runs after the script step, so the game sees a press made this frame,
            // and assertions see the state from before this frame's update.
            base.Update(gameTime);
        }

        public static T Field<T>(object owner, string name)
        {
            var type = owner.GetType();
            while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) == null) type = type.BaseType;
            return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public T Field<T>(string name) { return Field<T>(this, name); }

        /// <summary>
        /// The ToString of the private state value gives names such as "PLAY" and "MENU".
        /// </summary>
        public string State { get { return Field<object>("currentState").ToString(); } }
        public string MenuState { get { return Field<object>(Field<Menu>("currentMenu"), "currentState").ToString(); } }
    }
}
