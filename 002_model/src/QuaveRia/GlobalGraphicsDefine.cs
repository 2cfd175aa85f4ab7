/*
 * Every field starts null and only gets a value when GlobalGraphics writes into it, so reading one
 * before PopulateGlobalGraphics, or ColorTexture before ReloadColorTextures, yields null. Array
 * sizes are load counts: GlobalGraphics loads exactly as many numbered files as each array holds,
 * so resizing an array changes which files are looked for.
 */
using BlitzEngine;

namespace QuaveRia
{
    // Template meshes (hidden; objects copy them) and textures, filled by GlobalGraphics.PopulateGlobalGraphics
    public static class GlobalGraphicsDefine
    {
        // Template meshes
        public static Entity AutodoorMesh;
        public static Entity BarrelMesh;
        public static Entity BowlerMesh;
        public static Entity BurstFlowerMesh;
        public static Entity BusterflyMesh;
        public static Entity CageMesh;
        public static Entity ChomperMesh;
        public static Entity CoinMesh;
        public static Entity CrabMesh;
        public static Entity CrystalMesh;
        public static Entity DoorMesh;
        public static Entity Fence1Mesh;
        public static Entity Fence2Mesh;
        public static Entity FencePostMesh;
        public static Entity FireFlowerMesh;
        public static Entity FountainMesh;
        public static Entity GemMesh;
        public static Entity GhostMesh;
        public static Entity KaboomMesh;
        public static Entity KeyMesh;
        public static Entity LurkerMesh;
        public static Entity MagicTurretMesh;
        public static Entity MothershipMesh;
        public static Entity PortalWarpMesh;
        public static Entity PrismMesh;
        public static Entity RetroBoxMesh;
        public static Entity RetroCoilyMesh;
        public static Entity RetroScougeMesh;
        public static Entity RetroUfoMesh;
        public static Entity RetroZBotMesh;
        public static Entity RubberDuckyMesh;
        public static Entity ScritterMesh;
        public static Entity Square;
        public static Entity StarGateMesh;
        public static Entity StarMesh;
        public static Entity StinkerMesh;
        public static Entity StinkerWeeMesh;
        public static Entity TentacleMesh;
        public static Entity ThwartMesh;
        public static Entity TrollMesh;
        public static Entity TurtleMesh;
        public static Entity WeeBotMesh;
        public static Entity WraithMesh;
        /// <summary>
        /// 100 slots map to obstacle00 to obstacle99, each mesh paired with the ObstacleTexture of
        /// the same index.
        /// </summary>
        public static Entity[] ObstacleMesh = new Entity[100];
        /// <summary>
        /// sign0 to sign9, paired with SignTexture by index.
        /// </summary>
        public static Entity[] SignMesh = new Entity[10];

        // Textures
        public static Texture BarrelTexture2;
        public static Texture BarrelTexture3;
        public static Texture ButtonTexture;
        public static Texture CageTexture;
        public static Texture CloudTexture;
        public static Texture FenceTexture;
        public static Texture FireTrapTexture;
        public static Texture FloingTexture;
        public static Texture GateTexture;
        public static Texture GloveTex;
        public static Texture GoldStarTexture;
        public static Texture KaboomTextureSquint;
        public static Texture MagicTurretTexture;
        public static Texture PlasmaTexture;
        public static Texture PrismTexture;
        public static Texture PushbotTexture;
        public static Texture RainbowTexture;
        public static Texture RainbowTexture2;
        public static Texture ShadowTexture;
        public static Texture SkyMachineMapTexture;
        public static Texture SpringTexture;
        public static Texture StarTexture;
        public static Texture StepStoneTexture;
        public static Texture StinkerSmokedTexture;
        public static Texture TeleporterTexture;
        public static Texture TentacleReverseTexture;
        public static Texture TokenCoinTexture;
        public static Texture TransporterTexture;
        public static Texture VoidTexture;
        public static Texture WindmillTexture;
        /// <summary>
        /// Filled by ReloadColorTextures, not PopulateGlobalGraphics: index = shade * 8 + hue,
        /// 64×64 pixels each; the 32×32 twins stay private to GlobalGraphics.
        /// </summary>
        public static Texture[] ColorTexture = new Texture[32];
        /// <summary>
        /// Two slots load cottage0.jpg and cottage1.jpg; the same index-suffix rule names the files
        /// of every array below that LoadTextures fills.
        /// </summary>
        public static Texture[] CottageTexture = new Texture[2];
        public static Texture[] DoorTexture = new Texture[3];
        public static Texture[] HouseTexture = new Texture[3];
        public static Texture[] KaboomTexture = new Texture[5];
        public static Texture[] KeyCardTexture = new Texture[2];
        public static Texture[] MushroomTex = new Texture[3];
        public static Texture[] ObstacleTexture = new Texture[100];
        public static Texture[] ScritterTexture = new Texture[6];
        public static Texture[] SignTexture = new Texture[10];
        public static Texture[] SteppingStoneTexture = new Texture[4];
        /// <summary>
        /// 4 bodies by 6 looks, loaded from body001a.jpg to body004f.jpg.
        /// </summary>
        public static Texture[,] StinkerTexture = new Texture[4, 6];
        public static Texture[] StinkerWeeTexture = new Texture[7];
        public static Texture[] StinkerWeeTextureSad = new Texture[7];
        public static Texture[] StinkerWeeTextureSleep = new Texture[7];
        public static Texture[] ThwartTexture = new Texture[8];
        public static Texture[] WaterFallTexture = new Texture[3];
        public static Texture[] WispTexture = new Texture[10];

        // Custom models and textures of the levels, loaded once (entries 1..N)
        public static int NofCustomMeshes;
        /// <summary>
        /// 1001 slots, so numbering from 1 can reach 1000 with index 0 left over; the same holds
        /// for the arrays below.
        /// </summary>
        public static string[] CustomModelName = new string[1001];
        public static Entity[] CustomModelMesh = new Entity[1001];
        public static int NofCustomTextures;
        public static string[] CustomTextureName = new string[1001];
        public static Texture[] CustomTexture = new Texture[1001];
        public static Texture[] CustomTextureMask = new Texture[1001];
    }
}
