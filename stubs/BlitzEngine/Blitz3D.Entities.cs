// Stand-in for the Blitz3D engine: entities, transforms, hierarchy, cameras, lights, picking and animation.
using System;

namespace BlitzEngine
{
    public static partial class Blitz3D
    {
        const double Deg = Math.PI / 180;
        static double _tx, _ty, _tz;
        static float _pickX, _pickY, _pickZ;
        static Entity _picked;
        static int _worldTicks;

        static Node N(Entity e) => e?.N;

        // --- 3x4 matrices: rows (m0 m1 m2 | m3) (m4 m5 m6 | m7) (m8 m9 m10 | m11); R = Ry(yaw) * Rx(pitch) * Rz(roll)
        static double[] Rot(double p, double y, double r)
        {
            double cp = Math.Cos(p * Deg), sp = Math.Sin(p * Deg), cy = Math.Cos(y * Deg), sy = Math.Sin(y * Deg);
            double cr = Math.Cos(r * Deg), sr = Math.Sin(r * Deg);
            return new[] { cy * cr - sy * sp * sr, -cy * sr - sy * sp * cr, -sy * cp, 0,
                           cp * sr, cp * cr, -sp, 0,
                           sy * cr + cy * sp * sr, -sy * sr + cy * sp * cr, cy * cp, 0 };
        }

        static double[] Mul(double[] a, double[] b)
        {
            var m = new double[12];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 4; j++)
                    m[i * 4 + j] = a[i * 4] * b[j] + a[i * 4 + 1] * b[4 + j] + a[i * 4 + 2] * b[8 + j] + (j == 3 ? a[i * 4 + 3] : 0);
            return m;
        }

        static double[] Inv(double[] a)
        {
            double c0 = a[5] * a[10] - a[6] * a[9], c1 = a[6] * a[8] - a[4] * a[10], c2 = a[4] * a[9] - a[5] * a[8];
            double det = a[0] * c0 + a[1] * c1 + a[2] * c2;
            if (det == 0) return Rot(0, 0, 0);
            var m = new[] { c0, a[2] * a[9] - a[1] * a[10], a[1] * a[6] - a[2] * a[5], 0,
                            c1, a[0] * a[10] - a[2] * a[8], a[2] * a[4] - a[0] * a[6], 0,
                            c2, a[1] * a[8] - a[0] * a[9], a[0] * a[5] - a[1] * a[4], 0 };
            for (int i = 0; i < 12; i++) m[i] /= det;
            for (int i = 0; i < 3; i++) m[i * 4 + 3] = -(m[i * 4] * a[3] + m[i * 4 + 1] * a[7] + m[i * 4 + 2] * a[11]);
            return m;
        }

        static double[] Apply(double[] m, double x, double y, double z, bool point)
        {
            double w = point ? 1 : 0;
            return new[] { m[0] * x + m[1] * y + m[2] * z + m[3] * w, m[4] * x + m[5] * y + m[6] * z + m[7] * w, m[8] * x + m[9] * y + m[10] * z + m[11] * w };
        }

        static double ColLen(double[] m, int c) => Math.Sqrt(m[c] * m[c] + m[4 + c] * m[4 + c] + m[8 + c] * m[8 + c]);

        static double[] Unscale(double[] m)
        {
            var r = (double[])m.Clone();
            r[3] = r[7] = r[11] = 0;
            for (int c = 0; c < 3; c++)
            {
                double l = ColLen(m, c);
                if (l > 0) { r[c] /= l; r[4 + c] /= l; r[8 + c] /= l; }
            }
            return r;
        }

        static double[] Angles(double[] m)
        {
            double h = Math.Sqrt(m[2] * m[2] + m[10] * m[10]), p = Math.Atan2(-m[6], h) / Deg;
            return h > 1e-9 ? new[] { p, Math.Atan2(-m[2], m[10]) / Deg, Math.Atan2(m[4], m[5]) / Deg }
                            : new[] { p, Math.Atan2(m[8], m[0]) / Deg, 0 };
        }

