/*
 * Keeps three lists of moving textured quads (particles on an unparented mesh, particles on a mesh
 * parented to LevelCamera, and text letters), and rebuilds them each frame as vertices of shared
 * single-surface meshes. The Reset methods create the meshes and empty the lists. The Add methods
 * append an item and choose an update mode from which of its rates are nonzero. The Control
 * methods step motion and count down lifetimes, and the Render methods refill each surface from
 * scratch. Orient-3 particles take their camera-facing corners from 360-entry tables that
 * ParticleFixedCameraCheck rebuilds whenever the camera's rotation changes.
 */
using System.Collections.Generic;
using BlitzEngine;

using static BlitzEngine.Blitz3D;

using static QuaveRia.ParticlesDefine;

using static QuaveRia.GlobalDefines;

using static QuaveRia.GameMath;

using static QuaveRia.Content;




namespace QuaveRia
{
    public static class Particles
    {
        /// <summary>
        /// Particles drawn into ParticleSurface on the unparented mesh; NofParticles goes up and
        /// down with each add and expiry so it tracks this list's count.
        /// </summary>
        public static List<Particle> Particles1 = new List<Particle>();
        /// <summary>
        /// Particles drawn into ParticleSurface2, whose mesh is a child of LevelCamera;
        /// NofParticles2 tracks this list's count the same way.
        /// </summary>
        public static List<Particle2> Particles2 = new List<Particle2>();
        /// <summary>
        /// Letters waiting for RenderLetters, which empties the list after drawing them.
        /// </summary>
        public static List<Letter> Letters = new List<Letter>();



        /// <summary>
        /// Frees any existing particle meshes, empties both lists and builds fresh meshes.
        /// LevelCamera must already exist because the second mesh is parented to it.
        /// ParticleTexture must already be set because it is applied to both meshes here.
        /// </summary>
        public static void ResetParticles(string texfile)
        {
            if (ParticlesDefine.ParticleMesh != null) { FreeEntity(ParticlesDefine.ParticleMesh); ParticlesDefine.ParticleMesh = null; } //Free previous particle mesh if exists
            if (ParticlesDefine.ParticleMesh2 != null) { FreeEntity(ParticlesDefine.ParticleMesh2); ParticlesDefine.ParticleMesh2 = null; } //Free previous particle mesh if exists
            
            ParticlesDefine.NofParticles = 0;
            Particles1.Clear();
            ParticlesDefine.NofParticles2 = 0;
            Particles2.Clear();		//Clear particle list

            // Each mesh gets one surface that RenderParticles refills every frame, so a whole list
            // is drawn as one batch.
            ParticlesDefine.ParticleMesh = CreateMesh();
            ParticlesDefine.ParticleMesh2 = CreateMesh(LevelCamera);
            ParticlesDefine.ParticleSurface = CreateSurface(ParticlesDefine.ParticleMesh);
            ParticlesDefine.ParticleSurface2 = CreateSurface(ParticlesDefine.ParticleMesh2);
            // FX 35 is flags 1+2+32: full-bright, per-vertex colour and forced alpha, which the
            // alpha fade in RenderParticles depends on. Blend 3 is additive.
            EntityFX(ParticlesDefine.ParticleMesh, 35);
            EntityBlend(ParticlesDefine.ParticleMesh, 3);
            EntityTexture(ParticlesDefine.ParticleMesh, ParticlesDefine.ParticleTexture);
            EntityFX(ParticlesDefine.ParticleMesh2, 35);
            EntityBlend(ParticlesDefine.ParticleMesh2, 3);
            EntityTexture(ParticlesDefine.ParticleMesh2, ParticlesDefine.ParticleTexture);
            // Gives the camera-attached mesh a draw order of -100, distinct from the -20 that
            // ResetText gives the text mesh.
            EntityOrder(ParticlesDefine.ParticleMesh2, -100);


            // Forces the cached pitch to differ from the camera's, so the check below rebuilds the
            // orient-3 tables for the current view.
            ParticlesDefine.SavedTFormedPitch = -9838993;
            ParticleFixedCameraCheck();
        } //ResetParticles




