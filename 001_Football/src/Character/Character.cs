/*
 * Declares two parameterless callback types and the per-character stats record kept in the save
 * data.
 */
using SilentEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Football.Character
{
    public delegate void EndCrash();
    public delegate void EndBling();

    public struct CharacterInformation
    {
        public int Lives;
        public int HorizontalPlus;
        public int VerticalPlus;
        /// <summary>
        /// LoadData allocates four entries here, and the save file holds exactly four levels per
        /// character.
        /// </summary>
        public int[] PowerUpLvl;
        public int PowerDownLvl;
        public float TombolaLuck;
    }
}
