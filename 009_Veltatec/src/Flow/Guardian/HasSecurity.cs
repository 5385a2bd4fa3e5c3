/*
 * Checks that the calculation libraries on disk match expected SHA-1 digests. SafetyCheck first
 * hashes the managed assembly that defines Gost31369, then each of four native DLLs through
 * CheckNativeDll, and logs every computed digest. A mismatch, or any exception while reading or
 * hashing, makes the check return false. Because of the early returns and the short-circuiting &&,
 * files after the first failure are not hashed.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using Veltatec.Calc;
using Veltatec.Tools;

namespace Veltatec.Flow.Guardian
{
    public class HasSecurity : IGuardian
    {
        private readonly ILogger _logger;

        public HasSecurity(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// The path is built from the current working directory, not the executable's folder, so
        /// the result depends on where the process was started. A missing or unreadable file gives
        /// false rather than an exception.
        /// </summary>
        private bool CheckNativeDll(string dllName, in byte[] data)
        {
            var fName = Directory.GetCurrentDirectory() + "\\" + dllName;

            try
            {
                var sha1 = SHA1.Create().ComputeHash(System.IO.File.ReadAllBytes(fName));

                _logger.Info("Проверка {2}: {0}, sha1: {1}", fName, HasSystem.BitToString(sha1), dllName);

                return HasSystem.ByteArrayCompare(data, sha1);
            }
            catch (Exception ex)
            {
                _logger.Warning("Ошибка проверки {0}: " + ex, dllName);
                return false;
            }
        }

        public bool SafetyCheck()
        {
            var result = true;

            // Expected 20-byte digests, one per checked file. Each must be replaced whenever its
            // library is rebuilt, or SafetyCheck returns false.
            var CalcLib = new byte[]
                { 127, 33, 121, 152, 232, 64, 168, 77, 250, 120, 189, 59, 217, 217, 117, 146, 144, 219, 60, 8 };

            var CalcLib34723 = new byte[]
                { 142, 3, 85, 149, 81, 141, 217, 234, 182, 93, 41, 141, 125, 176, 248, 38, 164, 32, 82, 124 };

            var CalcLib31371720 = new byte[]
                { 204, 107, 204, 60, 191, 142, 165, 179, 13, 205, 209, 61, 250, 63, 40, 74, 210, 122, 87, 200 };
            var CalcLib3136921 = new byte[]
                { 216, 9, 82, 231, 254, 126, 139, 246, 182, 0, 253, 153, 254, 166, 219, 201, 173, 71, 167, 152 };
            
            var CalcLib3470420 = new byte[]
                { 171, 15, 85, 109, 205, 88, 246, 44, 30, 113, 108, 246, 153, 224, 126, 53, 71, 41, 151, 71, };
            
            try
            {
                // The file is found through a type it defines, so the hash covers the assembly
                // file the process actually loaded.
                var assembly = Assembly.GetAssembly(typeof(Gost31369));

                var sha1 = SHA1.Create().ComputeHash(System.IO.File.ReadAllBytes(assembly.Location));

                _logger.Info("Проверка Veltatec.Calc.dll: {0}, sha1: {1}", assembly.Location,
                    HasSystem.BitToString(sha1));

                // ByteArrayCompare decides the match. Any byte difference between stored and
                // computed digest fails the check.
                result = result && HasSystem.ByteArrayCompare(CalcLib, sha1);
            }
            catch (Exception ex)
            {
                _logger.Warning("Ошибка проверки Veltatec.Calc.dll" + ex);
                return false;
            }

            if (!result) return false;

            result = result && CheckNativeDll("CalcLib_34723_2021.dll", CalcLib34723);
            if (!result) return false;
            result = result && CheckNativeDll("CalcLib31371720.dll", CalcLib31371720);
            if (!result) return false;
            result = result && CheckNativeDll("CalcLib3136921.dll", CalcLib3136921);
            // This call runs only when every earlier check passed, since && skips it once result
            // is false.
            result = result && CheckNativeDll("CalcLib3470420.dll", CalcLib3470420);
            return result;
        }
    }
}
