/*
 * Wraps a COM URL manager. Most lookups take a disc and return a URL list as a COM interface, one
 * method per kind of link: cover, info, ad, menu, skin and plugin. GetTypedURLs and
 * GetAssociatedURLs narrow the lookup with a type string and, for associations, a property and a
 * value; GetURLAssociations takes no disc. The remaining calls act on single URLs: getting a
 * current URL string, submitting, deleting and going to one.
 */
namespace VelroRix
{
    using System;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None), Guid("A6FC89FC-8C3E-4877-A243-20874AF0AC8F"), TypeLibType(2)]
    [ComImport]
    public class CddbURLManagerClass : ICddbURLManager, CddbURLManager
    {
        /// <summary>
        /// The disc passes in as a COM interface pointer, and the list comes back wrapped the same
        /// way.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(1)]
        public virtual extern CddbURLList GetCoverURLs([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(2)]
        public virtual extern CddbURLList GetInfoURLs([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(3)]
        public virtual extern CddbURLList GetAdURLs([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(4)]
        public virtual extern CddbURLList GetMenuURLs([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(5)]
        public virtual extern CddbURLList GetSkinURLs([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(6)]
        public virtual extern CddbURLList GetPluginURLs([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc);
        /// <summary>
        /// Type is sent as a BSTR alongside the disc.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(7)]
        public virtual extern CddbURLList GetTypedURLs([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc, [In, MarshalAs(UnmanagedType.BStr)] string Type);
        /// <summary>
        /// Property and Value go in as BSTRs together with Type, so one call carries the whole
        /// filter.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(8)]
        public virtual extern CddbURLList GetAssociatedURLs([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc, [In, MarshalAs(UnmanagedType.BStr)] string Type, [In, MarshalAs(UnmanagedType.BStr)] string Property, [In, MarshalAs(UnmanagedType.BStr)] string Value);
        /// <summary>
        /// Takes no disc and no filter; the list returns as a COM interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(9)]
        public virtual extern CddbURLList GetURLAssociations();
        /// <summary>
        /// Takes a disc and a URL string and returns a string, with both strings converted between
        /// BSTR and managed form.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(10)]
        public virtual extern string GetCurrentURL([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc, [In, MarshalAs(UnmanagedType.BStr)] string URL);
        /// <summary>
        /// Takes the disc and a URL object as COM interfaces and returns nothing.
        /// </summary>
        [DispId(11)]
        public virtual extern void SubmitURL([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc, [In, MarshalAs(UnmanagedType.Interface)] CddbURL URL);
        [DispId(12)]
        public virtual extern void DeleteURL([In, MarshalAs(UnmanagedType.Interface)] CddbURL URL);
        /// <summary>
        /// Takes both a URL object and a raw URL string.
        /// </summary>
        [DispId(13)]
        public virtual extern void GotoURL([In, MarshalAs(UnmanagedType.Interface)] CddbURL URL, [In, MarshalAs(UnmanagedType.BStr)] string RawURL);
    }
}
