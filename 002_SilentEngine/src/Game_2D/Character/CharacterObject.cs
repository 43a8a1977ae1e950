/*
 * Holds the settings of one character as data: sprites, offsets, speeds, jump power, polygons, its
 * animation clips and the sound asset names for each animation. GenerateSoundSet turns those names
 * into SoundEffect lists loaded through the game's content manager.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using SilentEngine.Game_2D.Sprites;

namespace SilentEngine.Game_2D.Character
{
    public class CharacterObject
    {
        public Sprite Sprite;
        public Sprite ShadowSprite;
        public int SpriteOffsetX;
        public int SpriteOffsetY;
        public int HorizontalSpeed;
        public int VerticalSpeed;
        public int JumpPower;
        public Polygon Bounds;      //Hilfsvariable zum einlesen
        public Polygon CrashArea;
        public int Height;          // Hilfsvariable zum einlesen

        public List<AnimationData> Animations;
        public Dictionary<string, List<string>> AnimationSounds;

        /// <summary>
        /// Builds a new dictionary with the same keys and loads each asset in list order, so index
        /// i of a result list matches name i. A null AnimationSounds throws, and a missing asset
        /// makes Load throw before anything is returned.
        /// </summary>
        public Dictionary<string, List<SoundEffect>> GenerateSoundSet(Microsoft.Xna.Framework.Game game)
        {
            Dictionary<string, List<SoundEffect>> sounds = new Dictionary<string, List<SoundEffect>>();
            List<SoundEffect> sound;

            foreach (KeyValuePair<string, List<string>> kv in AnimationSounds)
            {
                sound = new List<SoundEffect>();
                foreach (string s in kv.Value)
                {
                    sound.Add(game.Content.Load<SoundEffect>(s));
                }
                sounds.Add(kv.Key, sound);
            }

            return sounds;
        }

    }
}