        /// <summary>
        /// Queues a particle for the unparented mesh. size is the full width; it is stored halved
        /// because rendering adds and subtracts it around the centre. d* are per-update rates and
        /// dd* are per-update changes to the velocity. A lifeSpan of 0 or less never expires and is
        /// drawn without its tint. orient picks the quad layout in RenderParticles.
        /// </summary>
        public static void AddParticle(int tex, float x, float y, float z, float angle, float size, float dx, float dy, float dz, float dangle, float dsize, float ddx, float ddy, float ddz, int lifeSpan, int orient = 3, int red=255, int green=255, int blue=255)
        {
            Particle p = new Particle();

            p.texture         = tex;
            p.x               = x;
            p.y               = y;
            p.z               = z;
            p.angle           = angle;
            p.size            = size / 2.0f;
            p.dx              = dx;
            p.dy              = dy;
            p.dz              = dz;
            p.dangle          = dangle;
            p.dsize           = dsize;
            p.ddx             = ddx;
            p.ddy             = ddy;
            p.ddz             = ddz;
            p.lifeSpan        = lifeSpan;
            // timer counts down from lifeSpan and drives both removal and the alpha fade.
            p.timer           = lifeSpan;
            p.Orient          = orient;
            p.red             = red;
            p.green           = green;
            p.blue            = blue;
	
	        // change tells ControlParticles what to update: 0 nothing, 1 position, 2 velocity then
	        // position, 3 position plus angle/size, 4 all of these, 5 angle/size only. Example:
	        // dx=0.1, ddy=-0.01 and dsize=0.02 give 3 in the first block; the second block resets
	        // to 2 and adds 2, ending at 4.
	        p.change=0;
	        if (p.dx != 0 || p.dy != 0 || p.dz != 0)
	        {
		        p.change=1;
		        if (p.dangle != 0 || p.dsize != 0)
			        p.change=p.change+2;
	        }
	        // Acceleration overrides the velocity-only result, so a particle starting at rest
	        // under an acceleration still gets mode 2 and picks up speed.
	        if (p.ddx != 0 || p.ddy != 0 || p.ddz != 0)
	        {
		        p.change=2;
		        if (p.dangle != 0 || p.dsize != 0)
			        p.change=p.change+2;
	        }
	        // Reached only when no motion term is nonzero, so pure spin or growth gets a mode that
	        // skips the position update.
	        if (p.change == 0)
	        {
		        if (p.dangle != 0 || p.dsize != 0)
			        p.change=5;
	        }
	
	        // Count and list grow together; ControlParticles decrements the count on the same
	        // removal.
	        ParticlesDefine.NofParticles = ParticlesDefine.NofParticles + 1;
            Particles1.Add(p);
        } //AddParticle




        /// <summary>
        /// Same as AddParticle, but into Particles2 for the camera-attached mesh, and orient has no
        /// default here.
        /// </summary>
        public static void AddParticle2(int tex, float x, float y, float z, float angle, float size, float dx, float dy, float dz, float dangle, float dsize, float ddx, float ddy, float ddz, int lifeSpan, int orient, int red=255, int green=255, int blue=255)
        {
            Particle2 p = new Particle2();

            p.texture          = tex;
            p.x                = x;
            p.y                = y;
            p.z                = z;
            p.angle            = angle;
            p.size             = size / 2.0f;
            p.dx               = dx;
            p.dy               = dy;
            p.dz               = dz;
            p.dangle           = dangle;
            p.dsize            = dsize;
            p.ddx              = ddx;
            p.ddy              = ddy;
            p.ddz              = ddz;
            p.lifeSpan         = lifeSpan;
            p.timer            = lifeSpan;
            p.Orient           = orient;
            p.red              = red;
            p.green            = green;
            p.blue             = blue;
	
	        // Same 0–5 change classification as AddParticle.
	        p.change=0;
	        if (p.dx != 0 || p.dy != 0 || p.dz != 0)
	        {
		        p.change=1;
		        if (p.dangle != 0 || p.dsize != 0)
			        p.change=p.change+2;
	        }
	        if (p.ddx != 0 || p.ddy != 0 || p.ddz != 0)
	        {
		        p.change=2;
		        if (p.dangle != 0 || p.dsize != 0)
			        p.change=p.change+2;
	        }
	        if (p.change == 0)
	        {
		        if (p.dangle != 0 || p.dsize != 0)
			        p.change=5;
	        }
	
	        ParticlesDefine.NofParticles2 = ParticlesDefine.NofParticles2 + 1;
            Particles2.Add(p);
        } //AddParticle2



