/*
 * Describes one animation as a sprite-sheet row, a column span and a picture rate, and writes it
 * so the game loads it as its own AnimationData.
 */
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace SilentEngine.Pipeline
{
    /// <summary>
    /// Build-time twin of SilentEngine.Game_2D.Sprites.AnimationData.
    /// </summary>
    public class AnimationData
    {
        public string Name;
        public int Row;
        public int StartColumn;
        public int EndColumn;
        public int PicturesPerSecond;
    }

    /// <summary>
    /// Written for the runtime's reflective reader, field by field in declaration order.
    /// </summary>
    [ContentTypeWriter]
    public class AnimationDataWriter : ContentTypeWriter<AnimationData>
    {
        protected override void Write(ContentWriter output, AnimationData value)
        {
            // Name goes through WriteObject, which allows null; the int fields use WriteRawObject,
            // without a type header, matching how the reflective reader reads value-type fields.
            output.WriteObject(value.Name);
            output.WriteRawObject(value.Row);
            output.WriteRawObject(value.StartColumn);
            output.WriteRawObject(value.EndColumn);
            output.WriteRawObject(value.PicturesPerSecond);
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "SilentEngine.Game_2D.Sprites.AnimationData, SilentEngine";
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            // The reader is ReflectiveReader closed over the runtime type, named together with its
            // assembly.
            return "Microsoft.Xna.Framework.Content.ReflectiveReader`1[[SilentEngine.Game_2D.Sprites.AnimationData, SilentEngine]]";
        }
    }
}
