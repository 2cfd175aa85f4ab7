// Stand-in for the Blitz3D engine: files and folders on disk, binary streams, strings, and the process (End, ExecFile).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BlitzEngine
{
    public static partial class Blitz3D
    {
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        // --- folders: NextFile yields ".", "..", the entries, then ""
        public static Dir ReadDir(string path)
        {
            var d = new Dir();
            if (!Directory.Exists(path)) return d;
            d.Names.Enqueue(".");
            d.Names.Enqueue("..");
            foreach (var name in Directory.GetFileSystemEntries(path).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal)) d.Names.Enqueue(name);
            return d;
        }

        public static string NextFile(Dir dir) => dir != null && dir.Names.Count > 0 ? dir.Names.Dequeue() : "";
        public static void CloseDir(Dir dir) { dir?.Names.Clear(); }
        public static void DeleteFile(string path) { if (File.Exists(path)) File.Delete(path); }

        /// <summary>Deletes an empty folder, as Blitz does.</summary>
        public static void DeleteDir(string path) { if (Directory.Exists(path) && !Directory.EnumerateFileSystemEntries(path).Any()) Directory.Delete(path); }

        // --- streams: little-endian; a string is an int32 length and its bytes
        static BinaryReader R(Stream f) => new BinaryReader(f.S, Latin1, true);
        static BinaryWriter W(Stream f) => new BinaryWriter(f.S, Latin1, true);

        public static int ReadInt(Stream file) => file == null ? 0 : R(file).ReadInt32();
        public static float ReadFloat(Stream file) => file == null ? 0 : R(file).ReadSingle();
        public static string ReadString(Stream file)
        {
            if (file == null) return "";
            var r = R(file);
            return Latin1.GetString(r.ReadBytes(r.ReadInt32()));
        }
        public static void WriteInt(Stream file, int value) { if (file != null) W(file).Write(value); }
        public static void WriteFloat(Stream file, float value) { if (file != null) W(file).Write(value); }
        public static void WriteByte(Stream file, byte value) { if (file != null) W(file).Write(value); }

        public static void WriteString(Stream file, string value)
        {
            if (file == null) return;
            var bytes = Latin1.GetBytes(value ?? "");
            W(file).Write(bytes.Length);
            W(file).Write(bytes);
        }

        // --- strings, 1-based and clamped like Blitz
        public static string Left(string s, int n) => n <= 0 || s == null ? "" : n >= s.Length ? s : s.Substring(0, n);
        public static string Right(string s, int n) => n <= 0 || s == null ? "" : n >= s.Length ? s : s.Substring(s.Length - n);

        public static string Mid(string s, int start, int count = -1)
        {
            if (s == null || start > s.Length) return "";
            if (start < 1) start = 1;
            int rest = s.Length - start + 1;
            return s.Substring(start - 1, count < 0 || count > rest ? rest : count);
        }

        public static float Sqr(float x) => (float)Math.Sqrt(x);

        // --- the process
        public static void SeedRnd(int seed) { }
        /// <summary>
        /// The message goes to standard error here, while Blitz3D writes it to its debugger's log.
        /// </summary>
        public static void DebugLog(string message) => Console.Error.WriteLine(message);

        public static void End()
        {
            Console.Out.Flush();
            Environment.Exit(0);
        }

        /// <summary>
        /// Blitz3D shows the message and ends the program. This stub throws a Blitz3DException
        /// flagged as a runtime error, so the program stops only if nothing catches it.
        /// </summary>
        public static void RuntimeError(string message) => throw new Blitz3DException(message) { RuntimeError = true };

        /// <summary>A URL is only printed; an .exe found here or beside the program is started with Mono. 0 when nothing was done.</summary>
        public static int ExecFile(string command)
        {
            if (command.Contains("://") || command.StartsWith("www", StringComparison.OrdinalIgnoreCase) || command.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                Out("ExecFile: " + command);
                return 1;
            }
            var path = File.Exists(command) ? command : Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location ?? "") ?? "", command);
            if (!File.Exists(path)) return 0;
            Out("ExecFile: " + command);
            if (path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                Process.Start(new ProcessStartInfo("mono", "\"" + Path.GetFullPath(path) + "\"") { UseShellExecute = false });
            return 1;
        }
    }
}