        /// <summary>
        /// Advances every particle in both lists by one step and expires any whose timer reaches
        /// zero. Motion is applied per call, not per unit of time, so calling this more or less
        /// often changes the apparent speed.
        /// </summary>
        public static void ControlParticles()
        {
            Particle p;


            // Walks backwards so removing the current particle leaves every not-yet-visited lower
            // index in place.
            for(int i = Particles1.Count - 1; i >= 0; i--)
            { 
                p = Particles1[i];

                switch (p.change)
                {
                    case 1:
                        {
                            p.x = p.x + p.dx;
                            p.y = p.y + p.dy;
                            p.z = p.z + p.dz;
                            break;
                        }
                    // Velocity is updated before position, so the first step already includes one
                    // acceleration. With dx=0 and ddx=0.5, x moves by 0.5, then 1.0, then 1.5.
                    case 2:
                        {
                            p.dx = p.dx + p.ddx;
                            p.dy = p.dy + p.ddy;
                            p.dz = p.dz + p.ddz;
                            p.x = p.x + p.dx;
                            p.y = p.y + p.dy;
                            p.z = p.z + p.dz;
                            break;

                        }
                    case 3:
                        {
                            p.x = p.x + p.dx;
                            p.y = p.y + p.dy;
                            p.z = p.z + p.dz;
                            p.angle = p.angle + p.dangle;
                            p.size = p.size + p.dsize;
                            break;

                        }
                    case 4:
                        {
                            p.dx = p.dx + p.ddx;
                            p.dy = p.dy + p.ddy;
                            p.dz = p.dz + p.ddz;
                            p.x = p.x + p.dx;
                            p.y = p.y + p.dy;
                            p.z = p.z + p.dz;
                            p.angle = p.angle + p.dangle;
                            p.size = p.size + p.dsize;
                            break;

                        }
                    case 5:
                        {
                            p.angle = p.angle + p.dangle;
                            p.size = p.size + p.dsize;
                            break;

                        }
                    case 0:
                        {
                            break;

                        }
                }

                // Only a positive lifeSpan counts down. With lifeSpan 60, the particle is updated
                // 60 times and removed on the 60th call, when timer reaches 0.
                if (p.lifeSpan > 0)
                {
                    p.timer = p.timer - 1;
                    if(p.timer == 0)
                    {
                        Particles1.Remove(p);
                        NofParticles = NofParticles - 1;
                    }
                }
            }

            // Second pass applies the same step and lifetime rules to Particles2, keeping
            // NofParticles2 in step.
            for (int i = Particles2.Count - 1; i >= 0; i--)
            {
                Particle2 p2 = Particles2[i];


                switch (p2.change)
                {
                    case 1:
                        {
                            p2.x = p2.x + p2.dx;
                            p2.y = p2.y + p2.dy;
                            p2.z = p2.z + p2.dz;
                            break;
                        }
                    case 2:
                        {
                            p2.dx = p2.dx + p2.ddx;
                            p2.dy = p2.dy + p2.ddy;
                            p2.dz = p2.dz + p2.ddz;
                            p2.x = p2.x + p2.dx;
                            p2.y = p2.y + p2.dy;
                            p2.z = p2.z + p2.dz;
                            break;

                        }
                    case 3:
                        {
                            p2.x = p2.x + p2.dx;
                            p2.y = p2.y + p2.dy;
                            p2.z = p2.z + p2.dz;
                            p2.angle = p2.angle + p2.dangle;
                            p2.size = p2.size + p2.dsize;
                            break;

                        }
                    case 4:
                        {
                            p2.dx = p2.dx + p2.ddx;
                            p2.dy = p2.dy + p2.ddy;
                            p2.dz = p2.dz + p2.ddz;
                            p2.x = p2.x + p2.dx;
                            p2.y = p2.y + p2.dy;
                            p2.z = p2.z + p2.dz;
                            p2.angle = p2.angle + p2.dangle;
                            p2.size = p2.size + p2.dsize;
                            break;

                        }
                    case 5:
                        {
                            p2.angle = p2.angle + p2.dangle;
                            p2.size = p2.size + p2.dsize;
                            break;

                        }
                    case 0:
                        {
                            break;

                        }
                }

                // Same expiry rule as the first pass.
                if (p2.lifeSpan > 0)
                {
                    p2.timer = p2.timer - 1;
                    if(p2.timer == 0)
                    {
                        Particles2.Remove(p2);
                        NofParticles2 = NofParticles2 - 1;
                    }
                }
            }
        } //ControlParticles







