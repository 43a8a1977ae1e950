/*
 * Carries a character's description from XML through the content pipeline. CharacterProcessor
 * builds the sprite and shadow files into textures. CharacterDataWriter writes everything in a
 * fixed order that CharacterContentReader must read back the same way, producing a CharacterObject
 * at runtime. Lists and maps are written as a count followed by their items.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace SilentEngine.Pipeline
{
    /// <summary>
    /// A character as CharacterContentReader reads it. Texture names are files relative to the
    /// XML file; sound names are content asset names.
    /// </summary>
    public class CharacterData
    {
        public string Sprite;
        public int SpriteWidth;
        public int SpriteHeight;
        public string ShadowSprite;
        public int SpriteOffsetX;
        public int SpriteOffsetY;
        public int HorizontalSpeed;
        public int VerticalSpeed;
        public Vector2[] Bounds;
        public Vector2[] CrashArea;
        public int Height;
        public int JumpPower;
        /// <summary>
        /// Pipeline AnimationData items; each is written with WriteObject and so goes through
        /// AnimationDataWriter.
        /// </summary>
        public List<AnimationData> Animations;
        public Dictionary<string, List<string>> AnimationSounds;

        /// <summary>
        /// Not read from XML; CharacterProcessor fills both textures.
        /// </summary>
        [ContentSerializerIgnore]
        public TextureContent SpriteTexture;
        [ContentSerializerIgnore]
        public TextureContent ShadowTexture;
    }

    [ContentProcessor(DisplayName = "Character - SilentEngine")]
    public class CharacterProcessor : ContentProcessor<CharacterData, CharacterData>
    {
        public override CharacterData Process(CharacterData input, ContentProcessorContext context)
        {
            // Both Sprite and ShadowSprite are built, so each must name a file.
            input.SpriteTexture = BuildTexture(input.Sprite, context);
            input.ShadowTexture = BuildTexture(input.ShadowSprite, context);
            return input;
        }

        /// <summary>
        /// Builds a texture named in an XML asset, relative to that asset's folder.
        /// </summary>
        public static TextureContent BuildTexture(string file, ContentProcessorContext context)
        {
            // Path.Combine returns a rooted file name unchanged, so absolute paths work too.
            string folder = Path.GetDirectoryName(context.SourceIdentity.SourceFilename);
            // The texture is built through TextureProcessor and returned as content, so a writer
            // can embed it in this asset with WriteObject.
            return context.BuildAndLoadAsset<TextureContent, TextureContent>(
                new ExternalReference<TextureContent>(Path.Combine(folder, file)), "TextureProcessor");
        }
    }

    [ContentTypeWriter]
    public class CharacterDataWriter : ContentTypeWriter<CharacterData>
    {
        protected override void Write(ContentWriter output, CharacterData value)
        {
            // The reader expects this order: sprite and its size, shadow, offset, speeds, bounds,
            // crash area, height, jump power, then animations and sounds.
            output.WriteObject(value.SpriteTexture);
            output.Write(value.SpriteWidth);
            output.Write(value.SpriteHeight);
            output.WriteObject(value.ShadowTexture);
            output.Write(value.SpriteOffsetX);
            output.Write(value.SpriteOffsetY);
            output.Write(value.HorizontalSpeed);
            output.Write(value.VerticalSpeed);
            // Each polygon is written as its corner count followed by the corners.
            MapDataWriter.WriteCorners(output, value.Bounds);
            MapDataWriter.WriteCorners(output, value.CrashArea);
            output.Write(value.Height);
            output.Write(value.JumpPower);

            output.Write(value.Animations.Count);
            foreach (AnimationData animation in value.Animations)
                output.WriteObject(animation);

            output.Write(value.AnimationSounds.Count);
            // Each entry is its key, then the number of sound names and the names, in the
            // dictionary's enumeration order.
            foreach (KeyValuePair<string, List<string>> sounds in value.AnimationSounds)
            {
                output.Write(sounds.Key);
                output.Write(sounds.Value.Count);
                foreach (string sound in sounds.Value)
                    output.Write(sound);
            }
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "SilentEngine.Game_2D.Character.CharacterObject, SilentEngine";
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "SilentEngine.Game_2D.Character.CharacterContentReader, SilentEngine";
        }
    }
}
