/*
 * Loads the shared template meshes and textures into GlobalGraphicsDefine's fields, which using
 * static imports so the bare names below are those fields, and builds the 32 solid object colours.
 * Each load goes through Content, so an encrypted .wdf copy is used when present.
 * PopulateGlobalGraphics must run before objects copy a template, and ReloadColorTextures before
 * GetColorTexture, which otherwise returns null.
 */
using BlitzEngine;
using static QuaveRia.GlobalGraphicsDefine;

namespace QuaveRia
{
    public static class GlobalGraphics
    {
        // The 32 object colours: 8 hues in 4 shades
        private static readonly int[,] BaseColor =
        {
            { 255, 0, 0 }, { 255, 128, 0 }, { 255, 255, 0 }, { 0, 255, 0 },
            { 0, 255, 255 }, { 0, 0, 255 }, { 255, 0, 255 }, { 255, 255, 255 }
        };

        /// <summary>
        /// 32×32 twins of GlobalGraphicsDefine.ColorTexture, which holds the 64×64 ones;
        /// ReloadColorTextures sets both at the same index.
        /// </summary>
        private static readonly Texture[] ColorTexture32 = new Texture[32];

        public static void PopulateGlobalGraphics(int mode)
        {
            // Template meshes
            AutodoorMesh = LoadTemplate("Data/Models/autodoor/autodoor.3ds");
            BarrelMesh = LoadTemplate("Data/Models/barrel/barrel.3ds");
            BowlerMesh = LoadTemplate("Data/Models/bowler/bowler.3ds");
            BurstFlowerMesh = LoadTemplate("Data/Models/burstflower/burstflower.3ds");
            BusterflyMesh = LoadTemplate("Data/Models/busterfly/busterfly.md2");
            CageMesh = LoadTemplate("Data/Models/cage/cage.3ds");
            ChomperMesh = LoadTemplate("Data/Models/chomper/chomper.md2");
            CoinMesh = LoadTemplate("Data/Models/coin/coin.3ds");
            CrabMesh = LoadTemplate("Data/Models/crab/crab.md2");
            CrystalMesh = LoadTemplate("Data/Models/crystal/crystal.3ds");
            DoorMesh = LoadTemplate("Data/Models/houses/door.3ds");
            Fence1Mesh = LoadTemplate("Data/Models/fence/fence1.3ds");
            Fence2Mesh = LoadTemplate("Data/Models/fence/fence2.3ds");
            FencePostMesh = LoadTemplate("Data/Models/fence/fencepost.3ds");
            FireFlowerMesh = LoadTemplate("Data/Models/fireflower/fireflower.md2");
            FountainMesh = LoadTemplate("Data/Models/fountain/fountain.3ds");
            GemMesh = LoadTemplate("Data/Models/gem/gem.3ds");
            GhostMesh = LoadTemplate("Data/Models/ghost/ghost.3ds");
            KaboomMesh = LoadTemplate("Data/Models/kaboom/kaboom.md2");
            // Child count 0: if neither the key model nor its .wdf copy exists, a bare hidden quad
            // stands in.
            KeyMesh = LoadTemplate("Data/Models/keys/key.3ds", 0);
            LurkerMesh = LoadTemplate("Data/Models/lurker/lurker.3ds");
            MagicTurretMesh = LoadTemplate("Data/Models/turret/turret.3ds");
            MothershipMesh = LoadTemplate("Data/Models/mothership/mothership.3ds");
            PortalWarpMesh = LoadTemplate("Data/Models/portalwarp/portalwarp.3ds");
            PrismMesh = LoadTemplate("Data/Models/prism/prism.3ds");
            RetroBoxMesh = LoadTemplate("Data/Models/retro/box.3ds");
            RetroCoilyMesh = LoadTemplate("Data/Models/retro/coily.3ds");
            RetroScougeMesh = LoadTemplate("Data/Models/retro/scouge.3ds");
            RetroUfoMesh = LoadTemplate("Data/Models/retro/ufo.3ds");
            RetroZBotMesh = LoadTemplate("Data/Models/retro/zbot.3ds");
            RubberDuckyMesh = LoadTemplate("Data/Models/rubberducky/rubberducky.3ds");
            ScritterMesh = LoadTemplate("Data/Models/scritter/scritter.3ds");
            Square = LoadTemplate("Data/Models/Squares/square.3ds", 0);
            StarGateMesh = LoadTemplate("Data/Models/stargate/stargate.3ds");
            StarMesh = LoadTemplate("Data/Models/star/star.3ds");
            StinkerMesh = LoadTemplate("Data/Models/stinker/stinker.b3d", 3);
            // Ensures a child named hat_bone exists: when the model has none, an empty pivot is
            // made under its third child and given that name, so a FindChild lookup for it
            // succeeds afterwards.
            if (Blitz3D.FindChild(StinkerMesh, "hat_bone") == null)
            {
                Blitz3D.NameEntity(Blitz3D.CreatePivot(Blitz3D.GetChild(StinkerMesh, 3)), "hat_bone");
            }
            StinkerWeeMesh = LoadTemplate("Data/Models/stinker/weestinker.md2");
            TentacleMesh = LoadTemplate("Data/Models/tentacle/tentacle.b3d", 3);
            ThwartMesh = LoadTemplate("Data/Models/thwart/thwart.md2");
            TrollMesh = LoadTemplate("Data/Models/troll/troll.md2");
            TurtleMesh = LoadTemplate("Data/Models/turtle/turtle.md2");
            WeeBotMesh = LoadTemplate("Data/Models/weebot/weebot.3ds");
            WraithMesh = LoadTemplate("Data/Models/wraith/wraith.3ds");
            // The bound is the array length, 100, so obstacle00 to obstacle99 are looked for;
            // ToString("00") pads, so i = 7 loads obstacle07.3ds and obstacle07.jpg.
            for (var i = 0; i < ObstacleMesh.Length; i++)
            {
                ObstacleMesh[i] = LoadTemplate("Data/Models/obstacles/obstacle" + i.ToString("00") + ".3ds");
                ObstacleTexture[i] = Content.MyLoadTexture("Data/Models/obstacles/obstacle" + i.ToString("00") + ".jpg");
            }
            for (var i = 0; i < SignMesh.Length; i++)
            {
                // Sign names are not padded: sign0.3ds to sign9.3ds, each with a .jpg of the same
                // number in SignTexture.
                SignMesh[i] = LoadTemplate("Data/Models/signs/sign" + i + ".3ds");
                SignTexture[i] = Content.MyLoadTexture("Data/Models/signs/sign" + i + ".jpg");
            }

            // Textures
            BarrelTexture2 = Content.MyLoadTexture("Data/Models/barrel/barrel2.jpg");
            BarrelTexture3 = Content.MyLoadTexture("Data/Models/barrel/barrel3.jpg");
            // Flag 4 instead of MyLoadTexture's default 1 marks a Blitz3D masked texture; every
            // .bmp here gets it except firetrap.bmp.
            ButtonTexture = Content.MyLoadTexture("Data/Models/buttons/buttons.bmp", 4);
            CageTexture = Content.MyLoadTexture("Data/Models/cage/cage.bmp", 4);
            CloudTexture = Content.MyLoadTexture("Data/Models/cloud/cloud.bmp", 4);
            FenceTexture = Content.MyLoadTexture("Data/Models/fence/fence.bmp", 4);
            FireTrapTexture = Content.MyLoadTexture("Data/Models/Squares/firetrap.bmp");
            FloingTexture = Content.MyLoadTexture("Data/Models/floing/floing.jpg");
            GateTexture = Content.MyLoadTexture("Data/Models/gates/gate.bmp", 4);
            GloveTex = Content.MyLoadTexture("Data/Models/gloves/glove.bmp", 4);
            GoldStarTexture = Content.MyLoadTexture("Data/Models/star/goldstar.jpg");
            KaboomTextureSquint = Content.MyLoadTexture("Data/Models/kaboom/kaboomsquint.jpg");
            MagicTurretTexture = Content.MyLoadTexture("Data/Models/turret/turret.jpg");
            PlasmaTexture = Content.MyLoadTexture("Data/Graphics/plasma.jpg");
            PrismTexture = Content.MyLoadTexture("Data/Models/prism/prism.jpg");
            PushbotTexture = Content.MyLoadTexture("Data/Models/pushbot/pushbot.bmp", 4);
            RainbowTexture = Content.MyLoadTexture("Data/Graphics/rainbow.jpg");
            RainbowTexture2 = Content.MyLoadTexture("Data/Graphics/rainbow2.jpg");
            ShadowTexture = Content.MyLoadTexture("Data/Graphics/shadow.jpg");
            SkyMachineMapTexture = Content.MyLoadTexture("Data/Graphics/skymachinemap.jpg");
            SpringTexture = Content.MyLoadTexture("Data/Models/bridges/spring.jpg");
            StarTexture = Content.MyLoadTexture("Data/Models/star/star.jpg");
            StepStoneTexture = Content.MyLoadTexture("Data/Models/bridges/steppingstone.jpg");
            StinkerSmokedTexture = Content.MyLoadTexture("Data/Models/stinker/smoked.jpg");
            TeleporterTexture = Content.MyLoadTexture("Data/Models/teleport/teleporter.jpg");
            TentacleReverseTexture = Content.MyLoadTexture("Data/Models/tentacle/tentaclereverse.jpg");
            TokenCoinTexture = Content.MyLoadTexture("Data/Models/coin/token.jpg");
            TransporterTexture = Content.MyLoadTexture("Data/Models/transporter/transporter.jpg");
            VoidTexture = Content.MyLoadTexture("Data/Models/void/void.jpg");
            WindmillTexture = Content.MyLoadTexture("Data/Models/houses/windmill.jpg");
            // LoadTextures appends the index and .jpg, loading as many files as the array holds;
            // the two-slot CottageTexture gets cottage0.jpg and cottage1.jpg.
            LoadTextures(CottageTexture, "Data/Models/houses/cottage");
            LoadTextures(DoorTexture, "Data/Models/houses/door");
            LoadTextures(HouseTexture, "Data/Models/houses/townhouse");
            LoadTextures(KaboomTexture, "Data/Models/kaboom/kaboom");
            LoadTextures(KeyCardTexture, "Data/Models/keys/keycard");
            LoadTextures(MushroomTex, "Data/Models/obstacles/mushroom");
            LoadTextures(ScritterTexture, "Data/Models/scritter/scritter");
            LoadTextures(SteppingStoneTexture, "Data/Models/bridges/steppingstone");
            LoadTextures(StinkerWeeTexture, "Data/Models/stinker/weestinker");
            LoadTextures(StinkerWeeTextureSad, "Data/Models/stinker/weestinkersad");
            LoadTextures(StinkerWeeTextureSleep, "Data/Models/stinker/weestinkersleep");
            LoadTextures(ThwartTexture, "Data/Models/thwart/thwart");
            LoadTextures(WaterFallTexture, "Data/Graphics/waterfall");
            LoadTextures(WispTexture, "Data/Models/wisp/wisp");
            // The mirror textures live in GlobalDefines but follow the same rule.
            LoadTextures(GlobalDefines.MirrorTexture, "Data/Graphics/mirror");
            for (var body = 0; body < StinkerTexture.GetLength(0); body++)
            {
                for (var look = 0; look < StinkerTexture.GetLength(1); look++)
                {
                    // Body numbers start at 1 with three digits, and looks are letters from 'a';
                    // body = 1, look = 2 loads body002c.jpg, and the 4×6 array runs from body001a
                    // to body004f.
                    StinkerTexture[body, look] = Content.MyLoadTexture("Data/Models/stinker/body" + (body + 1).ToString("000") + (char)('a' + look) + ".jpg");
                }
            }
        } // End Sub PopulateGlobalGraphics