        /// <summary>
        /// Refills both particle surfaces from the current lists. Each particle gets four vertices,
        /// two triangles, UVs from an 8x8 atlas and, when it has a lifespan, a fading alpha. The
        /// corner tables are refreshed first so orient 3 matches the current camera. Two temporary
        /// pivots serve orient 0.
        /// </summary>
        public static void RenderParticles()
        {
            // Position of the particle within the current surface. Its quad uses vertex indices
            // nofPart*4 to nofPart*4+3, which relies on ClearSurface having emptied the surface so
            // numbering restarts at 0.
            int nofPart = 0;
            // Pulls UVs slightly inside each atlas cell so filtering does not sample the edge of a
            // neighbouring cell.
            float halfPixel = 0.001f;

            Entity camPivot = CreatePivot();
            Entity particlePivot = CreatePivot();

            float sX;
	
	        ParticleFixedCameraCheck();
	
            Surface s = ParticlesDefine.ParticleSurface;
            ClearSurface(s); //Clear last frame's data
            foreach (Particle particle in Particles1)
            {
		        sX=particle.size;
		        int texNr = particle.texture;
		        // The atlas cell is column texNr%8 and row texNr/8 (integer division), each 0.125
		        // wide. Example: texNr 10 gives u from 0.251 to 0.374 and v from 0.126 to 0.249.
		        float u1 = (texNr % 8 * 0.125f) + halfPixel;
                float u2 = u1 + 0.125f - 2 * halfPixel;
		        float v1 = Floor(texNr/8)*0.125f + halfPixel;
                float v2 = v1 + 0.125f - 2 * halfPixel;

		        //Quad setup, weird rotation is for keeping particles fixed to the camera plane
		        switch (particle.Orient)
                {
                    // Orient 0: camPivot is aimed at the particle's offset from the camera, so its
                    // local XY plane faces along the camera-to-particle line; it is then rolled by
                    // -angle. Transforming (-sX,sX) and (sX,sX) gives two half-diagonals, and each
                    // vertex pair is the centre plus and minus one of them.
                    case 0:
                        {
                            PositionEntity(particlePivot, particle.x - EntityX(LevelCamera), particle.y - EntityY(LevelCamera), particle.z - EntityZ(LevelCamera));
                            PointEntity(camPivot, particlePivot);
                            TurnEntity(camPivot, 0, 0, -particle.angle);

                            TFormVector(-sX, sX, 0, camPivot);
                            AddVertex(s, particle.x + TFormedX(), particle.y + TFormedY(), particle.z + TFormedZ(), u1, v1);
                            AddVertex(s, particle.x - TFormedX(), particle.y - TFormedY(), particle.z - TFormedZ(), u2, v2);
                            TFormVector(sX, sX, 0, camPivot);
                            AddVertex(s, particle.x + TFormedX(), particle.y + TFormedY(), particle.z + TFormedZ(), u2, v1);
                            AddVertex(s, particle.x - TFormedX(), particle.y - TFormedY(), particle.z - TFormedZ(), u1, v2);

                            break;
                        }
                    // Orient 1: the quad stays upright and turns only about Y. (-zdist, xdist) is
                    // the unit horizontal perpendicular to the direction from the camera, scaled
                    // by sX for the width; the height is a fixed ±sX.
                    case 1:
                        {
                            float xdist = particle.x - EntityX(LevelCamera);
                            float zdist = particle.z - EntityZ(LevelCamera);
                            float ndist = Sqr(xdist * xdist + zdist * zdist);
                            xdist = xdist / ndist;
                            zdist = zdist / ndist;

                            AddVertex(s, particle.x - sX * zdist, particle.y + sX, particle.z + sX * xdist, u1, v1);
                            AddVertex(s, particle.x + sX * zdist, particle.y - sX, particle.z - sX * xdist, u2, v2);
                            AddVertex(s, particle.x + sX * zdist, particle.y + sX, particle.z - sX * xdist, u2, v1);
                            AddVertex(s, particle.x - sX * zdist, particle.y - sX, particle.z + sX * xdist, u1, v2);

                            break;
                        }
                    // Orient 2: a fixed quad in the world XY plane that ignores the camera and the
                    // angle.
                    case 2:
                        {
                            AddVertex(s, particle.x - sX, particle.y + sX, particle.z, u1, v1);
                            AddVertex(s, particle.x + sX, particle.y - sX, particle.z, u2, v2);
                            AddVertex(s, particle.x + sX, particle.y + sX, particle.z, u2, v1);
                            AddVertex(s, particle.x - sX, particle.y - sX, particle.z, u1, v2);

                            break;
                        }
                    // Orient 3: reads precomputed camera-plane half-diagonals for the angle in
                    // whole degrees, so rotation steps in 1-degree increments. The tables are
                    // built from ±0.5 vectors, so this quad has half the extent of an orient-0
                    // quad of the same size.
                    case 3:
                        {
                            // Wraps the angle into 0..359. Example: -725.3 floors to -726, and
                            // three additions of 360 give 354; 725 becomes 725%360 = 5.
                            int sa = (int)Floor(particle.angle);
                            if (sa < 0)
                            {
                                do
                                {
                                    sa += 360;
                                } while (sa < 0);
                            }

                            if (sa >= 360)
                                sa = sa % 360;

                            AddVertex(s, particle.x + SavedTFormedX1[sa] * sX, particle.y + SavedTFormedY1[sa] * sX, particle.z + SavedTFormedZ1[sa] * sX, u1, v1);
                            AddVertex(s, particle.x - SavedTFormedX1[sa] * sX, particle.y - SavedTFormedY1[sa] * sX, particle.z - SavedTFormedZ1[sa] * sX, u2, v2);
                            AddVertex(s, particle.x + SavedTFormedX2[sa] * sX, particle.y + SavedTFormedY2[sa] * sX, particle.z + SavedTFormedZ2[sa] * sX, u2, v1);
                            AddVertex(s, particle.x - SavedTFormedX2[sa] * sX, particle.y - SavedTFormedY2[sa] * sX, particle.z - SavedTFormedZ2[sa] * sX, u1, v2);

                            break;
                        }
                    // Orient 4: flat in the world XZ plane, with no dependence on the camera or
                    // the angle.
                    case 4:
                        {
                            AddVertex(s, particle.x - sX, particle.y, particle.z + sX, u1, v1);
                            AddVertex(s, particle.x + sX, particle.y, particle.z - sX, u2, v2);
                            AddVertex(s, particle.x + sX, particle.y, particle.z + sX, u2, v1);
                            AddVertex(s, particle.x - sX, particle.y, particle.z - sX, u1, v2);

                            break;
                        }
                    // Orient 5: flat in the world YZ plane.
                    case 5:
                        {
                            AddVertex(s, particle.x, particle.y - sX, particle.z + sX, u1, v1);
                            AddVertex(s, particle.x, particle.y + sX, particle.z - sX, u2, v2);
                            AddVertex(s, particle.x, particle.y + sX, particle.z + sX, u2, v1);
                            AddVertex(s, particle.x, particle.y - sX, particle.z - sX, u1, v2);

                            break;
                        }
                }

		        // Vertex 0 is top-left, 1 bottom-right, 2 top-right and 3 bottom-left. Triangles
		        // (0,2,3) and (2,1,3) therefore split the quad along the top-right to bottom-left
		        // diagonal.
		        AddTriangle(s,nofPart*4,nofPart*4+2,nofPart*4+3);
		        AddTriangle(s,nofPart*4+2,nofPart*4+1,nofPart*4+3);
		
                // Alpha falls linearly from 1 on the first render down to 1/lifeSpan on the last.
                // With lifeSpan 0 or less, no VertexColor call is made, so red, green and blue are
                // not applied.
                if (particle.lifeSpan > 0)
                {
			        float alpha = (float)particle.timer / (float)particle.lifeSpan;
			        for (int g=0; g<=3; g++)
			        {
				        VertexColor(s,nofPart*4+g,particle.red,particle.green,particle.blue,alpha);
			        }
		        }

		        nofPart++;
            }


            // Second pass restarts vertex numbering at 0 for ParticleSurface2 and follows the same
            // layout, atlas and fade rules.
            nofPart = 0;
	        halfPixel =0.001f;
	
            s = ParticlesDefine.ParticleSurface2;
	        ClearSurface(s); //Clear last frame's data
	        foreach (Particle2 particle2 in Particles2)
            {
		        sX=particle2.size;
		        int texNr = particle2.texture;
		        float u1 = texNr % 8 * 0.125f + halfPixel;
                float u2 = u1 + 0.125f - 2 * halfPixel;
		        float v1 = Floor(texNr/8)*0.125f + halfPixel;
                float v2 = v1 + 0.125f - 2 * halfPixel;
		
		        //Quad setup, weird rotation is for keeping particles fixed to the camera plane
		        switch (particle2.Orient)
                {
                    case 0:
                        {
                            // Orient 0 again: the pivot is aimed along the offset between particle
                            // and camera, then rolled by -angle.
                            PositionEntity(particlePivot, particle2.x - EntityX(LevelCamera), particle2.y - EntityY(LevelCamera), particle2.z - EntityZ(LevelCamera));
                            PointEntity(camPivot, particlePivot);
                            TurnEntity(camPivot, 0, 0, -particle2.angle);

                            TFormVector(-sX, sX, 0, camPivot);
                            AddVertex(s, particle2.x + TFormedX(), particle2.y + TFormedY(), particle2.z + TFormedZ(), u1, v1);
                            AddVertex(s, particle2.x - TFormedX(), particle2.y - TFormedY(), particle2.z - TFormedZ(), u2, v2);
                            TFormVector(sX, sX, 0, camPivot);
                            AddVertex(s, particle2.x + TFormedX(), particle2.y + TFormedY(), particle2.z + TFormedZ(), u2, v1);
                            AddVertex(s, particle2.x - TFormedX(), particle2.y - TFormedY(), particle2.z - TFormedZ(), u1, v2);

                            break;

                        }
                    case 1:
                        {
                            float xdist = particle2.x - EntityX(LevelCamera);
                            float zdist = particle2.z - EntityZ(LevelCamera);
                            float ndist = Sqr(xdist * xdist + zdist * zdist);
                            xdist = xdist / ndist;
                            zdist = zdist / ndist;

                            AddVertex(s, particle2.x - sX * zdist, particle2.y + sX, particle2.z + sX * xdist, u1, v1);
                            AddVertex(s, particle2.x + sX * zdist, particle2.y - sX, particle2.z - sX * xdist, u2, v2);
                            AddVertex(s, particle2.x + sX * zdist, particle2.y + sX, particle2.z - sX * xdist, u2, v1);
                            AddVertex(s, particle2.x - sX * zdist, particle2.y - sX, particle2.z + sX * xdist, u1, v2);

                            break;

                        }
                    case 2:
                        {
                            AddVertex(s, particle2.x - sX, particle2.y + sX, particle2.z, u1, v1);
                            AddVertex(s, particle2.x + sX, particle2.y - sX, particle2.z, u2, v2);
                            AddVertex(s, particle2.x + sX, particle2.y + sX, particle2.z, u2, v1);
                            AddVertex(s, particle2.x - sX, particle2.y - sX, particle2.z, u1, v2);

                            break;

                        }
                    case 3:
                        {
                            // Same wrap of the angle into 0..359 before the table lookup.
                            int sa = (int)Floor(particle2.angle);
                            if (sa < 0)
                            {
                                do
                                {
                                    sa += 360;
                                } while (sa < 0);
                            }

                            if (sa >= 360)
                                sa = sa % 360;

                            AddVertex(s, particle2.x + SavedTFormedX1[sa] * sX, particle2.y + SavedTFormedY1[sa] * sX, particle2.z + SavedTFormedZ1[sa] * sX, u1, v1);
                            AddVertex(s, particle2.x - SavedTFormedX1[sa] * sX, particle2.y - SavedTFormedY1[sa] * sX, particle2.z - SavedTFormedZ1[sa] * sX, u2, v2);
                            AddVertex(s, particle2.x + SavedTFormedX2[sa] * sX, particle2.y + SavedTFormedY2[sa] * sX, particle2.z + SavedTFormedZ2[sa] * sX, u2, v1);
                            AddVertex(s, particle2.x - SavedTFormedX2[sa] * sX, particle2.y - SavedTFormedY2[sa] * sX, particle2.z - SavedTFormedZ2[sa] * sX, u1, v2);

                            break;

                        }
                    case 4:
                        {
                            AddVertex(s, particle2.x - sX, particle2.y, particle2.z + sX, u1, v1);
                            AddVertex(s, particle2.x + sX, particle2.y, particle2.z - sX, u2, v2);
                            AddVertex(s, particle2.x + sX, particle2.y, particle2.z + sX, u2, v1);
                            AddVertex(s, particle2.x - sX, particle2.y, particle2.z - sX, u1, v2);

                            break;

                        }
                    case 5:
                        {
                            AddVertex(s, particle2.x, particle2.y - sX, particle2.z + sX, u1, v1);
                            AddVertex(s, particle2.x, particle2.y + sX, particle2.z - sX, u2, v2);
                            AddVertex(s, particle2.x, particle2.y + sX, particle2.z + sX, u2, v1);
                            AddVertex(s, particle2.x, particle2.y - sX, particle2.z - sX, u1, v2);

                            break;

                        }
                }

                // Same quad indexing and triangle split as the first pass.
                AddTriangle(s, nofPart * 4, nofPart * 4 + 2, nofPart * 4 + 3);
                AddTriangle(s, nofPart * 4 + 2, nofPart * 4 + 1, nofPart * 4 + 3);

                if (particle2.lifeSpan > 0)
                {
                    float alpha = (float)particle2.timer / (float)particle2.lifeSpan;
                    for (int g = 0; g <= 3; g++)
                    {
                        VertexColor(s, nofPart * 4 + g, particle2.red, particle2.green, particle2.blue, alpha);
                    }
                }

                nofPart++;
            }
	
	
	        // Both pivots are created and freed on each call, so none outlive the frame.
	        FreeEntity(particlePivot);
	        FreeEntity(camPivot);
        } //RenderParticles


