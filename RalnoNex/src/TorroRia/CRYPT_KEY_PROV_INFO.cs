/*
 * Sequential layout with the Unicode charset mirrors the native key-provider record. Both strings
 * marshal as pointers to wide strings, and field order must stay as declared.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Runtime.InteropServices;

namespace TorroRia
{
  [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
    public struct CRYPT_KEY_PROV_INFO
    {
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszContainerName;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszProvName;
        public uint dwProvType;
        public uint dwFlags;
        /// <summary>
        /// cProvParam holds the number of entries at rgProvParam.
        /// </summary>
        public uint cProvParam;
        public IntPtr rgProvParam;
        public uint dwKeySpec;
    }
}
