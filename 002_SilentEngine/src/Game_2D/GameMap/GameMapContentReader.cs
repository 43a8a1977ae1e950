/*
 * Deserializes a game map from a compiled content stream into a GameMapObject for the XNA content
 * pipeline. Read consumes values strictly in stream order: map name and bounds, start position,
 * speed, background layers, background animations, collision objects, then extra objects. Every
 * read must match the order in which the content was written. Layers become MovingSpriteArrays
 * wrapped in one Background. Collision and extra objects become ExtendedCollisionObjects whose
 * data is filled here, while GameMapObject.Init later hooks their events and initializes them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using SilentEngine.Game_2D.Sprites;
using SilentEngine.Game_2D.Collision;

namespace SilentEngine.Game_2D.GameMap
{
    public class GameMapContentReader : ContentTypeReader<GameMapObject>
    {
        /// <summary>
        /// existingInstance is ignored; every call builds a fresh GameMapObject.
        /// </summary>
        protected override GameMapObject Read(ContentReader input, GameMapObject existingInstance)
        {
            GameMapObject gmo = new GameMapObject();

            //Mapname und maximale Ausdehnung der Map lesen
            gmo.MapName = input.ReadString();
            gmo.UpperLeftBound = input.ReadVector2();
            gmo.LowerRightBound = input.ReadVector2();

            //Startposition der Map lesen
            gmo.StartPosition = input.ReadVector2();

            //Geschwindigkeit der Map lesen
            gmo.Speed = input.ReadVector2();

            //Anzahl der Ebenen lesen
            int layersLength = input.ReadInt32();

            //Ebenen des Backgrounds einlesen
            int spriteCount;
            // One MovingSpriteArray per layer; the layer count comes from the stream.
            MovingSpriteArray[] layer = new MovingSpriteArray[layersLength];
            for (int i = 0; i < layersLength; i++)
            {
                //Sprites einlesen, die der SpriteArray enthält
                spriteCount = input.ReadInt32();
                // Texture pool for this layer; the integer list that follows decides how the pool
                // is used.
                Texture2D[] sprites = new Texture2D[spriteCount];
                for (int j = 0; j < spriteCount; j++)
                {
                    sprites[j] = input.ReadObject<Texture2D>();
                }

                //SpriteArray erstellen
                int spriteArrayCount = input.ReadInt32();
                // These integers are pool indices for a normal layer, or an X and Y offset pair
                // for a horizontally sliced one.
                int[] arrays = new int[spriteArrayCount];

                for (int j = 0; j < arrays.Length; j++)
                {
                    arrays[j] = input.ReadInt32();
                }

                bool horizontalSlice = input.ReadBoolean();
                Vector2 speed = input.ReadVector2();

                // A normal layer picks textures by index, so entries may repeat or be reordered:
                // pool [A, B] with indices [0, 1, 0] gives A, B, A. An index outside the pool
                // throws.
                if (!horizontalSlice)
                {
                    Texture2D[] sprs = new Texture2D[arrays.Length];

                    for (int j = 0; j < arrays.Length; j++)
                    {
                        sprs[j] = sprites[arrays[j]];
                    }

                    // The boolean is read inside the argument list, after speed, and is the next
                    // value in the stream for either branch.
                    layer[i] = new MovingSpriteArray(speed.X, speed.Y, input.ReadBoolean(), sprs);
                }
                else
                {
                    // A sliced layer uses the whole pool in order, and the first two integers
                    // become its offsets, so that list needs at least two entries.
                    layer[i] = new MovingSpriteArray(speed.X, speed.Y, input.ReadBoolean(), sprites);
                    layer[i].OffsetX = arrays[0];
                    layer[i].OffsetY = arrays[1];
                }
            }

            //Background initialisieren
            gmo.Background = new Background(layer);

            // The main layer index comes after all layer data.
            gmo.Background.MainLayer = input.ReadInt32();

            // Keyed by layer index; a duplicate index in the stream makes Add throw.
            gmo.BackgroundAnimation = new Dictionary<int, Animation>();

            //Anzahl an animierten SpriteArrays einlesen
            layersLength = input.ReadInt32();

            for (int i = 0; i < layersLength; i++)
            {
                AnimationData animation = new AnimationData();

                animation.Name = input.ReadString();
                animation.Row = input.ReadInt32();
                animation.StartColumn = input.ReadInt32();
                animation.EndColumn = input.ReadInt32();
                animation.PicturesPerSecond = input.ReadInt32();

                int layerIndex = input.ReadInt32();

                // Frame width is the layer's first texture width divided by the clip's frame
                // count. For example, 800 pixels with columns 0 to 3 gives 4 frames of 200 pixels.
                // Integer division truncates, and EndColumn must be at least StartColumn.
                int pW = gmo.Background[layerIndex][0].Width / (animation.EndColumn - animation.StartColumn + 1);

                // Replaces only the first sprite of the layer with one frame wide and full texture
                // height; GameMapObject.Update animates that same sprite.
                gmo.Background[layerIndex][0] = new SilentEngine.Game_2D.Sprites.Sprite(gmo.Background[layerIndex][0].Texture,
                                                     pW,
                                                     gmo.Background[layerIndex][0].Height);

                // Keyed by the same layer index, so GameMapObject.Update can look up the sprite to
                // animate.
                gmo.BackgroundAnimation.Add(layerIndex, new Animation(animation));
            }

            //CollisionObjects initialisieren
            gmo.CollisionObjects = new List<ExtendedCollisionObject>();

            // Bullets have no stream data and start empty.
            gmo.Bullets = new List<ExtendedCollisionObject>();

            //Anzahl der Objekte lesen
            layersLength = input.ReadInt32();

            //Collisionsobjekte einlesen
            for (int i = 0; i < layersLength; i++)
            {
                Texture2D tex;

                //Soll die Textur des neuen Objektes aus einem main/Ebenenobjekt
                //übernommen werden?
                
                if (input.ReadBoolean())
                    tex = gmo.CollisionObjects[input.ReadInt32()].Sprite.Texture;  //Gegebenenfalls den Hauptsprite aus main/Ebenenobjekt übernehmen
                else
                    tex = input.ReadObject<Texture2D>();    //Ansonsten den Sprite einlesen

                spriteCount = input.ReadInt32();

                //Begrenzungsobjekt erstellen
                Vector2[] bounding = new Vector2[spriteCount];
                for (int j = 0; j < spriteCount; j++)
                    bounding[j] = input.ReadVector2();

                //main Objekt mit den gegebenen Datenwerten erstellen.
                int drawLayer = input.ReadInt32();
                // The list starts empty and gains one object per iteration, so CollisionObjects[i]
                // below is always the object just created.
                gmo.CollisionObjects.Add(new ExtendedCollisionObject(tex, bounding, drawLayer));

                //Typ des neuen Objektes erstellen
                gmo.CollisionObjects[i].Type = input.ReadString();

                // A count of zero leaves Attribute as the constructor set it.
                spriteCount = input.ReadInt32();
                //Charakteristische Attribute einlesen
                if (spriteCount != 0)
                {
                    gmo.CollisionObjects[i].Attribute = new float[spriteCount];
                    for (int j = 0; j < spriteCount; j++)
                        gmo.CollisionObjects[i].Attribute[j] = input.ReadSingle();
                }

                //Animationsdaten Liste erstellen
                gmo.CollisionObjects[i].AnimationDatas = new List<AnimationData>();
                gmo.CollisionObjects[i].AnimationDuration = new List<float>();
                // The sound list is only created here; the stream carries sound names, not sounds.
                gmo.CollisionObjects[i].AnimationSound = new List<SoundEffect>();
                gmo.CollisionObjects[i].AnimationSoundName = new List<string>();

                spriteCount = input.ReadInt32();
                // Each animation entry holds five AnimationData fields, then a duration and a
                // sound name, so the three lists stay parallel by index j.
                for (int j = 0; j < spriteCount; j++)
                {
                    //AnimationData einlesen Name, Zeile, Startspalte,
                    //Endspalte und Framegeschwindigkeit
                    AnimationData an = new AnimationData();

                    an.Name = input.ReadString();
                    an.Row = input.ReadInt32();
                    an.StartColumn = input.ReadInt32();
                    an.EndColumn = input.ReadInt32();
                    an.PicturesPerSecond = input.ReadInt32();

                    //Hinzufügung der AnimationData inklusive der zugewiesenen Sound
                    //zum aktuellen Objekt
                    gmo.CollisionObjects[i].AnimationDatas.Add(an);
                    gmo.CollisionObjects[i].AnimationDuration.Add(input.ReadSingle());
                    gmo.CollisionObjects[i].AnimationSoundName.Add(input.ReadString());
                }

                //Verweis auf ein Zusatzobjekt einlesen.
                gmo.CollisionObjects[i].ExtraObjectReference = input.ReadInt32();

                //Startkoordinate des Objektes einlesen
                gmo.CollisionObjects[i].ExtraCoordinate = input.ReadVector2();

                //Gibt an durch welchen Treffer das Objekt ActivateTrigger aktivert wird einlesen
                gmo.CollisionObjects[i].ExtraActivator = input.ReadString();

                //Position des Collisionsobjektes einlesen
                Vector2 v2 = input.ReadVector2();
                // Coordinates are truncated toward zero: 12.7 becomes 12 and -0.5 becomes 0.
                gmo.CollisionObjects[i].X = (int)v2.X;
                gmo.CollisionObjects[i].Y = (int)v2.Y;

                // Runs a full garbage collection once per collision object; it does not move the
                // stream position.
                GC.Collect();
            }
           

            //ExtraObjects initialisieren
            gmo.ExtraObjects = new List<ExtendedCollisionObject>();

            //Anzahl der ExtraObjects lesen
            layersLength = input.ReadInt32();

            //Liest die ExtraObjects ein
            for (int i = 0; i < layersLength; i++)
            {
                // Extra objects always carry their own texture in the stream.
                Texture2D tex = input.ReadObject<Texture2D>();

                spriteCount = input.ReadInt32();

                //Speichert die Begrenzung des Extraobjektes
                Vector2[] bounding = new Vector2[spriteCount];
                for (int j = 0; j < spriteCount; j++)
                    bounding[j] = input.ReadVector2();

                //main Objekt mit den gegebenen Datenwerten erstellen.
                int drawLayer = input.ReadInt32();
                gmo.ExtraObjects.Add(new ExtendedCollisionObject(tex, bounding, drawLayer));

                //Typ des neuen Objektes erstellen
                gmo.ExtraObjects[i].Type = input.ReadString();

                spriteCount = input.ReadInt32();

                //Liest die Charakteristischen Werte des Extraobjektes ein
                if (spriteCount != 0)
                {
                    gmo.ExtraObjects[i].Attribute = new float[spriteCount];
                    for (int j = 0; j < spriteCount; j++)
                        gmo.ExtraObjects[i].Attribute[j] = input.ReadSingle();
                }

                gmo.ExtraObjects[i].AnimationDatas = new List<AnimationData>();
                gmo.ExtraObjects[i].AnimationDuration = new List<float>();

                //Anzahl der ExtraObjekt Animationen lesen
                spriteCount = input.ReadInt32();
                for (int j = 0; j < spriteCount; j++)
                {
                    //Liest die einzelnen ExtraObjekt Animationsdaten ein.
                    AnimationData an = new AnimationData();

                    an.Name = input.ReadString();
                    an.Row = input.ReadInt32();
                    an.StartColumn = input.ReadInt32();
                    an.EndColumn = input.ReadInt32();
                    an.PicturesPerSecond = input.ReadInt32();

                    gmo.ExtraObjects[i].AnimationDatas.Add(an);
                    gmo.ExtraObjects[i].AnimationDuration.Add(input.ReadSingle());
                    gmo.ExtraObjects[i].AnimationSoundName.Add(input.ReadString());
                }

                //Referenzwert einlesen
                gmo.ExtraObjects[i].ExtraObjectReference = input.ReadInt32();

                //Startkoordinate des Objektes einlesen
                gmo.ExtraObjects[i].ExtraCoordinate = input.ReadVector2();

                //Trefferart einlesen
                gmo.ExtraObjects[i].ExtraActivator = input.ReadString();
            }

            return gmo;
        }
    }
}
