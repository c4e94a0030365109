// Stand-in for Xbox LIVE GamerServices, which MonoGame does not have: only the members the game
// uses, plus the Net and Storage namespaces it names. There is no Guide overlay on this platform.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public static class Guide
    {
        /// <summary>
        /// Always false, whereas XNA reports true while the Guide is open.
        /// </summary>
        public static bool IsVisible { get { return false; } }
    }
}

namespace Microsoft.Xna.Framework.Net { }

namespace Microsoft.Xna.Framework.Storage { }
