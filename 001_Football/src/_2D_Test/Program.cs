namespace _2D_Test
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Disposing the game releases its graphics and content after Run returns.
            using (Football.Main game = new Football.Main())
            {
                game.Run();
            }
        }
    }
}
