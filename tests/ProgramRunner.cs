using System;
using System.Diagnostics;
using System.IO;
using System.Text;

// one test at a time: the Mono test host then has one program of its own running at most
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Runs a built program of the repository's bin/ with Mono, driven by a stand-in input script (BLITZ_INPUT).
    public static class ProgramRunner
    {
        public static string BinDir
        {
            get
            {
                string dir = Path.GetDirectoryName(new Uri(typeof(ProgramRunner).Assembly.CodeBase).LocalPath); // not the shadow copy
                // Climbs to the first ancestor holding bin/BlitzEngine.dll. If none has it, dir
                // ends null and Path.Combine throws.
                while (dir != null && !File.Exists(Path.Combine(dir, "bin", "BlitzEngine.dll")))
                {
                    dir = Path.GetDirectoryName(dir);
                }
                return Path.Combine(dir, "bin");
            }
        }

        public static string NewWorkDir()
        {
            // A fresh folder on every call. Nothing here deletes it.
            string dir = Path.Combine(Path.GetTempPath(), "watest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // An input script for one program, one step a second: "X Y [left|right]" (the pointer moves there, then clicks),
        // a command ("key NAME", "type TEXT", "move X Y"), or a line with its own time ("+60000 key Escape").
        public static string Script(string program, params string[] steps)
        {
            var script = new StringBuilder("@" + program + "\n");
            foreach (string step in steps)
            {
                string[] p = step.Split(' ');
                // "120 45 left" gives "+1000 move 120 45" then "+100 click 120 45 left". "key
                // Escape" gives "+1000 key Escape". An empty step throws on step[0].
                script.Append(step[0] == '+' ? step + "\n" : char.IsDigit(step[0]) ? $"+1000 move {p[0]} {p[1]}\n+100 click {step}\n" : "+1000 " + step + "\n");
            }
            return script.ToString();
        }

        // exitCode is -1 when the program was still running after timeoutMs and was killed, with any game it started.
        // The test host reads no pipe of its own: the program's output goes through cat to a file, and the shell ends
        // when every program that holds that pipe (the launcher and the game it starts) has ended.
        public static (int ExitCode, string Output) RunProgram(string exeName, string workDir, string script, int timeoutMs = 60000)
        {
            string scriptFile = Path.Combine(workDir, "input.script"), outputFile = Path.Combine(workDir, "output.txt");
            File.WriteAllText(scriptFile, script ?? "");
            // setsid -w puts the shell in a new process group whose id is p.Id and waits for it.
            // pipefail lets mono's exit code through cat. stderr is discarded.
            var psi = new ProcessStartInfo("setsid", "-w bash -o pipefail -c 'mono --debug \"$0\" 2>/dev/null | cat > output.txt' \"" + Path.Combine(BinDir, exeName) + "\"")
            {
                WorkingDirectory = workDir,
                UseShellExecute = false
            };
            psi.EnvironmentVariables["BLITZ_INPUT"] = scriptFile;
            using (var p = Process.Start(psi))
            {
                int exitCode = -1;
                if (p.WaitForExit(timeoutMs))
                {
                    exitCode = p.ExitCode;
                }
                else
                {
                    // The negative id kills the whole group, including any game the launcher
                    // started.
                    using (var kill = Process.Start("kill", "-KILL -- -" + p.Id)) kill.WaitForExit();
                    // Output written before the kill is still read back.
                    p.WaitForExit(5000);
                }
                return (exitCode, File.Exists(outputFile) ? File.ReadAllText(outputFile) : "");
            }
        }
    }
}