        /// <summary>
        /// Rebuilds the orient-3 corner tables only when the camera's pitch, yaw or roll differ
        /// from the cached values, so the cost is paid only when the camera turns. Entry fp holds
        /// the half-diagonals (-0.5,0.5,0) and (0.5,0.5,0), rotated by the camera's world
        /// orientation and then rolled by -fp degrees. This matches orient 0's TurnEntity(-angle).
        /// </summary>
        public static void ParticleFixedCameraCheck()
        {
            if (EntityPitch(LevelCamera) != SavedTFormedPitch || EntityYaw(LevelCamera) != SavedTFormedYaw || EntityRoll(LevelCamera)!=SavedTFormedRoll)
            {
                Entity fixingPivot = CreatePivot();
                SavedTFormedPitch = EntityPitch(LevelCamera);
                SavedTFormedYaw = EntityYaw(LevelCamera);
                SavedTFormedRoll = EntityRoll(LevelCamera);

                // Global rotation copies the camera's world orientation onto the temporary pivot,
                // independent of any parent.
                RotateEntity(fixingPivot, SavedTFormedPitch, SavedTFormedYaw, SavedTFormedRoll, true);
                for (int fp=0; fp<=359; fp++)
                {
                    TFormVector(-0.5f, 0.5f, 0, fixingPivot);
                    SavedTFormedX1[fp] = TFormedX();
                    SavedTFormedY1[fp] = TFormedY();
                    SavedTFormedZ1[fp] = TFormedZ();
                    TFormVector(0.5f, 0.5f, 0, fixingPivot);
                    SavedTFormedX2[fp] = TFormedX();
                    SavedTFormedY2[fp] = TFormedY();
                    SavedTFormedZ2[fp] = TFormedZ();

                    // Roll accumulates by one degree per entry, so entry 90 is the camera
                    // orientation rolled by -90 degrees. The six arrays need at least 360 entries.
                    TurnEntity(fixingPivot, 0, 0, -1);
                }

                FreeEntity(fixingPivot);
            }
        } //ParticleFixedCameraCheck








