// Stands for ASP.NET Identity's password hasher (Microsoft.AspNet.Identity, not served by any registry):
// its v2 hash form, PBKDF2 over the System.Security.Cryptography classes.
using System;
using System.Linq;
using System.Security.Cryptography;

namespace Microsoft.AspNet.Identity
{
    /// <summary>
    /// Password hashes of the user table in the ASP.NET Identity (v2) form: base64 of a zero byte,
    /// a 16-byte salt and 32 bytes of PBKDF2 (HMAC-SHA1, 1000 iterations).
    /// </summary>
    public static class PasswordHasher
    {
        public static string HashPassword(string password)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, 16, 1000))
                return Convert.ToBase64String(new byte[] { 0 }.Concat(pbkdf2.Salt).Concat(pbkdf2.GetBytes(32)).ToArray());
        }

        public static bool VerifyHashedPassword(string hashedPassword, string password)
        {
            byte[] hash;
            try { hash = Convert.FromBase64String(hashedPassword ?? ""); }
            catch (FormatException) { return false; }
            if (hash.Length != 49 || hash[0] != 0 || password == null)
                return false;
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, hash.Skip(1).Take(16).ToArray(), 1000))
                return pbkdf2.GetBytes(32).SequenceEqual(hash.Skip(17));
        }
    }
}
