using System;
using System.Security.Cryptography;
using System.Text;

namespace Veltatec.Shell.Tools
{
    /// <summary>
    /// Password rules of PasswordWindow: salted hashes per level and complexity.
    /// </summary>
    public static class PasswordRules
    {
        /// <summary>
        /// Separate salts make the same password hash differently per level; changing either
        /// invalidates its stored hash.
        /// </summary>
        private static string _saltUser = "|^5ChFl1+)";
        private static string _saltAdmin = "7|^ChFl)+2";
        /// <summary>
        /// Converts string into secure password hash
        /// </summary>
        /// <param name="inputString">string to convert</param>
        /// <returns>hashed string</returns>
        public static string GetHashString(string inputString, AccessLevel accessLevel)
        {
            // SHA-256 gives 32 bytes, so the result is 64 lowercase hex characters; stored hashes
            // must use that same form because comparison is ordinal.
            var sha = SHA256.Create();
            //get salted string
            var saltString = (accessLevel == AccessLevel.Admin) ? _saltAdmin : _saltUser;
            // Salt is prepended to the typed text before UTF-8 encoding.
            var bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(saltString + inputString));

            //convert to string
            var sb = new StringBuilder();
            foreach (Byte b in bytes)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString(); //return hashed string
        }

        /// <summary>
        /// Check password complexity
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public static bool CheckPasswordComplexity(string password)
        {
            // Rule: at least 10 characters and at least three of four classes. Example:
            // "abcdefgh12" has 2 classes and fails; "abcdefgh1!" has 3 and passes.
            if (string.IsNullOrEmpty(password) || password.Length < 10)
            {
                return false;
            }

            int upperCase = 0;
            int lowerCase = 0;
            int numeric = 0;
            int special = 0;

            for (int i = 0; i < password.Length; i++)
            {
                if (password[i] >= 'A' && password[i] <= 'Z')
                {
                    // Flags are set, not incremented, so each class counts at most once.
                    upperCase = 1;
                }
                else if (password[i] >= 'a' && password[i] <= 'z')
                {
                    lowerCase = 1;
                }
                else if (password[i] >= '0' && password[i] <= '9')
                {
                    numeric = 1;
                }
                else
                {
                    // Anything outside ASCII letters and digits counts as special, including
                    // spaces and non-ASCII letters.
                    special = 1;
                }
            }
            return ((upperCase + lowerCase + numeric + special) >= 3);
        }
    }
}
