/*
 * Checks that the content the game's pipeline builds reads back the same as the XML sources in the
 * football project's Content folder. Each level file and each character data file is parsed as a
 * plain XML document and also loaded through the content manager of a started test game, and the
 * two are compared field by field. Corners turns an element's space-separated numbers into points
 * for positions, bounds and crash areas.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using SilentEngine.Game_2D.Character;
using SilentEngine.Game_2D.GameMap;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every built map and character reads back as its XML says.
    /// </summary>
    public class ContentTests
    {
        /// <summary>
        /// Four levels up from the test output folder, then into the football project's Content
        /// sources.
        /// </summary>
        static readonly string Source = Path.Combine(System.AppContext.BaseDirectory, "..", "..", "..", "..", "001_Football", "Content");

        static Vector2[] Corners(XElement element)
        {
            // Numbers are paired as X, Y in order: "10 20 30 40" gives (10, 20) and (30, 40); with
            // an odd count the integer division drops the last number.
            float[] numbers = element.Value.Split(' ').Select(float.Parse).ToArray();
            return Enumerable.Range(0, numbers.Length / 2).Select(i => new Vector2(numbers[2 * i], numbers[2 * i + 1])).ToArray();
        }

        [Fact]
        public void MapsLoadAsTheirXmlSays()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                foreach (string file in Directory.GetFiles(Path.Combine(Source, "Level"), "*.xml"))
                {
                    XElement asset = XDocument.Load(file).Root.Element("Asset");
                    // The asset is named by the file name without its extension, under Level.
                    GameMapObject map = game.Content.Load<GameMapObject>(@"Level\" + Path.GetFileNameWithoutExtension(file));
                    List<XElement> objects = asset.Element("CollisionObjects").Elements().ToList();
                    XElement firstAnimation = asset.Element("BackgroundAnimation").Elements().First();

                    Assert.Equal(asset.Element("MapName").Value, map.MapName);
                    int layers = asset.Element("Layers").Elements().Count();
                    // The layer count is checked through the indexer, which reads the layer array
                    // directly: the last index exists and one past it throws.
                    Assert.NotNull(map.Background[layers - 1]);
                    Assert.Throws<System.IndexOutOfRangeException>(() => map.Background[layers]);
                    Assert.Equal(int.Parse(asset.Element("MainLayer").Value), map.Background.MainLayer);
                    // Only the first background animation's layer is checked.
                    Assert.True(map.BackgroundAnimation.ContainsKey(int.Parse(firstAnimation.Element("Layer").Value)));
                    // Sequence equality compares in order, so collision objects must load in the
                    // order the XML lists them.
                    Assert.Equal(objects.Select(o => o.Element("Type").Value), map.CollisionObjects.Select(o => o.Type));
                    Assert.Equal(asset.Element("ExtraObjects").Elements().Count(), map.ExtraObjects.Count);
                    for (int i = 0; i < objects.Count; i++)
                    {
                        Vector2 position = Corners(objects[i].Element("Position"))[0];
                        // Bounds in the XML are relative to the first Position pair, and the
                        // loaded bounds are expected to be shifted by it: corner (1, 2) at
                        // position (10, 20) becomes (11, 22).
                        Assert.Equal(Corners(objects[i].Element("Bounds")).Select(c => c + position), map.CollisionObjects[i].Bounds.Corners);
                        Assert.Equal(objects[i].Element("Animations").Elements().Select(a => a.Element("Name").Value),
                            map.CollisionObjects[i].AnimationDatas.Select(a => a.Name));
                    }
                }
            }
        }

        [Fact]
        public void CharactersLoadAsTheirXmlSays()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                // Only files ending in Data.xml are read as characters.
                foreach (string file in Directory.GetFiles(Path.Combine(Source, "Character"), "*Data.xml"))
                {
                    XElement asset = XDocument.Load(file).Root.Element("Asset");
                    CharacterObject character = game.Content.Load<CharacterObject>(@"Character\" + Path.GetFileNameWithoutExtension(file));

                    Assert.Equal(int.Parse(asset.Element("JumpPower").Value), character.JumpPower);
                    Assert.Equal(int.Parse(asset.Element("HorizontalSpeed").Value), character.HorizontalSpeed);
                    Assert.Equal(Corners(asset.Element("Bounds")), character.Bounds.Corners);
                    Assert.Equal(Corners(asset.Element("CrashArea")), character.CrashArea.Corners);
                    Assert.Equal(asset.Element("Animations").Elements().Select(a => a.Element("Name").Value), character.Animations.Select(a => a.Name));
                    Assert.Equal(asset.Element("Animations").Elements().Select(a => int.Parse(a.Element("Row").Value)), character.Animations.Select(a => a.Row));
                    Assert.Equal(asset.Element("AnimationSounds").Elements().Select(s => s.Element("Key").Value), character.AnimationSounds.Keys);
                    // Each child of any Value element counts as one sound, and the generated sound
                    // sets must hold that many in total.
                    Assert.Equal(asset.Element("AnimationSounds").Descendants("Value").Elements().Count(),
                        character.GenerateSoundSet(game).Values.Sum(s => s.Count));
                }
            }
        }
    }
}