        /// <summary>
        /// Replaces the text texture and mesh and drops any queued letters. The mesh is a child of
        /// LevelCamera, so letter coordinates are in camera space and the text follows the view.
        /// </summary>
        public static void ResetText(string texfile)
        {
            if (ParticlesDefine.TextTexture != null) { FreeTexture(ParticlesDefine.TextTexture); ParticlesDefine.TextTexture = null; } //Free previous text texture if exists
            if (ParticlesDefine.TextMesh != null) { FreeEntity(ParticlesDefine.TextMesh); ParticlesDefine.TextMesh = null; } //Free previous text mesh if exists
            Letters.Clear();		//Clear letter list
            ParticlesDefine.TextMesh = CreateMesh(LevelCamera);
            ParticlesDefine.TextSurface = CreateSurface(ParticlesDefine.TextMesh);
            // FX 35 is applied as for the particle meshes, so each letter's tint and alpha take
            // effect; draw order -20 is set next.
            EntityFX(ParticlesDefine.TextMesh, 35);
            EntityOrder(ParticlesDefine.TextMesh,-20);
            ParticlesDefine.TextTexture = MyLoadTexture(texfile, 4);
            EntityTexture(ParticlesDefine.TextMesh, ParticlesDefine.TextTexture);
        } //ResetText

