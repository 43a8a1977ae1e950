using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using SilentEngine.Game_2D.Sprites;

namespace SilentEngine.Game_2D.Character
{
    /// <summary>
    /// Used for loading CharacterObject objects
    /// </summary>
    public class CharacterContentReader : ContentTypeReader<CharacterObject>
    {
        /// <summary>
        /// The field order here has to match the writer exactly; any change on either side shifts
        /// every value read after it.
        /// </summary>
        protected override CharacterObject Read(ContentReader input, CharacterObject existingInstance)
        {
            CharacterObject newPlayerableObject = new CharacterObject();

            // Get character sprite
            Texture2D spriteTexture = input.ReadObject<Texture2D>();
            int spriteWidth = input.ReadInt32();
            int spriteHeight = input.ReadInt32();
            newPlayerableObject.Sprite = new Sprite(spriteTexture, spriteWidth, spriteHeight);

            // Get shadow Sprite
            Texture2D shadowTexture = input.ReadObject<Texture2D>();
            // The shadow only stores a texture; no size is read for it.
            newPlayerableObject.ShadowSprite = new Sprite(shadowTexture);

            // Get sprite offsets
            newPlayerableObject.SpriteOffsetX = input.ReadInt32();
            newPlayerableObject.SpriteOffsetY = input.ReadInt32();

            // Get specifications
            newPlayerableObject.HorizontalSpeed = input.ReadInt32();
            newPlayerableObject.VerticalSpeed = input.ReadInt32();

            // Get length of bounds
            int length = input.ReadInt32();
            // The count is used as read, so an empty polygon is possible and a negative count
            // throws.
            Vector2[] vectors = new Vector2[length];

            // Fill bounds object with vectors
            for (int i = 0; i < length; i ++)
            {
                vectors[i] = input.ReadVector2();
            }

            newPlayerableObject.Bounds = new Polygon(vectors);

            // Get length of hitArea
            length = input.ReadInt32();
            vectors = new Vector2[length];

            // Fill hitArea object with vectors
            for (int i = 0; i < length; i++)
            {
                vectors[i] = input.ReadVector2();
            }

            // Get height and jumppower
            newPlayerableObject.CrashArea = new Polygon(vectors);
            newPlayerableObject.Height = input.ReadInt32();
            newPlayerableObject.JumpPower = input.ReadInt32();

            // Get number of animations
            length = input.ReadInt32();
            newPlayerableObject.Animations = new List<AnimationData>();

            // Create animations from pipeline
            for (int i = 0; i < length; i++)
            {
                newPlayerableObject.Animations.Add(input.ReadObject<AnimationData>());
            }

            // Get number of animation-sounds
            length = input.ReadInt32();
            // Add throws on a duplicate animation name, so each name may appear only once in the
            // content.
            newPlayerableObject.AnimationSounds = new Dictionary<string, List<string>>();

            // Read in sounds with their corresponding animations
            for (int i = 0; i < length; i++)
            {
                string animation = input.ReadString();
                int number = input.ReadInt32();
                List<string> sounds = new List<string>();

                // Read in all sound names
                for (int j = 0; j < number; j++)
                {
                    sounds.Add(input.ReadString());
                }

                newPlayerableObject.AnimationSounds.Add(animation, sounds);
            }

            return newPlayerableObject;
        }
    }
}
