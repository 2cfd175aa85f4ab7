// Stand-in for the Blitz3D engine: meshes, surfaces, vertices, triangles and textures (geometry is kept, never drawn).
using System;

namespace BlitzEngine
{
    public static partial class Blitz3D
    {
        static Node NewMesh(Entity parent, out Surface s)
        {
            var n = new Node(N(parent));
            s = new Surface();
            n.Surfaces.Add(s);
            return n;
        }

        static int Vert(Surface s, double[] p, double u, double v, double[] nrm)
        {
            s.V.Add(new Vtx { X = (float)p[0], Y = (float)p[1], Z = (float)p[2], U = (float)u, V = (float)v, NX = (float)nrm[0], NY = (float)nrm[1], NZ = (float)nrm[2] });
            return s.V.Count - 1;
        }

        static void Tri(Surface s, int a, int b, int c) { s.T.Add(a); s.T.Add(b); s.T.Add(c); }

        public static Entity CreateMesh(Entity parent = null) => new Node(N(parent)).Handle;

        // The art files are not in the repository: a loaded mesh is a blank placeholder.
        public static Entity LoadMesh(string path, Entity parent = null) => CreateMesh(parent);

        public static Entity CopyMesh(Entity mesh, Entity parent = null)
        {
            if (N(mesh) == null) return null;
            var c = new Node(N(parent));
            foreach (var s in N(mesh).Surfaces) c.Surfaces.Add(s.Copy());
            return c.Handle;
        }

        public static void AddMesh(Entity source, Entity dest)
        {
            if (N(source) == null || N(dest) == null) return;
            foreach (var s in N(source).Surfaces) N(dest).Surfaces.Add(s.Copy());
        }

        public static Entity CreateCube(Entity parent = null)
        {
            var n = NewMesh(parent, out var s);
            for (int a = 0; a < 3; a++)
                for (int sign = -1; sign <= 1; sign += 2)
                {
                    int b = s.V.Count;
                    for (int k = 0; k < 4; k++)
                    {
                        double[] p = new double[3], nrm = new double[3];
                        p[a] = nrm[a] = sign;
                        p[(a + 1) % 3] = k == 1 || k == 2 ? 1 : -1;
                        p[(a + 2) % 3] = k >= 2 ? 1 : -1;
                        Vert(s, p, k == 1 || k == 2 ? 1 : 0, k >= 2 ? 1 : 0, nrm);
                    }
                    Tri(s, b, b + 1, b + 2);
                    Tri(s, b, b + 2, b + 3);
                }
            return n.Handle;
        }

        public static Entity CreateSphere(int segments = 8, Entity parent = null)
        {
            var n = NewMesh(parent, out var s);
            int around = 2 * segments;
            for (int j = 0; j <= segments; j++)
                for (int i = 0; i <= around; i++)
                {
                    double lat = (90 - 180.0 * j / segments) * Deg, lon = 360.0 * i / around * Deg;
                    var p = new[] { Math.Cos(lat) * Math.Sin(lon), Math.Sin(lat), Math.Cos(lat) * Math.Cos(lon) };
                    Vert(s, p, (double)i / around, (double)j / segments, p);
                }
            for (int j = 0; j < segments; j++)
                for (int i = 0; i < around; i++)
                {
                    int a = j * (around + 1) + i, c = a + around + 1;
                    Tri(s, a, a + 1, c + 1);
                    Tri(s, a, c + 1, c);
                }
            return n.Handle;
        }

