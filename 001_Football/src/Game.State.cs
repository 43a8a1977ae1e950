/*
 * Enumerates game states and game modes, and defines the set of settings and progress that
 * StorageXbox loads from and writes to the save file.
 */
namespace Football
{
    public enum GameState
    {
        None,
        Start,
        Run,
        Pause,
        Options,
        End
    }

    public enum GameMode
    {
        Saison, TimeAttack, Survival
    }

    /// <summary>
    /// StorageXbox reads and writes these fields in a fixed binary order, so adding, removing or
    /// reordering one here means changing both of its methods.
    /// </summary>
    public struct InformationSet
    {
        public string ActiveTeam;
        public bool Music;
        public bool Sound;
        public bool Vibration;
        public int Coins;
        public Character.CharacterInformation SteroydInfo;
        public bool OldPanthersEnabled;
        public Character.CharacterInformation OldPanthersInfo;
        public bool BonersEnabled;
        public Character.CharacterInformation BonersInfo;
        public bool MediEvilEnabled;
        public Character.CharacterInformation MediEvilInfo;
        /// <summary>
        /// LevelInfo and Yards are indexed together, one pair per level slot, and LoadData
        /// allocates 50 slots for each.
        /// </summary>
        public int[] LevelInfo;
        public int[] Yards;
    }
}
