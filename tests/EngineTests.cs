/*
 * Exercises the 2D engine through small scenes: polygon hit tests, a gravity jump, menu input,
 * parallax layers, a loaded map, sprite sizing, sprite arrays, collision tests and menu page
 * bookkeeping. Tests that need a graphics device or content first pass a TestGame through
 * Harness.Start, which runs one frame so that GraphicsDevice and Content are ready. Sprite-only
 * tests build sprites with a null texture and need no game. Time always advances in steps of
 * Harness.Frame, which is 1/60 s, either through the parts' own Update calls or through
 * Harness.Step and Harness.Press.
 */
using System.Linq;
using Football;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SilentEngine.Game_2D;
using SilentEngine.Game_2D.Character;
using SilentEngine.Game_2D.Collision;
using SilentEngine.Game_2D.GameMap;
using SilentEngine.Game_2D.Sprites;
using SilentEngine.Menu;
using SilentEngine.Physics;
using Xunit;

namespace Tests
{
    public class EngineTests
    {
        /// <summary>
        /// Builds a texture whose every pixel has one colour, so drawn output can be read back and
        /// compared with a known colour.
        /// </summary>
        static Texture2D Plain(GraphicsDevice device, int width, int height, Color color)
        {
            Texture2D texture = new Texture2D(device, width, height);
            // SetData is given exactly width * height colours, one for each pixel of the texture.
            texture.SetData(Enumerable.Repeat(color, width * height).ToArray());
            return texture;
        }

        [Fact]
        public void ObjectsContainPointsInsideTheirPolygonWhereverTheyAreMoved()
        {
            // The game must have run its first frame before Plain is called, because Plain needs a
            // live GraphicsDevice.
            using (TestGame game = Harness.Start(new TestGame()))
            {
                // A triangle: (10, 10) lies inside, (30, 5) outside beside its slanted edge.
                ExtendedCollisionObject obj = new ExtendedCollisionObject(Plain(game.GraphicsDevice, 40, 40, Color.Red),
                    new[] { new Vector2(0, 0), new Vector2(40, 0), new Vector2(0, 40) }, 10);
                obj.AnimationDatas = new System.Collections.Generic.List<AnimationData>();

                // The polygon is the triangle x + y <= 40. The point (10, 10) sums to 20 and lies
                // inside. The point (30, 30) sums to 60 and lies outside.
                Assert.True(obj.Contains(10, 10));
                Assert.False(obj.Contains(30, 30));

                // Moving the object shifts its polygon. Each world point is tested as an offset
                // from (100, 50): (110, 60) becomes (10, 10) and is inside, (10, 10) becomes (-90,
                // -40) and is outside, and (130, 80) becomes (30, 30) and is outside.
                obj.X = 100;
                obj.Y = 50;
                Assert.True(obj.Contains(new Vector2(110, 60)));
                Assert.False(obj.Contains(10, 10));
                Assert.False(obj.Contains(130, 80));

                // A polygon with no vertices contains no point.
                Assert.False(new Polygon(new Vector2[0]).Contains(0, 0));
            }
        }

        [Fact]
        public void AJumpUnderGravityRisesAndLandsBackOnTheGround()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                Sprite sprite = new Sprite(Plain(game.GraphicsDevice, 20, 40, Color.Orange));
                // The feet are a 10 by 5 rectangle whose lower edge lies at y = 0.
                Polygon feet = new Polygon(new[] { new Vector2(-5, -5), new Vector2(5, -5), new Vector2(5, 0), new Vector2(-5, 0) });
                PlayableCharacter character = new PlayableCharacter(sprite, sprite, feet, new Polygon(feet), 10, 4, 600);
                GravityDevice gravity = new GravityDevice(game, 1000);
                character.gravity = gravity;
                // The ground line is at Y 500. The jump is measured on Z, which returns to 0 on
                // landing.
                character.Y = 500;

