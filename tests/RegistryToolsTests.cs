/*
 * Tests run the ICE start-marker tool in its read, write and readwrite modes, plus a registry
 * reader, against a Box's registry. They check both the exit code and the status blocks: every
 * SUCCESS case here exits 0 and every FAIL case exits 99.
 */
using Xunit;

namespace Tests
{
    // RegReadWriteICEstart (the ICE start marker) and InhouseApps (the registry reader), on Mono's registry.
    public class RegistryToolsTests
    {
        [Fact]
        public void IceKeyIsReadWrittenAndGuarded()
        {
            using var b = new Box();
            // Reading before any write fails with 99 because the key does not exist yet.
            var r = b.Run("RegReadWriteICEstart.exe", "read");
            Assert.Equal(99, r.Code);
            Assert.Contains("FAIL\n\nRBA END STATUS:", r.Out);
            Assert.Contains("FAIL HKLM\\SOFTWARE\\Rackspace\\ICE NOT found", r.Out);

            // write stores ICEdate under the key, and ReadReg then finds that value in the Box's
            // registry.
            r = b.Run("RegReadWriteICEstart.exe", "write");
            Assert.Equal(0, r.Code);
            Assert.StartsWith("RBA START STATUS:", r.Out);
            Assert.Contains("SUCCESS\n\nRBA END STATUS:", r.Out);
            Assert.Contains("SUCCESS HKLM\\Software\\Rackspace\\ICE\\ICEdate was set to ", r.Out);
            Assert.Contains("name=\"ICEdate\"", b.ReadReg("software/rackspace/ice"));

            // With no argument the tool runs in read mode. Equal first and last indexes of "RBA
            // END DATA:" prove the data block is closed exactly once.
            r = b.Run("RegReadWriteICEstart.exe");
            Assert.Equal(0, r.Code);
            Assert.Contains("Program started in read mode.\nSUCCESS HKLM\\SOFTWARE\\Rackspace\\ICE found", r.Out);
            Assert.Equal(r.Out.IndexOf("RBA END DATA:"), r.Out.LastIndexOf("RBA END DATA:"));

            // readwrite refuses to run once the key already exists, failing with FAIL.ICE.KEY.
            r = b.Run("RegReadWriteICEstart.exe", "readwrite");
            Assert.Equal(99, r.Code);
            Assert.Contains("FAIL.ICE.KEY", r.Out);
        }

        [Fact]
        public void ReadWriteCreatesTheMissingKey()
        {
            using var b = new Box();
            // On a fresh Box, readwrite carries on past the missing key and creates it with
            // ICEdate.
            var r = b.Run("RegReadWriteICEstart.exe", "readwrite");
            Assert.Equal(0, r.Code);
            Assert.StartsWith("RBA START STATUS:", r.Out);
            Assert.Contains("Continuing Process since HKLM\\SOFTWARE\\Rackspace\\ICE NOT found", r.Out);
            Assert.Contains("SUCCESS HKEY_LOCAL_MACHINE\\software\\rackspace\\ice was created", r.Out);
            Assert.Contains("ICEdate", b.ReadReg("software/rackspace/ice"));
        }

        [Fact]
        public void RegReadPrintsTheValueOrNotFound()
        {
            using var b = new Box();
            b.Run("RegReadWriteICEstart.exe", "write");
            // The argument is a key path whose last part is the value name. The printed date is
            // slash-separated numbers ending in a four-digit year.
            var r = b.Run("InhouseApps.exe", "SOFTWARE\\Rackspace\\ICE\\ICEdate");
            Assert.Equal(0, r.Code);
            Assert.Contains("SUCCESS\n\nRBA END STATUS:", r.Out);
            Assert.Matches(@"SOFTWARE\\Rackspace\\ICE\\ICEdate = \d+/\d+/\d{4} ", r.Out);

            // A missing value gives 99 and a FAIL line naming the path.
            r = b.Run("InhouseApps.exe", "SOFTWARE\\Rackspace\\ICE\\Missing");
            Assert.Equal(99, r.Code);
            Assert.Contains("FAIL\n\nRBA END STATUS:", r.Out);
            Assert.Contains("FAIL SOFTWARE\\Rackspace\\ICE\\Missing not found.", r.Out);
        }
    }
}