        static double[] Local(Node n)
        {
            var m = Rot(n.Pitch, n.Yaw, n.Roll);
            for (int i = 0; i < 3; i++) { m[i * 4] *= n.SX; m[i * 4 + 1] *= n.SY; m[i * 4 + 2] *= n.SZ; }
            m[3] = n.X; m[7] = n.Y; m[11] = n.Z;
            return m;
        }

        static double[] World(Node n) => n.Parent == null ? Local(n) : Mul(World(n.Parent), Local(n));

        static double[] ParentRot(Node n) => n.Parent == null ? Rot(0, 0, 0) : Unscale(World(n.Parent));

        static void SetAngles(Node n, double[] rot)
        {
            var a = Angles(rot);
            n.Pitch = (float)a[0]; n.Yaw = (float)a[1]; n.Roll = (float)a[2];
        }

        static void SetWorld(Node n, double[] w)
        {
            var l = n.Parent == null ? w : Mul(Inv(World(n.Parent)), w);
            n.X = (float)l[3]; n.Y = (float)l[7]; n.Z = (float)l[11];
            n.SX = (float)ColLen(l, 0); n.SY = (float)ColLen(l, 1); n.SZ = (float)ColLen(l, 2);
            SetAngles(n, Unscale(l));
        }

        // --- transforms
        public static void PositionEntity(Entity e, float x, float y, float z, bool global = false)
        {
            var n = N(e);
            if (n == null) return;
            double[] p = global && n.Parent != null ? Apply(Inv(World(n.Parent)), x, y, z, true) : new double[] { x, y, z };
            n.X = (float)p[0]; n.Y = (float)p[1]; n.Z = (float)p[2];
        }

        public static void TranslateEntity(Entity e, float x, float y, float z, bool global = false)
        {
            var n = N(e);
            if (n == null) return;
            double[] v = global && n.Parent != null ? Apply(Inv(World(n.Parent)), x, y, z, false) : new double[] { x, y, z };
            n.X += (float)v[0]; n.Y += (float)v[1]; n.Z += (float)v[2];
        }

        public static void RotateEntity(Entity e, float pitch, float yaw, float roll, bool global = false)
        {
            var n = N(e);
            if (n == null) return;
            if (global && n.Parent != null) SetAngles(n, Mul(Inv(ParentRot(n)), Rot(pitch, yaw, roll)));
            else { n.Pitch = pitch; n.Yaw = yaw; n.Roll = roll; }
        }

        public static void TurnEntity(Entity e, float pitch, float yaw, float roll, bool global = false)
        {
            var n = N(e);
            if (n == null) return;
            var cur = Rot(n.Pitch, n.Yaw, n.Roll);
            if (!global) SetAngles(n, Mul(cur, Rot(pitch, yaw, roll)));
            else
            {
                var p = ParentRot(n);
                SetAngles(n, Mul(Inv(p), Mul(Rot(pitch, yaw, roll), Mul(p, cur))));
            }
        }

        public static void ScaleEntity(Entity e, float x, float y, float z, bool global = false)
        {
            var n = N(e);
            if (n == null) return;
            n.SX = x; n.SY = y; n.SZ = z;
            if (!global || n.Parent == null) return;
            var p = World(n.Parent);
            n.SX /= (float)ColLen(p, 0); n.SY /= (float)ColLen(p, 1); n.SZ /= (float)ColLen(p, 2);
        }

        public static void PointEntity(Entity e, Entity target, float roll = 0)
        {
            var n = N(e);
            var t = N(target);
            if (n == null || t == null) return;
            double[] a = World(n), b = World(t);
            double dx = b[3] - a[3], dy = b[7] - a[7], dz = b[11] - a[11];
            RotateEntity(e, (float)(Math.Atan2(-dy, Math.Sqrt(dx * dx + dz * dz)) / Deg), (float)(Math.Atan2(-dx, dz) / Deg), roll, true);
        }