        /// <summary>
        /// Can be called repeatedly: each existing pair is freed before its replacement is made,
        /// and the first call frees nothing because the slots are still null.
        /// </summary>
        public static void ReloadColorTextures()
        {
            for (var i = 0; i < 32; i++)
            {
                // Only the 64-pixel slot is tested; both slots are set together here, so a
                // non-null one means its 32-pixel twin exists too.
                if (ColorTexture[i] != null)
                {
                    Blitz3D.FreeTexture(ColorTexture[i]);
                    Blitz3D.FreeTexture(ColorTexture32[i]);
                }
                ColorTexture[i] = CreateColorTexture(i, 64);
                ColorTexture32[i] = CreateColorTexture(i, 32);
            }
        } // End Sub ReloadColorTextures

        public static Texture GetColorTexture(int index, int size)
        {
            // Only size 32 picks the small texture; any other size returns the 64×64 one. The
            // index must be 0 to 31.
            return size == 32 ? ColorTexture32[index] : ColorTexture[index];
        } // End Function GetColorTexture

        private static Texture CreateColorTexture(int index, int size)
        {
            // The index splits into shade = index / 8 and hue = index % 8, e.g. index 13 is shade
            // 1 of hue 5 (blue).
            var shade = index / 8;
            var color = new int[3];
            for (var c = 0; c <= 2; c++)
            {
                var value = BaseColor[index % 8, c];
                // Shade 0 keeps the base colour, 1 takes 3/5, 2 takes 3/10, and 3 moves halfway to
                // 128; with integer division, a 255 channel gives 255, 153, 76 and 191, and a 0
                // channel becomes 64 in shade 3.
                switch (shade)
                {
                    case 1:
                        value = value * 3 / 5;
                        break;
                    case 2:
                        value = value * 3 / 10;
                        break;
                    case 3:
                        value = (value + 128) / 2;
                        break;
                }
                color[c] = value;
            }

            var texture = Blitz3D.CreateTexture(size, size);
            // Draws the solid square into the texture's own buffer, then points drawing back at
            // the back buffer so later 2D drawing reaches the screen; Color stays set to this
            // shade afterwards.
            Blitz3D.SetBuffer(Blitz3D.TextureBuffer(texture));
            Blitz3D.Color(color[0], color[1], color[2]);
            Blitz3D.Rect(0, 0, size, size, true);
            Blitz3D.SetBuffer(Blitz3D.BackBuffer());
            return texture;
        }

