/*
 * Lays out a GUID-shaped struct: one 32-bit field, two 16-bit fields, then eight trailing
 * elements.
 */
namespace WinMailCOM {
    
    
    public struct _GUID {
        public uint Data1;
        public ushort Data2;
        public ushort Data3;
        /// <summary>
        /// Data4 is marshaled inline as a fixed array of eight elements, not as a pointer.
        /// </summary>
        [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=8)]
        public char[] Data4;
    }
}