        public static float EntityX(Entity e, bool global = false) => N(e) == null ? 0 : global ? (float)World(N(e))[3] : N(e).X;
        public static float EntityY(Entity e, bool global = false) => N(e) == null ? 0 : global ? (float)World(N(e))[7] : N(e).Y;
        public static float EntityZ(Entity e, bool global = false) => N(e) == null ? 0 : global ? (float)World(N(e))[11] : N(e).Z;
        public static float EntityPitch(Entity e, bool global = false) => N(e) == null ? 0 : global ? (float)Angles(Unscale(World(N(e))))[0] : N(e).Pitch;
        public static float EntityYaw(Entity e, bool global = false) => N(e) == null ? 0 : global ? (float)Angles(Unscale(World(N(e))))[1] : N(e).Yaw;
        public static float EntityRoll(Entity e, bool global = false) => N(e) == null ? 0 : global ? (float)Angles(Unscale(World(N(e))))[2] : N(e).Roll;

        static void TForm(float x, float y, float z, Entity src, Entity dest, bool point)
        {
            double[] v = { x, y, z };
            if (N(src) != null) v = Apply(World(N(src)), v[0], v[1], v[2], point);
            if (N(dest) != null) v = Apply(Inv(World(N(dest))), v[0], v[1], v[2], point);
            _tx = v[0]; _ty = v[1]; _tz = v[2];
        }

        public static void TFormVector(float x, float y, float z, Entity src, Entity dest = null) => TForm(x, y, z, src, dest, false);
        public static float TFormedX() => (float)_tx;
        public static float TFormedY() => (float)_ty;
        public static float TFormedZ() => (float)_tz;

        // --- hierarchy
        public static Entity CreatePivot(Entity parent = null) => new Node(N(parent)).Handle;

        public static void EntityParent(Entity e, Entity parent, bool global = true)
        {
            var n = N(e);
            if (n == null) return;
            var w = World(n);
            n.SetParent(N(parent));
            if (global) SetWorld(n, w);
        }

        static Node Clone(Node s, Node parent)
        {
            var kids = s.Children.ToArray();
            var c = new Node(parent)
            {
                Name = s.Name, X = s.X, Y = s.Y, Z = s.Z, Pitch = s.Pitch, Yaw = s.Yaw, Roll = s.Roll, SX = s.SX, SY = s.SY, SZ = s.SZ,
                Hidden = s.Hidden, PickMode = s.PickMode, Zoom = s.Zoom, Viewport = s.Viewport
            };
            foreach (var surf in s.Surfaces) c.Surfaces.Add(surf.Copy());
            foreach (var k in kids) Clone(k, c);
            return c;
        }

        public static Entity CopyEntity(Entity e, Entity parent = null) => N(e) == null ? null : Clone(N(e), N(parent)).Handle;

        static void Unregister(Node n)
        {
            foreach (var c in n.Children) Unregister(c);
            Node.All.Remove(n.Id);
        }

        public static void FreeEntity(Entity e)
        {
            var n = N(e);
            if (n == null) return;
            n.SetParent(null);
            Unregister(n);
        }

        public static int CountChildren(Entity e) => N(e)?.Children.Count ?? 0;

        public static Entity GetChild(Entity e, int index)
        {
            var n = N(e);
            return n != null && index >= 1 && index <= n.Children.Count ? n.Children[index - 1].Handle : null;
        }

