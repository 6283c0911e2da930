/*
 * Wraps a COM URL object whose one declared method checks certification of a single property and
 * reports it as an int.
 */
namespace VelroRix
{
    using System;
    using System.Runtime.InteropServices;

    [TypeLibType(2), Guid("03E5B508-E90A-424F-A69C-B8DC7690831E"), ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class CddbURLClass : ICddbURL, CddbURL
    {
        [DispId(9)]
        public virtual extern int IsPropertyCertified([In] CDDBProperty Property);
    }
}
