/*
 * Takes a level map from XML through the content pipeline. MapProcessor builds every texture the
 * map names, and MapDataWriter writes the map in a fixed binary order for GameMapContentReader,
 * which loads it as a GameMapObject. Layers, background animations, collision objects and extra
 * objects are each written as a count followed by their items. A collision object with TextureOf
 * set writes that index instead of a texture, so a shared texture is stored once. Extra objects
 * always carry their own texture and no position.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace SilentEngine.Pipeline
{
    /// <summary>
    /// A level map as GameMapContentReader reads it.
    /// </summary>
    public class MapData
    {
        public string MapName;
        public Vector2 UpperLeftBound;
        public Vector2 LowerRightBound;
        public Vector2 StartPosition;
        public Vector2 Speed;
        public List<LayerData> Layers;
        public int MainLayer;
        public List<LayerAnimationData> BackgroundAnimation;
        public List<ObjectData> CollisionObjects;
        public List<ObjectData> ExtraObjects;
    }

    public class LayerData
    {
        public List<string> Textures;
        /// <summary>
        /// Texture indices in drawing order, or for a horizontal slice its X and Y offset.
        /// </summary>
        public int[] Indices;
        public bool HorizontalSlice;
        public Vector2 Speed;
        public bool Repeat;

        /// <summary>
        /// Filled by MapProcessor in the order of Textures, so a texture's index in Textures is
        /// also its index here.
        /// </summary>
        [ContentSerializerIgnore]
        public List<TextureContent> Built = new List<TextureContent>();
    }

    public class LayerAnimationData : AnimationData
    {
        /// <summary>
        /// Written after the animation's own fields.
        /// </summary>
        public int Layer;
    }

    public class ObjectAnimationData : AnimationData
    {
        /// <summary>
        /// Seconds until the next animation; 0 loops this one.
        /// </summary>
        public float Duration;
        public string Sound;
    }

    public class ObjectData
    {
        /// <summary>
        /// Index of an earlier map object whose texture this one shares, or -1.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public int TextureOf = -1;
        [ContentSerializer(Optional = true)]
        public string Texture;
        public Vector2[] Bounds;
        public int Height;
        public string Type;
        public float[] Attribute;
        public List<ObjectAnimationData> Animations;
        public int ExtraObjectReference;
        public Vector2 ExtraCoordinate;
        public string ExtraActivator;
        /// <summary>
        /// Written only for collision objects; extra objects have no position in the output.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Vector2 Position;

        [ContentSerializerIgnore]
        public TextureContent Built;
    }

    [ContentProcessor(DisplayName = "Map - SilentEngine")]
    public class MapProcessor : ContentProcessor<MapData, MapData>
    {
        public override MapData Process(MapData input, ContentProcessorContext context)
        {
            // Every layer texture is built, in list order.
            foreach (LayerData layer in input.Layers)
            {
                foreach (string texture in layer.Textures)
                    layer.Built.Add(CharacterProcessor.BuildTexture(texture, context));
            }

            foreach (ObjectData obj in input.CollisionObjects)
            {
                // Objects that share a texture build nothing; the writer stores only the index for
                // them.
                if (obj.TextureOf == -1)
                    obj.Built = CharacterProcessor.BuildTexture(obj.Texture, context);
            }

            // Extra objects always build their own texture, so each needs Texture set.
            foreach (ObjectData obj in input.ExtraObjects)
                obj.Built = CharacterProcessor.BuildTexture(obj.Texture, context);

            return input;
        }
    }

    [ContentTypeWriter]
    public class MapDataWriter : ContentTypeWriter<MapData>
    {
        protected override void Write(ContentWriter output, MapData value)
        {
            output.Write(value.MapName);
            // The header: name, both bounds, start position and speed, in the order the reader
            // takes them.
            output.Write(value.UpperLeftBound);
            output.Write(value.LowerRightBound);
            output.Write(value.StartPosition);
            output.Write(value.Speed);

            output.Write(value.Layers.Count);
            foreach (LayerData layer in value.Layers)
            {
                // Each layer is written as its texture count and textures, its index count and
                // indices, then its slice flag, speed and repeat flag.
                output.Write(layer.Built.Count);
                foreach (TextureContent texture in layer.Built)
                    output.WriteObject(texture);

                output.Write(layer.Indices.Length);
                foreach (int index in layer.Indices)
                    output.Write(index);

                output.Write(layer.HorizontalSlice);
                output.Write(layer.Speed);
                output.Write(layer.Repeat);
            }

            output.Write(value.MainLayer);

            output.Write(value.BackgroundAnimation.Count);
            foreach (LayerAnimationData animation in value.BackgroundAnimation)
            {
                WriteAnimation(output, animation);
                output.Write(animation.Layer);
            }

            output.Write(value.CollisionObjects.Count);
            foreach (ObjectData obj in value.CollisionObjects)
            {
                // A flag tells the reader what follows: true and the shared object's index, or
                // false and the object's own texture. For example, TextureOf 3 writes true, then
                // 3.
                output.Write(obj.TextureOf != -1);
                if (obj.TextureOf != -1)
                    output.Write(obj.TextureOf);
                else
                    output.WriteObject(obj.Built);

                WriteObjectData(output, obj);
                // Position follows the common object fields, for collision objects only.
                output.Write(obj.Position);
            }

            output.Write(value.ExtraObjects.Count);
            foreach (ObjectData obj in value.ExtraObjects)
            {
                // Extra objects start directly with their texture, with no flag.
                output.WriteObject(obj.Built);
                WriteObjectData(output, obj);
            }
        }

        /// <summary>
        /// Both object lists use this, so changing its order changes both layouts the reader
        /// expects.
        /// </summary>
        private static void WriteObjectData(ContentWriter output, ObjectData obj)
        {
            WriteCorners(output, obj.Bounds);
            output.Write(obj.Height);
            // Type, like the other strings here, goes through BinaryWriter.Write(string), which
            // rejects null, so each must be set.
            output.Write(obj.Type);

            output.Write(obj.Attribute.Length);
            foreach (float attribute in obj.Attribute)
                output.Write(attribute);

            output.Write(obj.Animations.Count);
            foreach (ObjectAnimationData animation in obj.Animations)
            {
                WriteAnimation(output, animation);
                // Each object animation adds its duration and sound after the common animation
                // fields.
                output.Write(animation.Duration);
                output.Write(animation.Sound);
            }

            output.Write(obj.ExtraObjectReference);
            output.Write(obj.ExtraCoordinate);
            output.Write(obj.ExtraActivator);
        }

        /// <summary>
        /// Writes the fields inline with plain Write rather than through AnimationDataWriter, so
        /// the map reader reads them as raw values.
        /// </summary>
        private static void WriteAnimation(ContentWriter output, AnimationData animation)
        {
            output.Write(animation.Name);
            output.Write(animation.Row);
            output.Write(animation.StartColumn);
            output.Write(animation.EndColumn);
            output.Write(animation.PicturesPerSecond);
        }

        public static void WriteCorners(ContentWriter output, Vector2[] corners)
        {
            // The count comes first, then each corner: four corners give 4 and then four Vector2
            // values. CharacterDataWriter also uses this.
            output.Write(corners.Length);
            foreach (Vector2 corner in corners)
                output.Write(corner);
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "SilentEngine.Game_2D.GameMap.GameMapObject, SilentEngine";
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "SilentEngine.Game_2D.GameMap.GameMapContentReader, SilentEngine";
        }
    }
}
