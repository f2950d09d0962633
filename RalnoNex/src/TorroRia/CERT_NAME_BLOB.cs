/*
 * Sequential layout keeps native field order: the byte count cbData, then the pointer pbData.
 */
namespace TorroRia
{
	using System;
	using System.Security.Cryptography;
	using System.Runtime.InteropServices;
    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_NAME_BLOB {
        public Int32 cbData;
        public IntPtr pbData;
    }
}
