// Stand-in for the Unity engine's SystemInfo (no Unity here): describes the machine the program runs on.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        // Stable for this machine and user.
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }
}