        /// <summary>
        /// Queues one glyph quad. size is halved and change is classified exactly as in
        /// AddParticle, but letters have no orient and no counter.
        /// </summary>
        public static void AddLetter(int tex,float x,float y,float z,float angle, float size, float dx, float dy, float dz, float dangle, float dsize, float ddx, float ddy, float ddz, int lifeSpan, int red, int green, int blue)
        {
            Letter l=new Letter();

            l.texture         =tex;
            l.x               =x;l.y               =y;l.z               =z;
            l.angle           =angle;
            l.size            =size / 2;
            l.dx              =dx;l.dy              =dy;l.dz              =dz;
            l.dangle          =dangle;
            l.dsize           =dsize;
            l.ddx             =ddx;l.ddy             =ddy;l.ddz             =ddz;
            l.lifeSpan        =lifeSpan;
            l.timer           =lifeSpan;
            l.red             =red;l.green           =green;l.blue            =blue;
					
            // change picks the ControlLetters update mode, using the same 0–5 codes as particles.
            l.change=0;
            if (l.dx != 0 || l.dy != 0 || l.dz != 0) 
            {
                l.change=1;
                if (l.dangle != 0 || l.dsize != 0) l.change = l.change + 2;
            }

            if (l.ddx != 0 || l.ddy != 0 || l.ddz != 0)
            {
                l.change = 2;
                if (l.dangle != 0 || l.dsize != 0) l.change = l.change + 2;
            }

            if (l.change == 0)
            {
                if (l.dangle != 0 || l.dsize != 0)
                    l.change = 5;
            }
            Letters.Add(l);
        } //AddLetter

        /// <summary>
        /// Steps letters the same way ControlParticles steps particles, walking backwards so
        /// removals leave unvisited entries in place.
        /// </summary>
        public static void ControlLetters()
        {
            Letter p;
            for (int i = Letters.Count - 1; i >= 0; i--)
            {
                p = Letters[i];


                switch (p.change)
                {
                    case 1:
                        {
                            p.x = p.x + p.dx;
                            p.y = p.y + p.dy;
                            p.z = p.z + p.dz;
                            break;

                        }
                    case 2:
                        {
                            p.dx = p.dx + p.ddx;
                            p.dy = p.dy + p.ddy;
                            p.dz = p.dz + p.ddz;
                            p.x = p.x + p.dx;
                            p.y = p.y + p.dy;
                            p.z = p.z + p.dz;
                            break;

                        }
                    case 3:
                        {
                            p.x = p.x + p.dx;
                            p.y = p.y + p.dy;
                            p.z = p.z + p.dz;
                            p.angle = p.angle + p.dangle;
                            p.size = p.size + p.dsize;
                            break;

                        }
                    case 4:
                        {
                            p.dx = p.dx + p.ddx;
                            p.dy = p.dy + p.ddy;
                            p.dz = p.dz + p.ddz;
                            p.x = p.x + p.dx;
                            p.y = p.y + p.dy;
                            p.z = p.z + p.dz;
                            p.angle = p.angle + p.dangle;
                            p.size = p.size + p.dsize;
                            break;

                        }
                    case 5:
                        {
                            p.angle = p.angle + p.dangle;
                            p.size = p.size + p.dsize;
                            break;

                        }
                    case 0:
                        {
                            break;

                        }
                }

                // A letter with lifeSpan 1, as DisplayText creates, is removed on its first call
                // here. If this runs before RenderLetters in a frame, that text is never drawn.
                if (p.lifeSpan > 0)
                {
                    p.timer = p.timer - 1;
                    if(p.timer == 0)
                    {
                        Letters.Remove(p);
                    }
                }
            }
        } //ControlLetters


