/*
 * Static shared state for particle and text drawing: NofParticles and NofParticles2, each with its
 * own mesh and surface, one particle texture, and a text mesh, surface and texture. The
 * saved-corner arrays hold 360 entries each, so a roll must be brought into 0..359 before it
 * indexes them.
 */
using BlitzEngine;

namespace QuaveRia
{
    public static class ParticlesDefine
    {
        public static int NofParticles;
        public static int NofParticles2;
        public static Entity ParticleMesh;
        public static Entity ParticleMesh2;
        public static Surface ParticleSurface;
        public static Surface ParticleSurface2;
        public static Texture ParticleTexture;

        public static Entity TextMesh;
        public static Surface TextSurface;
        public static Texture TextTexture;

        // Camera rotation the quad corners below were computed for, and the corners for each roll angle 0..359
        public static float SavedTFormedPitch;
        public static float SavedTFormedYaw;
        public static float SavedTFormedRoll;
        public static float[] SavedTFormedX1 = new float[360];
        public static float[] SavedTFormedY1 = new float[360];
        public static float[] SavedTFormedZ1 = new float[360];
        public static float[] SavedTFormedX2 = new float[360];
        public static float[] SavedTFormedY2 = new float[360];
        public static float[] SavedTFormedZ2 = new float[360];
    }
}