        static Node Find(Node n, string name)
        {
            foreach (var c in n.Children)
            {
                var f = string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase) ? c : Find(c, name);
                if (f != null) return f;
            }
            return null;
        }

        public static Entity FindChild(Entity e, string name) => N(e) == null ? null : Find(N(e), name)?.Handle;
        public static void NameEntity(Entity e, string name) { if (N(e) != null) N(e).Name = name ?? ""; }
        public static void HideEntity(Entity e) { if (N(e) != null) N(e).Hidden = true; }
        public static void ShowEntity(Entity e) { if (N(e) != null) N(e).Hidden = false; }

        // --- appearance (drawn by nobody)
        public static void EntityAlpha(Entity e, float alpha) { }
        /// <summary>
        /// Like EntityAlpha above, this and the next appearance calls have empty bodies in this
        /// stub, so colour, FX, blend, order and texture are never stored. Blitz3D applies them
        /// when it renders the entity.
        /// </summary>
        public static void EntityColor(Entity e, float red, float green, float blue) { }
        public static void EntityFX(Entity e, int fx) { }
        public static void EntityBlend(Entity e, int blend) { }
        public static void EntityOrder(Entity e, int order) { }
        public static void EntityTexture(Entity e, Texture texture, int frame = 0, int index = 0) { }

        // --- cameras and lights
        public static Entity CreateCamera(Entity parent = null) => new Node(N(parent)).Handle;
        public static void CameraZoom(Entity camera, float zoom) { if (N(camera) != null) N(camera).Zoom = zoom; }
        public static void CameraViewport(Entity camera, int x, int y, int width, int height) { if (N(camera) != null) N(camera).Viewport = new[] { x, y, width, height }; }
        /// <summary>
        /// Range, clear colour, fog and projection mode are ignored here, while Blitz3D uses them
        /// to change what the camera renders.
        /// </summary>
        public static void CameraRange(Entity camera, float near, float far) { }
        public static void CameraClsColor(Entity camera, float red, float green, float blue) { }
        public static void CameraFogColor(Entity camera, float red, float green, float blue) { }
        public static void CameraFogMode(Entity camera, int mode) { }
        public static void CameraFogRange(Entity camera, float near, float far) { }
        public static void CameraProjMode(Entity camera, int mode) { }
        /// <summary>
        /// The type argument is ignored, and the light is a bare node like a pivot. Blitz3D uses
        /// the type to choose a directional, point or spot light. The light colour, cone and
        /// ambient calls below are empty as well.
        /// </summary>
        public static Entity CreateLight(int type = 1, Entity parent = null) => new Node(N(parent)).Handle;
        public static void LightColor(Entity light, float red, float green, float blue) { }
        public static void LightConeAngles(Entity light, float inner, float outer) { }
        public static void AmbientLight(float red, float green, float blue) { }

        // --- picking: 2 = polygons, 1 and 3 = the mesh's bounding box
        public static void EntityPickMode(Entity e, int mode, bool obscurer = true) { if (N(e) != null) N(e).PickMode = mode; }

        static bool Visible(Node n) => n == null || (!n.Hidden && Visible(n.Parent));

        public static Entity CameraPick(Entity camera, float x, float y)
        {
            _picked = null;
            _pickX = _pickY = _pickZ = 0;
            var c = N(camera);
            if (c == null) return null;
            int[] vp = c.Viewport ?? new[] { 0, 0, GraphicsWidth(), GraphicsHeight() };
            double half = vp[2] / 2.0;
            double dx = (x - vp[0] - half) / half / c.Zoom, dy = -(y - vp[1] - vp[3] / 2.0) / half / c.Zoom;
            double[] w = World(c), o = { w[3], w[7], w[11] }, d = Apply(Unscale(w), dx, dy, 1, false);
            double best = double.MaxValue;
            foreach (var n in Node.All.Values)
            {
                if (n.PickMode == 0 || !Visible(n)) continue;
                var inv = Inv(World(n));
                double[] lo = Apply(inv, o[0], o[1], o[2], true), ld = Apply(inv, d[0], d[1], d[2], false);
                double t = n.PickMode == 2 ? HitTriangles(n, lo, ld) : HitBox(n, lo, ld);
                if (t < best) { best = t; _picked = n.Handle; }
            }
            if (_picked == null) return null;
            _pickX = (float)(o[0] + best * d[0]); _pickY = (float)(o[1] + best * d[1]); _pickZ = (float)(o[2] + best * d[2]);
            return _picked;
        }

        static double HitTriangles(Node n, double[] o, double[] d)
        {
            double best = double.MaxValue;
            foreach (var s in n.Surfaces)
                for (int i = 0; i + 2 < s.T.Count; i += 3)
                {
                    Vtx a = s.V[s.T[i]], b = s.V[s.T[i + 1]], c = s.V[s.T[i + 2]];
                    double e1x = b.X - a.X, e1y = b.Y - a.Y, e1z = b.Z - a.Z, e2x = c.X - a.X, e2y = c.Y - a.Y, e2z = c.Z - a.Z;
                    double px = d[1] * e2z - d[2] * e2y, py = d[2] * e2x - d[0] * e2z, pz = d[0] * e2y - d[1] * e2x;
                    double det = e1x * px + e1y * py + e1z * pz;
                    if (Math.Abs(det) < 1e-12) continue;
                    double sx = o[0] - a.X, sy = o[1] - a.Y, sz = o[2] - a.Z;
                    double u = (sx * px + sy * py + sz * pz) / det;
                    if (u < 0 || u > 1) continue;
                    double qx = sy * e1z - sz * e1y, qy = sz * e1x - sx * e1z, qz = sx * e1y - sy * e1x;
                    double v = (d[0] * qx + d[1] * qy + d[2] * qz) / det;
                    if (v < 0 || u + v > 1) continue;
                    double t = (e2x * qx + e2y * qy + e2z * qz) / det;
                    if (t > 0 && t < best) best = t;
                }
            return best;
        }

        static double HitBox(Node n, double[] o, double[] d)
        {
            double[] lo = { double.MaxValue, double.MaxValue, double.MaxValue }, hi = { double.MinValue, double.MinValue, double.MinValue };
            foreach (var s in n.Surfaces)
                foreach (var v in s.V)
                {
                    double[] p = { v.X, v.Y, v.Z };
                    for (int i = 0; i < 3; i++) { lo[i] = Math.Min(lo[i], p[i]); hi[i] = Math.Max(hi[i], p[i]); }
                }
            if (lo[0] > hi[0]) return double.MaxValue;
            double t0 = 0, t1 = double.MaxValue;
            for (int i = 0; i < 3 && t0 <= t1; i++)
            {
                if (Math.Abs(d[i]) < 1e-12) { if (o[i] < lo[i] || o[i] > hi[i]) return double.MaxValue; continue; }
                double a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                t0 = Math.Max(t0, Math.Min(a, b)); t1 = Math.Min(t1, Math.Max(a, b));
            }
            return t0 <= t1 ? t0 : double.MaxValue;
        }

        public static float PickedX() => _pickX;
        public static float PickedZ() => _pickZ;
        public static Entity PickedEntity() => _picked;

        // --- animation: a one-shot (mode 3) ends after the next UpdateWorld
        public static void Animate(Entity e, int mode = 1, float speed = 1, int sequence = 0, float transition = 0)
        {
            var n = N(e);
            if (n == null) return;
            // Speed, sequence and transition are ignored, and no frames ever advance. Only the
            // mode and the tick it started on are kept. Blitz3D instead plays the chosen sequence
            // at the given speed.
            n.AnimMode = mode;
            n.AnimStart = _worldTicks;
        }

        /// <summary>
        /// First, last and transition are dropped, so no frame range of the MD2 model is played.
        /// </summary>
        public static void AnimateMD2(Entity e, int mode = 1, float speed = 1, int first = 1, int last = 1, float transition = 0) => Animate(e, mode, speed);

        public static bool Animating(Entity e)
        {
            var n = N(e);
            // Worked case: Animate(e, 3) at tick 5 stores AnimStart 5. One UpdateWorld makes the
            // tick 6, and Animating then gives false, whatever the sequence's length. In Blitz3D a
            // one-shot lasts until its last frame.
            return n != null && n.AnimMode != 0 && !(n.AnimMode == 3 && _worldTicks > n.AnimStart);
        }

        /// <summary>
        /// Elapsed is ignored, and only the tick counter moves. Blitz3D's UpdateWorld also runs
        /// collisions and advances animations.
        /// </summary>
        public static void UpdateWorld(float elapsed = 1) { _worldTicks++; }
    }
}