                character.Jump();
                int highest = 0, frames = 0;
                // The 600-frame cap ends the loop even if the character never lands, so a failed
                // landing shows up as a failed assertion instead of a hang.
                while (character.IsJumping && frames < 600)
                {
                    gravity.Update(Harness.Frame);
                    character.Update(Harness.Frame);
                    highest = System.Math.Max(highest, character.Z);
                    frames++;
                }

                // 600 up against 1000 a second squared: about 180 high, back after about 1.2 s.
                Assert.InRange(highest, 150, 200);
                // With v = 600 and g = 1000, the flight lasts 2v / g = 1.2 s, which is 72 frames
                // and lies inside 60 to 90.
                Assert.InRange(frames, 60, 90);
                Assert.Equal(0, character.Z);
                // After landing, the sprite's Y is the character's Y less the sprite's 40-pixel
                // height: 500 - 40 = 460.
                Assert.Equal(500 - 40, character.Sprite.Y);
            }
        }

        [Fact]
        public void AMenuMovesOncePerPressAndPressesOnAsPressEdge()
        {
            using (TestGame game = new TestGame())
            {
                // The pad is built before the first frame runs, in the same order
                // MainTests.StartGame uses.
                PadLauncher.KeyboardPad pad = new PadLauncher.KeyboardPad(game);
                Harness.Start(game);
                // The pad device is added as a game component, so the Update that Harness.Press
                // invokes through Step also updates it.
                game.Components.Add(new SilentEngine.Controlls.GamePadDevice(game));
                InGameMenu menu = new InGameMenu(game, PlayerIndex.One, false);
                int exits = 0;
                menu.Exit += () => exits++;
                menu.ListenControlls();

                // RESUME, RESTART, EXIT: held down for five frames, the selection moves once.
                Harness.Press(game, pad, "Down", 5);
                Harness.Press(game, pad, "A", 5);
                // A on RESTART raises no Exit event.
                Assert.Equal(0, exits);

                Harness.Press(game, pad, "Down", 5);
                Harness.Press(game, pad, "A", 5);
                // The second Down reaches EXIT, and A there raises Exit exactly once.
                Assert.Equal(1, exits);
                // The menu stops listening to the pad before the game is disposed.
                menu.DiscardControlls();
            }
        }

        [Fact]
        public void BackgroundLayersMoveAtTheirOwnSpeedAndDrawInThreeGroups()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                Color[] colors = { Color.Red, Color.Green, Color.Blue };
                MovingSpriteArray[] layers = new MovingSpriteArray[3];
                for (int i = 0; i < 3; i++)
                    layers[i] = new MovingSpriteArray(0.5f * (i + 1), 0.5f * (i + 1), false, new[] { Plain(game.GraphicsDevice, 64, 64, colors[i]) });
                Background background = new Background(layers);
                // Layer 1 becomes the main layer, so layer 0 is the background group and layer 2
                // the foreground group.
                background.MainLayer = 1;

                // The background moves by -6 in X over two steps and +4 in Y. The layers receive
                // those amounts times their factors: -6 becomes -3, -6 and -9, and 4 becomes 2, 4
                // and 6.
                background.X -= 3;
                background.X -= 3;
                background.Y += 4;
                Assert.Equal(new[] { -3, -6, -9 }, layers.Select(l => l.X));
                Assert.Equal(new[] { 2, 4, 6 }, layers.Select(l => l.Y));
                // The background's width equals the 64-pixel width of a single layer texture.
                Assert.Equal(64, background.Width);

                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                // The draw groups are taken in the same order as the layers, so group i must leave
                // colour i at the sampled pixel.
                System.Action<SpriteBatch>[] groups = { background.DrawBackground, background.DrawMainLayer, background.DrawForeground };
                for (int i = 0; i < 3; i++)
                {
                    RenderTarget2D target = new RenderTarget2D(game.GraphicsDevice, 16, 16);
                    game.GraphicsDevice.SetRenderTarget(target);
                    // The target is cleared to transparent so that a group which draws nothing
                    // fails the colour check. Every layer, even after its offset, still covers
                    // pixel (10, 10).
                    game.GraphicsDevice.Clear(Color.Transparent);
                    groups[i](batch);
                    // The render target is unset before its pixels are read back with GetData.
                    game.GraphicsDevice.SetRenderTarget(null);
                    Color[] pixel = new Color[1];
                    target.GetData(0, new Rectangle(10, 10, 1, 1), pixel, 0, 1);
                    Assert.Equal(colors[i], pixel[0]);
                }
            }
        }

        [Fact]
        public void ALoadedMapIsSortedFromBackToFront()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                GameMapObject map = game.Content.Load<GameMapObject>(@"Level\Kickoff");
                map.Init(game);

                // Each neighbouring pair must rise in MaxVerticalCollision, and on a tie the
                // objects must rise in X. For example, a pair of 300 then 300 passes only if the
                // first X is no greater than the second.
                for (int i = 1; i < map.CollisionObjects.Count; i++)
                {
                    ExtendedCollisionObject a = map.CollisionObjects[i - 1], b = map.CollisionObjects[i];
                    Assert.True(a.MaxVerticalCollision < b.MaxVerticalCollision
                        || a.MaxVerticalCollision == b.MaxVerticalCollision && a.X <= b.X);
                }
            }
        }

        [Fact]
        public void MapObjectsMoveAndSpawnExtrasByTheirType()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                GameMapObject map = game.Content.Load<GameMapObject>(@"Level\Kickoff");
                map.Init(game);
                // Find returns the first object of each type. The test assumes the Kickoff map
                // holds at least one of each.
                ExtendedCollisionObject moverX = map.CollisionObjects.Find(o => o.Type == "moverX");
                ExtendedCollisionObject moverY = map.CollisionObjects.Find(o => o.Type == "moverY");
                ExtendedCollisionObject adder = map.CollisionObjects.Find(o => o.Type == "adder");
                ExtendedCollisionObject field = map.CollisionObjects.Find(o => o.Type == "adderField");
                // The count is taken before any update, so later spawns can be measured against
                // it.
                int objects = map.CollisionObjects.Count;
                moverX.X = 600;
                moverY.X = 700;
                adder.X = 800;
                field.X = 1000;

                int lowest = int.MaxValue, highest = int.MinValue;
                // 300 frames at 1/60 s make five seconds of play.
                for (int i = 0; i < 300; i++)
                {
                    map.Update(Harness.Frame, game.GraphicsDevice.Viewport, 0, false);
                    lowest = System.Math.Min(lowest, moverY.Y);
                    highest = System.Math.Max(highest, moverY.Y);
                }

                // A spawn re-sorts the list mid-update, so an object can move twice in that frame.
                Assert.InRange(moverX.X, 600 - 2 * 305, 600 - 2 * 300);
                // The Y mover swings between 440 and 600, a span of 160.
                Assert.Equal((440, 600), (lowest, highest));
                // Five seconds of idle and spawn: the adder spawns its three, the field one ring of eight.
                Assert.Equal(objects + 3 + 8, map.CollisionObjects.Count);
                // All 11 extras of type obstacleExtra are new, so the map held none before the
                // updates: 3 + 8 = 11.
                Assert.Equal(11, map.CollisionObjects.Count(o => o.Type == "obstacleExtra"));
                // One extra stands at 800 - 210 = 590, three steps of 70 left of the adder's X.
                Assert.Contains(map.CollisionObjects, o => o.Type == "obstacleExtra" && o.X == 800 - 3 * 70);

                // Stuck objects stand still.
                int x = moverX.X;
                map.Update(Harness.Frame, game.GraphicsDevice.Viewport, 0, true);
                // With the last argument true, one update leaves the X mover where it was.
                Assert.Equal(x, moverX.X);
            }
        }

        [Fact]
        public void ACharacterSheetIsCutIntoFramesOfItsOwnWidthAndHeight()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                CharacterObject character = game.Content.Load<CharacterObject>(@"Character\SteroydData");

                // A frame is 96 by 128 pixels. The 384-pixel sheet holds 384 / 96 = 4 frames side
                // by side.
                Assert.Equal(96, character.Sprite.Width);
                Assert.Equal(128, character.Sprite.Height);
                Assert.Equal(384, character.Sprite.Texture.Width);
            }
        }

        [Fact]
        public void SpritesScaleFromTheirTileAndFadeOnFromTheirAlpha()
        {
            // A sheet 256 wide cut into tiles 64 wide: scale 1 is one tile.
            Sprite sprite = new Sprite(null, 256, 64);
            sprite.TileWidth = 64;
            sprite.ScaleX = 0.5f;
            // The width is the tile width times ScaleX, not the sheet width times ScaleX: 64 * 0.5
            // = 32.
            Assert.Equal(32, sprite.Width);
            sprite.ScaleX = 1;
            Assert.Equal(64, sprite.Width);

            sprite.Alpha = 0.5f;
            sprite.Alpha -= 0.25f;
            // The alpha ends at 0.5 - 0.25 = 0.25, and 0.25 * 255 is about 64. The range allows
            // for rounding.
            Assert.InRange(sprite.ColorFilter.A, 60, 66);
        }

        [Fact]
        public void SpriteArraysLayOutCopyScaleAndFadeTheirOwnSprites()
        {
            SpriteArray array = new SpriteArray(new[] { new Sprite(null, 10, 20), new Sprite(null, 20, 20) });
            array.X = 100;
            array.Invert();
            // After Invert, the 20-wide sprite comes first at the array's X of 100, and the
            // 10-wide sprite follows at 100 + 20 = 120.
            Assert.Equal((100, 20), (array[0].X, array[0].Width));
            Assert.Equal(120, array[1].X);

            array.Distance = 5;
            SpriteArray copy = new SpriteArray(array);
            Assert.Equal((array.Width, array.Height, 5), (copy.Width, copy.Height, copy.Distance));
            // In the copy, the second sprite starts at 25, which is the first sprite's width of 20
            // plus the distance of 5, counted from X 0.
            Assert.Equal(25, copy[1].X);

            // Halving twice in a row keeps half, the distances unscaled.
            copy.Width = 25;
            copy.Width = 25;
            // The sprites are halved from 20 and 10 to 10 and 5. Assigning the same width a second
            // time does not scale them again.
            Assert.Equal((25, 10, 5), (copy.Width, copy[0].Width, copy[1].Width));
            copy.Height = 10;
            copy.Height = 10;
            Assert.Equal(10, copy.Height);

            copy.Alpha = 0.5f;
            // The alpha is checked with a tolerance because it is a float.
            Assert.InRange(copy.Alpha, 0.49f, 0.51f);

            // The clone moves and scales without touching the original: array[0] stays at 100 and
            // 20 wide, while clone[0] moves to 0 and becomes 20 * 0.5 = 10 wide.
            SpriteArray clone = (SpriteArray)array.Clone();
            clone.X = 0;
            clone.ScaleX = 0.5f;
            Assert.Equal((100, 20), (array[0].X, array[0].Width));
            Assert.Equal((0, 10), (clone[0].X, clone[0].Width));
        }

        [Fact]
        public void CollisionControlFindsOverlapsWithNoCornerInside()
        {
            CollisionControl control = new CollisionControl();
            Sprite small = new Sprite(null, 5, 5) { X = 10, Y = 10 };
            Sprite large = new Sprite(null, 50, 50);
            // The across sprite covers x -20 to 80 and y 20 to 30. The upright sprite covers x 20
            // to 30 and y -20 to 80. They cross in a plus shape, so neither has a corner inside
            // the other, yet they share the square from 20 to 30.
            Sprite across = new Sprite(null, 100, 10) { X = -20, Y = 20 };
            Sprite upright = new Sprite(null, 10, 100) { X = 20, Y = -20 };
            // Apart spans 80 to 85, which does not overlap small's span of 10 to 15 on either
            // axis.
            Sprite apart = new Sprite(null, 5, 5) { X = 80, Y = 80 };

            Assert.True(control.Collision(small, large));
            Assert.True(control.Collision(across, upright));
            Assert.False(control.Collision(small, apart));
            // The rectangles repeat the bounds of large, upright and apart, so the rectangle test
            // must match the sprite-to-sprite results above.
            Assert.True(control.CollisionRectangle(small, new Rectangle(0, 0, 50, 50)));
            Assert.True(control.CollisionRectangle(across, new Rectangle(20, -20, 10, 100)));
            Assert.False(control.CollisionRectangle(small, new Rectangle(80, 80, 5, 5)));
        }

        [Fact]
        public void CharactersStepWhileLiftedAndFinishEachAnimationOnce()
        {
            Polygon feet = new Polygon(new[] { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 5), new Vector2(0, 5) });
            CollisionObjectWithShadow box = new CollisionObjectWithShadow(new Sprite(null, 32, 32), new Sprite(null, 32, 8), feet, 10);
            box.Y = 100;
            box.Z = 20;
            box.Y += 5;
            // The sprite stays Z above the object's Y: 105 - 20 = 85. Changing Y while the object
            // is lifted keeps that lift.
            Assert.Equal((105, 85), (box.Y, box.Sprite.Y));

            AnimatedCharacter character = new AnimatedCharacter(new Sprite(null, 32, 32), new Sprite(null, 32, 8), feet, new Polygon(feet), 10, 4, 600,
                new[] { new AnimationData("run", 0, 0, 1, 10), new AnimationData("jump", 1, 0, 1, 10) });
            int finished = 0;
            character.AnimationFinished += () => finished++;
            // One update runs under the first animation before the switch to jump.
            character.Update(Harness.Frame);
            character.SetAnimation("jump");
            // The loop stops at the first finish. Up to 60 frames give that finish time to arrive.
            for (int i = 0; i < 60 && finished == 0; i++)
                character.Update(Harness.Frame);
            // Exactly one AnimationFinished event is raised for the jump.
            Assert.Equal(1, finished);
        }

        [Fact]
        public void AReusedMapObjectGetsBackItsTypeAndItsLoop()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                ExtendedCollisionObject mover = new ExtendedCollisionObject(Plain(game.GraphicsDevice, 64, 32, Color.Red),
                    new[] { new Vector2(0, 0), new Vector2(32, 0), new Vector2(32, 32) }, 10);
                mover.Type = "moverX";
                mover.Attribute = new float[] { -2 };
                // AnimationDatas, AnimationDuration and AnimationSoundName are parallel lists,
                // each with one entry per animation: spin and destroyed.
                mover.AnimationDatas = new System.Collections.Generic.List<AnimationData> { new AnimationData("spin", 0, 0, 1, 10), new AnimationData("destroyed", 0, 1, 1, 0) };
                mover.AnimationDuration = new System.Collections.Generic.List<float> { 0, 0 };
                mover.AnimationSoundName.AddRange(new[] { "none", "none" });
                // ExtraActivated fires while the spin animation, named as ExtraActivator, is
                // running.
                mover.ExtraActivator = "spin";
                int extras = 0;
                mover.ExtraActivated += (reference, position) => extras++;
                mover.Initialize(game);

                for (int i = 0; i < 30; i++)
                    mover.Update(Harness.Frame, 0);
                Assert.True(extras > 0);
                mover.PlayCrash();
                // PlayCrash replaces the object's Type with destroyed.
                Assert.Equal("destroyed", mover.Type);

                // ReInitialize must restore the moverX type and the spin loop; otherwise the
                // object would neither move nor raise extras again.
                mover.ReInitialize(500);
                int x = mover.X, before = extras;
                for (int i = 0; i < 30; i++)
                    mover.Update(Harness.Frame, 0);
                // Thirty frames at the Attribute speed of -2 move the object 60 to the left.
                Assert.Equal(x - 60, mover.X);
                Assert.True(extras > before);
            }
        }

        /// <summary>
        /// A MenuBase with one page per name, each page holding one button of the same name. This
        /// lets the page bookkeeping be checked through the protected _pages and _activePage.
        /// </summary>
        class Menu : MenuBase
        {
            public Menu(SpriteFont font, params string[] pages) : base(PlayerIndex.One)
            {
                // Calling DiscardControlls in the constructor stops the menu from listening to the
                // pad, so only direct calls change it.
                DiscardControlls();
                foreach (string page in pages)
                {
                    AddMenuPage(new MenuPage(page));
                    _pages[_pages.Count - 1].AddButton(new StringButton(page, Vector2.Zero, font, page));
                }
            }

            public string Page
            {
                get { return _pages[_activePage].Name; }
            }

            /// <summary>
            /// An empty override: input is never read, and pages change only through the calls the
            /// test makes.
            /// </summary>
            public override void UpdateControlls(Microsoft.Xna.Framework.Input.GamePadState padState)
            {
            }
        }

        [Fact]
        public void MenusKeepTheirPagesAndButtonsInStepWhenSomeGo()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                SpriteFont font = game.Content.Load<SpriteFont>(@"Font\CrystalFont");

                // Shown B after C; C goes, then A: B stays shown, with nothing left behind it.
                Menu menu = new Menu(font, "A", "B", "C");
                menu.SwitchPage("C", null);
                menu.SwitchPage("B", null);
                // C is removed while B is shown. The draws check that removing pages around the
                // active page leaves it valid to draw.
                menu.RemoveMenuPage("C");
                menu.Draw(Harness.Frame, batch);
                menu.RemoveMenuPage("A");
                Assert.Equal("B", menu.Page);
                menu.Draw(Harness.Frame, batch);

                // A second button of the same name is refused whole.
                menu.AddMenuPage(new MenuPage("D"));
                menu.LinkMenuPage("D", "B", new StringButton("Back", Vector2.Zero, font, "BACK"));
                menu.LinkMenuPage("B", "D", new StringButton("Go", Vector2.Zero, font, "GO"));
                StringButton again = new StringButton("Go", Vector2.Zero, font, "AGAIN");
                Assert.Throws<System.ArgumentException>(() => menu.LinkMenuPage("B", "D", again));
                again.State = EButtonState.Pressed;
                // Pressing the refused button does nothing, so neither a link nor a page switch
                // was kept from the failed call.
                Assert.Equal("B", menu.Page);

                // A page without a cursor; the selection stays on its button or the new last one.
                MenuPage page = new MenuPage("E");
                foreach (string name in new[] { "X", "Y", "Z" })
                    page.AddButton(new AnchoredStringButton(name, new Vector2(0, name[0] * 10), font, name, Vector2.Zero));
                // Two Downs take the selection from X to Z.
                page.Down();
                page.Down();
                page.RemoveButton("X");
                // Removing X, which comes before the selection, leaves the selection on Z.
                Assert.Equal("Z", page.NameOfButton());
                page.RemoveButton("Z");
                // Removing the selected last button moves the selection to Y, the new last button.
                Assert.Equal("Y", page.NameOfButton());
                page.DrawButtons(batch);

                // A repeating bar may start full.
                Assert.Equal("5", new SpriteSwitch("S", Vector2.Zero, font, "S", Vector2.Zero, null, null, 5, 5, true).ActiveState());
            }
        }
    }
}
