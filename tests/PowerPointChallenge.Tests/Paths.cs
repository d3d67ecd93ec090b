using System;
using System.IO;
using Xunit;

// The tests share the process's current folder and environment, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PowerPointChallenge.Tests
{
    static class Paths
    {
        public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);

        public static readonly string Program = Path.Combine(Root, "PowerPointChallenge");

        public static readonly string Deck = Path.Combine(Program, "pptChallenge.ppt");

        public static readonly string Camera = Path.Combine(Root, "stubs", "camera");

        private static string FindRoot(string folder)
        {
            return Directory.Exists(Path.Combine(folder, "stubs")) ? folder : FindRoot(Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar)));
        }
    }
}
