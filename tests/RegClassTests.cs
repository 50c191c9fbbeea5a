using System;
using System.IO;
using Studio.LicenseControl;
using Xunit;

namespace Studio.LicenseControl.Tests
{
    public class RegClassTests
    {
        const string Mac = "00-1A-2B-3C-4D-5E";
        const string App = "0A1B2C3D";
        readonly RegClass reg = new RegClass();

        [Fact]
        public void SiteCodeReadsBackAsMacAndApp()
        {
            string code = reg.CreateSiteCode(Mac, App);
            Assert.Matches("^([0-9A-F]{4} ){10}[0-9A-F]{2}$", code);
            Assert.Equal(Mac + "," + App, reg.GetSiteCodeInfo(code));
        }

        [Fact]
        public void SiteKeyReadsBackAsMacAndApp()
        {
            Assert.Equal(Mac + "," + App, reg.GetSiteKeyInfo(reg.CreateSiteKey(Mac, App)));
        }

        [Fact]
        public void LocalValidationAcceptsOnlyAKeyForTheSameMac()
        {
            string code = reg.CreateSiteCode(Mac, App);
            Assert.Equal(Mac + "," + App, reg.Validate(code, reg.CreateSiteKey(Mac, App), "L"));
            Assert.Equal("-1", reg.Validate(code, reg.CreateSiteKey("00-1A-2B-3C-4D-5F", App), "L"));
        }

        [Fact]
        public void SiteValidationWritesTheKeyAndLoadLicenseReadsItBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string code = reg.CreateSiteCode(Mac, App);
            string key = reg.CreateSiteKey(Mac, App);
            Directory.CreateDirectory(folder);
            try
            {
                Assert.Equal("-1", reg.LoadLicense(folder, code));
                Assert.Equal("0", reg.Validate(code, key, "S", folder));
                Assert.Equal(key, File.ReadAllText(Path.Combine(folder, "StudioLicense.lic")).Trim());
                Assert.Equal(Mac + "," + App, reg.LoadLicense(folder, code));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void MalformedInputIsRefused()
        {
            Assert.Equal("-1", reg.CreateSiteCode("00-1A-2B-3C-4D", App));
            Assert.Equal("-1", reg.CreateSiteKey(Mac, "0A1B2C3"));
            string code = reg.CreateSiteCode(Mac, App);
            Assert.Equal("-1", reg.GetSiteCodeInfo(code.ToLower()));
            Assert.Equal("-1", reg.GetSiteCodeInfo(code.Substring(2)));
        }
    }
}
