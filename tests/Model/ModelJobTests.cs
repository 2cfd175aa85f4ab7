/*
 * Tests for building object models, object records, particles and on-screen text, all run against
 * shared static game state. The constructor resets that state before each fact. `New` makes a
 * record filled with defaults. `Load` puts the record at index `NofObjects` and builds its model,
 * so the object indices each test asserts are predictable. The `Globals` collection keeps these
 * facts from running alongside other classes that touch the same globals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BlitzEngine;
using QuaveRia;
using Xunit;
using static QuaveRia.ObjectsWOITypeDefine;

namespace Tests.Model
{
    // The jobs of the QuaveRia library, with the globals set up as Preload.PreloadModels leaves them.
    [Collection("Globals")]
    public class ModelJobTests
    {
        /// <summary>
        /// xUnit builds a new instance for every fact, so this runs before each one; clearing
        /// `GameObjects` and zeroing `NofObjects` makes every test start at object index 0.
        /// </summary>
        public ModelJobTests()
        {
            GlobalDefines.IsPlayer = true;
            GlobalDefines.WAEpisode = Episodes.No_WA;
            GlobalDefines.CameraZoomLevel = 1;
            GlobalDefines.Widescreen = false;
            GlobalDefines.LevelCamera = Blitz3D.CreateCamera();
            GlobalGraphics.PopulateGlobalGraphics(1);
            GlobalGraphics.ReloadColorTextures();
            NofObjects = 0;
            GameObjects.Clear();
        }

        static WOI New(string name)
        {
            var woi = new WOI();
            ObjectsWOIType.FillObjectWithDefaults(woi);
            woi.ModelName = name;
            if (name == "!Player") woi.TextureName = "!T001c";
            // These names get `ObjData[0] = 1` before any model is built from the record.
            if (name == "!Stinker" || name == "!NPC") woi.ObjData[0] = 1;
            return woi;
        }

        // as ObjectsCore.AddObject places a loaded record before its model is built
        static int Load(WOI woi)
        {
            // The record lands at index `NofObjects`, overwriting a leftover entry when the list
            // is already longer and appending otherwise; `NofObjects` itself is not advanced here.
            if (NofObjects < GameObjects.Count) GameObjects[NofObjects] = woi; else GameObjects.Add(woi);
            return MeshControl.CreateObjectModel(woi, true);
        }

        [Fact]
        public void EveryRegisteredNameBuildsItsModel()
        {
            // The private static `_models` dictionary is read by reflection so that every
            // registered name gets built.
            var registry = (IDictionary<string, QuaveRia.Model.ObjectModel>)typeof(ModelRegistry)
                .GetField("_models", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal(95, ModelRegistry.Count);
            for (int i = 0; i < GlobalGraphicsDefine.ObstacleMesh.Length; i++) Blitz3D.NameEntity(Blitz3D.CreatePivot(GlobalGraphicsDefine.ObstacleMesh[i]), "o" + i);

            foreach (string name in registry.Keys.Concat(new[] { "!Obstacle23" }).ToList())
            {
                var woi = New(name);
                int before = NofObjects;
                // "Self" names must return -1 and add two objects: the record's own slot and a
                // "!Shadow" at before + 1 whose Parent is before. "Dropped" names return -1 and
                // must leave `Entity` null. Every other name returns 0.
                bool self = name == "!Player" || name == "!Stinker" || name == "!NPC", dropped = name == "!Hat" || name == "!Shadow";
                Assert.True(Load(woi) == (self || dropped ? -1 : 0), name);
                Assert.True(dropped == (woi.Entity == null), name);
                Assert.True(NofObjects == (self ? before + 2 : before), name);
                if (self) Assert.True(GameObjects[before + 1].ModelName == "!Shadow" && GameObjects[before + 1].Parent == before, name);
                if (name.StartsWith("!Obstacle")) Assert.NotNull(Blitz3D.FindChild(woi.Entity, "o" + name.Substring(9)));
            }

            // an unknown name is a custom model, loaded once into the cache
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".b3d");
            // Loading the same unknown path twice must add one cache entry. Its name is stored at
            // index cached + 1, so with cached 0 the path sits in slot 1.
            File.WriteAllText(file, "");
            int cached = GlobalGraphicsDefine.NofCustomMeshes;
            var custom = New(file);
            Assert.True(Load(custom) == 0 && Load(New(file)) == 0 && custom.Entity != null);
            File.Delete(file);
            Assert.Equal(cached + 1, GlobalGraphicsDefine.NofCustomMeshes);
            Assert.Equal(file, GlobalGraphicsDefine.CustomModelName[cached + 1]);
        }

        [Fact]
        public void StinkerGetsAccessoriesAndShadowAsChildObjects()
        {
            int o = ObjectsWOIType.CreateNewObject();
            var player = GameObjects[o];
            player.ModelName = "!Player";
            MeshControl.CreateStinkerModel(player, 0.04f, 0.035f, 0.03f, "!T001c002B0 101A0");

            Entity bone = Blitz3D.FindChild(player.Entity, "hat_bone");
            Assert.NotNull(bone);
            // The expected layout is the player at o, two hats at o+1 and o+2, and the shadow at
            // o+3; with o = 0 that gives `NofObjects` 4.
            Assert.Equal(o + 4, NofObjects);
            Assert.Equal(o + 1, player.Child);
            foreach (var acc in GameObjects.Skip(o + 1).Take(2))
            {
                Assert.True(acc.ModelName == "!Hat" && acc.ObjType == 100 && acc.Parent == o && acc.Entity != null);
                // Each hat's `ObjData[0]` holds the bone's native pointer cut to an int.
                Assert.Equal((int)(IntPtr)bone.Pointer, acc.ObjData[0]);
            }
            var shadow = GameObjects[o + 3];
            Assert.True(shadow.ModelName == "!Shadow" && shadow.ObjType == 101 && shadow.Parent == o);
            // Blitz3D numbers surfaces from 1 and vertices from 0; four vertices make the shadow a
            // single quad.
            Surface s = Blitz3D.GetSurface(shadow.Entity, 1);
            Assert.Equal(4, Blitz3D.CountVertices(s));
            Assert.Equal(0.49f * 0.075f * 11.6f, Blitz3D.VertexX(s, 1), 4);
        }

        [Fact]
        public void ObjectRecordReadsBackEqual()
        {
            var written = New("!Button");
            // Each field gets a value from its position n: ints n*7-300 (the first is -293),
            // floats n*1.25, bools flipped, strings tagged with name and n. A field that is
            // swapped or skipped by the round trip then shows up as a mismatch.
            var fields = typeof(WOI).GetFields().Where(f => f.Name != "Exists").ToList();
            int n = 0;
            foreach (var f in fields)
            {
                n++;
                if (f.FieldType == typeof(int)) f.SetValue(written, n * 7 - 300);
                if (f.FieldType == typeof(float)) f.SetValue(written, n * 1.25f);
                if (f.FieldType == typeof(bool)) f.SetValue(written, !(bool)f.GetValue(written));
                if (f.FieldType == typeof(string)) f.SetValue(written, f.Name + " x/" + n);
            }
            // The arrays are filled separately because the field loop only sets scalar fields.
            for (int i = 0; i <= 9; i++) written.ObjData[i] = 100 + i;
            for (int i = 0; i <= 3; i++) written.TextData[i] = "text " + i;

            var stream = new MemoryStream();
            new BinaryWriter(stream).WriteObject(written);
            stream.Position = 0;
            var read = New("");
            new BinaryReader(stream).FillObject(read);

            // Reading must consume exactly the bytes that were written.
            Assert.Equal(stream.Length, stream.Position);
            foreach (var f in fields.Where(f => f.FieldType.IsPrimitive || f.FieldType == typeof(string)))
                Assert.True(Equals(f.GetValue(written), f.GetValue(read)), f.Name);
            Assert.Equal(written.ObjData, read.ObjData);
            Assert.Equal(written.TextData, read.TextData);
        }

        [Fact]
        public void ParticlesLiveMoveAndDie()
        {
            Particles.ResetParticles("Data/Graphics/particles.bmp");
            Particles.AddParticle(0, 1, 2, 3, 0, 1, 0.5f, 0, 0, 0, 0, 0, 0, 0, 2);
            Particles.AddParticle(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0);

            // One step moves the first particle's x to 1.5.
            Particles.ControlParticles();
            Assert.Equal(1.5f, Particles.Particles1[0].x);
            Particles.RenderParticles();
            Surface s = ParticlesDefine.ParticleSurface;
            // Four vertices per live particle; the first quad's X values average to the particle's
            // x, so it is centred on it.
            Assert.Equal(8, Blitz3D.CountVertices(s));
            Assert.Equal(1.5f, Enumerable.Range(0, 4).Average(v => Blitz3D.VertexX(s, v)), 4);

            // After a second step one of the two particles has died, and the count and the list
            // shrink together.
            Particles.ControlParticles();
            Assert.Single(Particles.Particles1);
            Assert.Equal(1, ParticlesDefine.NofParticles);
            Particles.RenderParticles();
            // The surface is rebuilt on each render, so only the survivor's four vertices remain.
            Assert.Equal(4, Blitz3D.CountVertices(s));
        }

        [Fact]
        public void TextBecomesLetterQuads()
        {
            Particles.ResetText("Data/Graphics/font.bmp");
            Particles.DisplayText("AB", 0, 0, 1, 1, 255, 255, 255);
            // 'A' and 'B' become consecutive texture indices.
            Assert.Equal(new[] { 33, 34 }, Particles.Letters.Select(l => l.texture));

            // Rendering writes four vertices per letter, then empties the queue.
            Particles.RenderLetters();
            Assert.Equal(8, Blitz3D.CountVertices(ParticlesDefine.TextSurface));
            Assert.Empty(Particles.Letters);
        }
    }
}