        /// <summary>
        /// Writes into the caller's array, so the GlobalGraphicsDefine field itself is filled; an
        /// empty array loads nothing.
        /// </summary>
        private static void LoadTextures(Texture[] textures, string path)
        {
            for (var i = 0; i < textures.Length; i++)
            {
                textures[i] = Content.MyLoadTexture(path + i + ".jpg");
            }
        }

        /// <summary>
        /// Hides the loaded template so that only the copies objects make of it are drawn.
        /// </summary>
        private static Entity LoadTemplate(string path)
        {
            var mesh = Content.MyLoadMesh(path);
            Blitz3D.HideEntity(mesh);
            return mesh;
        }

        // A template whose parts the code reads back (a surface's vertices, children by number): when its art is
        // missing, a quad with that many child meshes stands in for it
        private static Entity LoadTemplate(string path, int children)
        {
            if (Content.MyFileType(path) == 1)
            {
                return LoadTemplate(path);
            }

            var mesh = Blitz3D.CreateMesh();
            var surface = Blitz3D.CreateSurface(mesh);
            Blitz3D.AddVertex(surface, -0.5f, 0.5f, 0.0f, 0.0f, 0.0f);
            Blitz3D.AddVertex(surface, 0.5f, 0.5f, 0.0f, 1.0f, 0.0f);
            Blitz3D.AddVertex(surface, -0.5f, -0.5f, 0.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(surface, 0.5f, -0.5f, 0.0f, 1.0f, 1.0f);
            // Two triangles, 0-1-2 and 2-1-3, share the 1-2 diagonal and together cover the
            // square.
            Blitz3D.AddTriangle(surface, 0, 1, 2);
            Blitz3D.AddTriangle(surface, 2, 1, 3);
            // Adds the requested number of empty child meshes parented to the quad; a count of 0
            // adds none.
            for (var i = 1; i <= children; i++)
            {
                Blitz3D.CreateMesh(mesh);
            }
            Blitz3D.HideEntity(mesh);
            return mesh;
        }
    }
}
