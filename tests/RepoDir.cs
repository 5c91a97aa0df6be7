using System;
using System.IO;

namespace RalneTec.Tests
{
    // The checkout the tests run from: the folder of RalneTec.sln above the test binaries.
    internal static class RepoDir
    {
        internal static string Root()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "RalneTec.sln"))) dir = dir.Parent;
            return dir.FullName;
        }
    }
}
