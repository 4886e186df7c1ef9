// Stand-in for Xbox LIVE gamer services (sign-in and marketplace): nobody signs in and nothing is bought.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        // Only a test's own call may change it; the game is always unpaid.
        static bool isTrialMode = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        public static bool IsTrialMode
        {
            get { return isTrialMode; }
            internal set { isTrialMode = value; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }
    }

    public static class GamerServicesDispatcher
    {
        public static void Update()
        {
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    public class Gamer
    {
        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();

        public string Gamertag { get; private set; }
    }

    public class SignedInGamerCollection
    {
        // Nobody is signed in on any pad.
        public Gamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }
}
