/*
 * Maps an asset path to its letter-shifted .wdf name and uses that file when it exists, otherwise
 * the plain path; the texture, mesh and file-type helpers all resolve their paths this way first.
 */
using System.IO;
using System.Text;
using BlitzEngine;

namespace QuaveRia
{
    // The game's art is stored under encrypted names: each letter of the file name shifted by one, extension .wdf
    public static class Content
    {
        public static string EncryptFileName(string path)
        {
            // Either slash style ends the directory; with none, slash is -1, so the whole path is
            // the name and no prefix is kept.
            var slash = path.LastIndexOfAny(new[] { '/', '\\' });
            var name = path.Substring(slash + 1);
            // Only the last extension is dropped, so a.b.jpg keeps a.b.
            var dot = name.LastIndexOf('.');
            if (dot >= 0)
            {
                name = name.Substring(0, dot);
            }

            var encrypted = new StringBuilder(name.Length);
            foreach (var c in name)
            {
                if (c >= 'a' && c <= 'z')
                {
                    // Example: Data/Models/coin/coin.3ds becomes Data/Models/coin/dpjo, and z
                    // wraps to a.
                    encrypted.Append(c == 'z' ? 'a' : (char)(c + 1));
                }
                else if (c >= 'A' && c <= 'Z')
                {
                    encrypted.Append(c == 'Z' ? 'A' : (char)(c + 1));
                }
                else
                {
                    encrypted.Append(c);
                }
            }
            return path.Substring(0, slash + 1) + encrypted;
        }

        public static Texture MyLoadTexture(string path, int flags = 1)
        {
            return Blitz3D.LoadTexture(FindFile(path), flags);
        }

        public static Entity MyLoadMesh(string path, Entity parent = null)
        {
            return Blitz3D.LoadMesh(FindFile(path), parent);
        }

        public static int MyFileType(string path)
        {
            path = FindFile(path);
            if (File.Exists(path))
            {
                return 1;
            }
            return Directory.Exists(path) ? 2 : 0;
        }

        private static string FindFile(string path)
        {
            var encrypted = EncryptFileName(path) + ".wdf";
            // The .wdf copy wins when both exist; File.Exists ignores a directory of that name.
            return File.Exists(encrypted) ? encrypted : path;
        }
    }
}