        /// <summary>
        /// Refills the text surface with one quad per queued letter and then empties the list. Each
        /// letter is therefore drawn for one frame only and must be queued again every frame.
        /// </summary>
        public static void RenderLetters()
        {
            int nofPart = 0;
            // Inset of 0.004 on each side of a glyph cell; a cell is 0.0625 wide, so 0.0545 of its
            // width is sampled.
            float halfPixel = 0.004f;

            Surface s = TextSurface;
            ClearSurface(s); //Clear last frame's data

            foreach (Letter letter in Letters)
            {
                float sX = letter.size;
		        int texNr = letter.texture;
                // The glyph atlas is 16 columns of 0.0625 by 8 rows of 0.125. Example: texNr 33 is
                // column 1, row 2, giving u from 0.0665 to 0.121 and v from 0.254 to 0.371.
                float u1 = texNr % 16 * 0.0625f+halfPixel;
                float u2 = u1 + 0.0625f - 2.0f * halfPixel;
                float v1 = Floor(texNr/16)*0.125f + halfPixel;
                float v2 = v1 + 0.125f - 2.0f * halfPixel;

		        //Quad setup, all letters are in 2D and not subject to camera movement so no funny rotation business here
		        AddVertex(s,letter.x-sX,letter.y+2.0f*sX,letter.z,u1,v1);
		        AddVertex(s,letter.x+sX,letter.y-2.0f*sX,letter.z,u2,v2);
		        AddVertex(s,letter.x+sX,letter.y+2.0f*sX,letter.z,u2,v1);
		        AddVertex(s,letter.x-sX,letter.y-2.0f*sX,letter.z,u1,v2);

		        // The quad extends sX to each side and 2*sX up and down, so glyphs are twice as
		        // tall as they are wide. Triangle indexing matches the particle quads.
		        AddTriangle(s,nofPart*4,nofPart*4+2,nofPart*4+3);
		        AddTriangle(s,nofPart*4+2,nofPart*4+1,nofPart*4+3);
		
		        float alpha;
                // Unlike particles, a letter with no lifespan still gets its tint, at full alpha.
                if (letter.lifeSpan>0) 
			        alpha = (float)letter.timer/(float)letter.lifeSpan;
		        else
			        alpha=1.0f;

		        for (int g=0; g<=3; g++)
		        {
			        VertexColor(s,nofPart*4+g,(float)letter.red,(float)letter.green,(float)letter.blue,alpha);
		        }
                
		        nofPart++;
            }

            // Emptying here means ControlLetters only ever sees letters queued after the last
            // render.
            Letters.Clear();
        } //RenderLetters





        /// <summary>
        /// Queues one letter per character of mytext. x and y count character columns and rows:
        /// each column step is 0.0396*size*spacing and each row step is 0.0623*size*spacing,
        /// starting from (-0.97, 0.7), all divided by CameraZoomLevel. Example: with size 1,
        /// spacing 1, zoom 1, x 0 and y 1, the second character sits at (-0.9304, 0.6377).
        /// </summary>
        public static void DisplayText(string mytext, float x,float y,float size,float spacing,int red,int green,int blue)
        {
            for (int pp=1; pp<=mytext.Length; pp++ )
            {
                // Mid is 1-based, hence pp starts at 1. Subtracting 32 makes character code 32 use
                // atlas cell 0, so 'A' (65) uses cell 33.
                int ch = Mid(mytext, pp, 1)[0] - 32;
                // The two branches differ only in depth along the camera's Z: 1.33 when
                // Widescreen, 1 otherwise. The size argument is halved by AddLetter, so before
                // zoom a glyph is 0.044*size wide and 0.088*size tall.
                if(Widescreen)
                    AddLetter(ch, (-0.97f + (x + pp - 1) * 0.0396f * size * spacing) / CameraZoomLevel,
                    (0.7f - y * 0.0623f * size * spacing) / CameraZoomLevel, 1.33f, 0, 0.044f * size / CameraZoomLevel, 0, 0, 0, 0, 0, 0, 0, 0, 1,
                    red, green, blue);
                else
                    AddLetter(ch, (-0.97f+(x+pp-1)*0.0396f*size*spacing) /CameraZoomLevel, 
                        (0.7f-y*0.0623f*size*spacing) /CameraZoomLevel, 1f,0,0.044f*size/CameraZoomLevel,0,0,0,0,0,0,0,0,1,
                        red,green,blue);
            }
        } //DisplayText







    }  //static class
} //namespace