        /// <summary>Surface 1: the side, vertices 2i (top) and 2i+1 (bottom) for i = 0..segments; surface 2 (solid): the caps.</summary>
        public static Entity CreateCylinder(int segments = 8, bool solid = true, Entity parent = null)
        {
            var n = NewMesh(parent, out var s);
            for (int i = 0; i <= segments; i++)
            {
                double a = 360.0 * i / segments * Deg, x = Math.Sin(a), z = Math.Cos(a);
                Vert(s, new[] { x, 1, z }, (double)i / segments, 0, new[] { x, 0, z });
                Vert(s, new[] { x, -1, z }, (double)i / segments, 1, new[] { x, 0, z });
                if (i < segments) { Tri(s, 2 * i, 2 * i + 2, 2 * i + 1); Tri(s, 2 * i + 1, 2 * i + 2, 2 * i + 3); }
            }
            if (!solid) return n.Handle;
            var caps = new Surface();
            n.Surfaces.Add(caps);
            for (int y = 1; y >= -1; y -= 2)
            {
                int b = caps.V.Count;
                for (int i = 0; i < segments; i++)
                {
                    double a = 360.0 * i / segments * Deg, x = Math.Sin(a), z = Math.Cos(a);
                    Vert(caps, new[] { x, y, z }, x * 0.5 + 0.5, z * 0.5 + 0.5, new double[] { 0, y, 0 });
                }
                for (int i = 1; i + 1 < segments; i++) Tri(caps, b, b + i, b + i + 1);
            }
            return n.Handle;
        }

        /// <summary>Blitz's plane is infinite; here a large square at y = 0.</summary>
        public static Entity CreatePlane(int divisions = 1, Entity parent = null)
        {
            var n = NewMesh(parent, out var s);
            const double r = 10000;
            double[] up = { 0, 1, 0 };
            Vert(s, new[] { -r, 0, r }, -r, -r, up);
            Vert(s, new[] { r, 0, r }, r, -r, up);
            Vert(s, new[] { r, 0, -r }, r, r, up);
            Vert(s, new[] { -r, 0, -r }, -r, r, up);
            Tri(s, 0, 1, 2);
            Tri(s, 0, 2, 3);
            return n.Handle;
        }

        public static Entity CreateSprite(Entity parent = null)
        {
            var n = NewMesh(parent, out var s);
            double[] back = { 0, 0, -1 };
            Vert(s, new double[] { -1, 1, 0 }, 0, 0, back);
            Vert(s, new double[] { 1, 1, 0 }, 1, 0, back);
            Vert(s, new double[] { 1, -1, 0 }, 1, 1, back);
            Vert(s, new double[] { -1, -1, 0 }, 0, 1, back);
            Tri(s, 0, 1, 2);
            Tri(s, 0, 2, 3);
            return n.Handle;
        }

        // --- surfaces
        public static Surface CreateSurface(Entity mesh, Brush brush = null)
        {
            // The brush argument is ignored here, unlike Blitz3D's CreateSurface, which paints the
            // new surface with it.
            var s = new Surface();
            N(mesh)?.Surfaces.Add(s);
            return s;
        }

        public static int CountSurfaces(Entity mesh) => N(mesh)?.Surfaces.Count ?? 0;

        public static Surface GetSurface(Entity mesh, int index)
        {
            var n = N(mesh);
            return n != null && index >= 1 && index <= n.Surfaces.Count ? n.Surfaces[index - 1] : null;
        }

        public static void ClearSurface(Surface s, bool vertices = true, bool triangles = true)
        {
            if (s == null) return;
            if (vertices) s.V.Clear();
            if (triangles) s.T.Clear();
        }

        public static int AddVertex(Surface s, float x, float y, float z, float u = 0, float v = 0, float w = 1)
        {
            if (s == null) return 0;
            s.V.Add(new Vtx { X = x, Y = y, Z = z, U = u, V = v, W = w });
            return s.V.Count - 1;
        }

        public static int AddTriangle(Surface s, int v0, int v1, int v2)
        {
            if (s == null) return 0;
            Tri(s, v0, v1, v2);
            return s.T.Count / 3 - 1;
        }

        public static int CountVertices(Surface s) => s?.V.Count ?? 0;

        static Vtx Vx(Surface s, int i) => s != null && i >= 0 && i < s.V.Count ? s.V[i] : null;

