using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Veltatec.File;
using Veltatec.Link;
using Veltatec.Tools;
using Xunit;

namespace Veltatec.Tests
{
    public class LinkTests : IDisposable
    {
        internal class Folders : RegistryVeltatecInfoProvider
        {
            public readonly string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            public override string GetChromatogramStoragePath() => Path.Combine(Root, "chrm");
            public override string GetMethodStoragePath() => Path.Combine(Root, "mtd");
        }

        private readonly Folders _folders = new Folders();

        public void Dispose()
        {
            if (Directory.Exists(_folders.Root))
                Directory.Delete(_folders.Root, true);
        }

        private Workstation Start(IDictionary<string, double> composition)
        {
            var workstation = new Workstation(_folders, composition) { Delay = 10, TimeScale = 0.001 };
            workstation.Start();
            return workstation;
        }

        [Fact]
        public void AssayLeavesChromatogramWithPeaksByComposition()
        {
            var composition = new Dictionary<string, double> { { "Метан", 90 }, { "Этан", 6 }, { "Пропан", 3 } };
            var workstation = Start(composition);
            workstation.SaveMethod("Газ", 200, new Dictionary<string, double> { { "Пропан", 150 }, { "Метан", 40 }, { "Азот", 20 }, { "Этан", 90 } });
            var stopped = new ManualResetEventSlim();
            workstation.AssayChanged += (started, channel) => { if (!started && channel == 1) stopped.Set(); };

            workstation.ConnectDevice(0);
            workstation.ChangeMethod(1, "Газ");
            workstation.StartAssay(0, 1);

            Assert.True(stopped.Wait(10000));
            var doc = new VeltatecDoc(Directory.GetFiles(_folders.GetChromatogramStoragePath(), "Газ_*.stg").Single());
            Assert.True(doc.ReadAll());
            Assert.Equal(new[] { "Метан", "Этан", "Пропан" }, doc.Peaks.Select(p => p.Comment));
            Assert.All(doc.Peaks, p => Assert.Equal(1000 * composition[p.Comment], p.Area, 1000 * composition[p.Comment] * 0.01));
            Assert.Equal("Газ", doc.Passport.Method);
        }

        [Fact]
        public void RegistrationAnswerIsNotRegistered()
        {
            int? status = null;
            var workstation = Start(new Dictionary<string, double>());
            var answered = new ManualResetEventSlim();
            workstation.RegistrationStatusResponse += s => { status = s; answered.Set(); };
            workstation.RegistrationStatusRequest();
            Assert.True(answered.Wait(5000));
            Assert.NotEqual(1, status);
        }
    }
}
