namespace Zombie_Game
{
    using EasyStorage;

    public class Global
    {
        /// <summary>
        /// Static, so every screen shares the same save device.
        /// </summary>
        public static IAsyncSaveDevice SaveDevice;

        // The filename/container name for our high score file
        public static string fileName_highScores = "HighScore";
        public static string containerName = "OverLoadHighScores";
    }
}