        public static float VertexX(Surface s, int i) => Vx(s, i)?.X ?? 0;
        public static float VertexY(Surface s, int i) => Vx(s, i)?.Y ?? 0;
        public static float VertexZ(Surface s, int i) => Vx(s, i)?.Z ?? 0;
        public static float VertexU(Surface s, int i) => Vx(s, i)?.U ?? 0;
        public static float VertexV(Surface s, int i) => Vx(s, i)?.V ?? 0;

        public static void VertexCoords(Surface s, int i, float x, float y, float z)
        {
            var v = Vx(s, i);
            if (v != null) { v.X = x; v.Y = y; v.Z = z; }
        }

        public static void VertexNormal(Surface s, int i, float nx, float ny, float nz)
        {
            var v = Vx(s, i);
            if (v != null) { v.NX = nx; v.NY = ny; v.NZ = nz; }
        }

        public static void VertexColor(Surface s, int i, float red, float green, float blue, float alpha = 1)
        {
            var v = Vx(s, i);
            if (v != null) { v.R = red; v.G = green; v.B = blue; v.A = alpha; }
        }

        public static void VertexTexCoords(Surface s, int i, float u, float v, float w = 1, int set = 0)
        {
            var x = Vx(s, i);
            if (x == null) return;
            if (set == 0) { x.U = u; x.V = v; x.W = w; }
            else { x.U1 = u; x.V1 = v; x.W1 = w; }
        }

        static void EachVertex(Entity mesh, Action<Vtx> f)
        {
            var n = N(mesh);
            if (n == null) return;
            foreach (var s in n.Surfaces)
                foreach (var v in s.V) f(v);
        }

        public static void PositionMesh(Entity mesh, float x, float y, float z) => EachVertex(mesh, v => { v.X += x; v.Y += y; v.Z += z; });
        public static void ScaleMesh(Entity mesh, float x, float y, float z) => EachVertex(mesh, v => { v.X *= x; v.Y *= y; v.Z *= z; });

        public static void RotateMesh(Entity mesh, float pitch, float yaw, float roll)
        {
            var r = Rot(pitch, yaw, roll);
            EachVertex(mesh, v =>
            {
                double[] p = Apply(r, v.X, v.Y, v.Z, false), q = Apply(r, v.NX, v.NY, v.NZ, false);
                v.X = (float)p[0]; v.Y = (float)p[1]; v.Z = (float)p[2];
                v.NX = (float)q[0]; v.NY = (float)q[1]; v.NZ = (float)q[2];
            });
        }

        /// <summary>
        /// Empty in this stub, whereas Blitz3D's UpdateNormals recomputes vertex normals from the
        /// triangles. Here normals keep whatever CreateCube, CreateSphere, CreateCylinder,
        /// CreatePlane, CreateSprite, RotateMesh or VertexNormal last set, and AddVertex leaves
        /// them at zero.
        /// </summary>
        public static void UpdateNormals(Entity mesh) { }

        // --- textures: placeholders (the art files are missing)
        public static Texture LoadTexture(string path, int flags = 1) => new Texture();
        /// <summary>
        /// Only the size is kept; flags and frames are dropped, whereas Blitz3D applies the flags
        /// and makes that many frames.
        /// </summary>
        public static Texture CreateTexture(int width, int height, int flags = 1, int frames = 1) => new Texture { Width = width, Height = height };
        /// <summary>
        /// Nothing is released here, unlike Blitz3D's FreeTexture, so the object stays usable after
        /// the call.
        /// </summary>
        public static void FreeTexture(Texture texture) { }
        /// <summary>
        /// PositionTexture and the two methods after it change nothing here, whereas Blitz3D moves,
        /// scales or turns how the texture maps onto surfaces.
        /// </summary>
        public static void PositionTexture(Texture texture, float u, float v) { }
        public static void ScaleTexture(Texture texture, float u, float v) { }
        public static void RotateTexture(Texture texture, float angle) { }
    }
}
