using System.Reflection;
using Veltatec.Shell;
using Veltatec.Shell.Tools;
using Xunit;

namespace Veltatec.Tests
{
    public class ShellTests
    {
        [Theory]
        [InlineData("abcdefgh12", false)]
        [InlineData("Abcdefgh1", false)]
        [InlineData("ABCDEFGHIJ", false)]
        [InlineData("abcdefgh1!", true)]
        [InlineData("Abcdefghi1", true)]
        [InlineData("ABCDEFGH j", true)]
        public void PasswordNeedsTenCharactersOfThreeClasses(string password, bool accepted)
        {
            Assert.Equal(accepted, PasswordRules.CheckPasswordComplexity(password));
        }

        [Fact]
        public void StoredHashMatchesOnlyTheSamePasswordAtTheSameLevel()
        {
            var stored = PasswordRules.GetHashString("Abcdefgh1!", AccessLevel.User);
            Assert.Matches("^[0-9a-f]{64}$", stored);
            Assert.Equal(stored, PasswordRules.GetHashString("Abcdefgh1!", AccessLevel.User));
            Assert.NotEqual(stored, PasswordRules.GetHashString("Abcdefgh1!", AccessLevel.Admin));
            Assert.NotEqual(stored, PasswordRules.GetHashString("Abcdefgh1?", AccessLevel.User));
        }

        [Fact]
        public void KeyToolRefusesMissingOrMalformedKey()
        {
            Assert.False(KeyTool.CheckRegistryKey());
            var checkKey = typeof(KeyTool).GetMethod("CheckKey", BindingFlags.NonPublic | BindingFlags.Static);
            // No key, no last run, and a key whose check byte does not match its low bytes.
            Assert.False((bool)checkKey.Invoke(null, new object[] { 0u, 1u }));
            Assert.False((bool)checkKey.Invoke(null, new object[] { 0xab55aa55u, 0u }));
            Assert.False((bool)checkKey.Invoke(null, new object[] { 0xab55aa55u, 1u }));
        }
    }
}
