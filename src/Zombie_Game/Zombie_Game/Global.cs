namespace Zombie_Game
{
    using EasyStorage;

    public class Global
    {
        public static IAsyncSaveDevice SaveDevice;

        // The filename/container name for our options file
        public static string fileName_options = "HighScore";
        public static string containerName = "OverLoadHighScores";
    }
}
