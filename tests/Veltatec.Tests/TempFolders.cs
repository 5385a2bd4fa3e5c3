using System.IO;
using Veltatec.Tools;

namespace Veltatec.Tests
{
    /// <summary>The workstation's chromatogram and method folders under a fresh temporary folder.</summary>
    internal class TempFolders : RegistryVeltatecInfoProvider
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        public override string GetChromatogramStoragePath() => Path.Combine(Root, "chrm");
        public override string GetMethodStoragePath() => Path.Combine(Root, "mtd");
    }
}
