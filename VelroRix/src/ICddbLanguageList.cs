/*
 * Declares the native language list as a COM-imported dual interface, so its calls go through
 * runtime interop and there is no managed body. Callers can look up a language name by string id,
 * fetch a CddbLanguage by integer index or by string id, or walk the list with foreach.
 */
namespace VelroRix
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("F94B5678-20F6-4CCE-B8FB-0D618F1C04C2")]
    public interface ICddbLanguageList : IEnumerable
    {
        /// <summary>
        /// LanguageId goes in as a BSTR and the name comes back as a BSTR, which the interop layer
        /// turns into a .NET string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetLanguageName([In, MarshalAs(UnmanagedType.BStr)] string LanguageId);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbLanguage GetLanguage([In] int LanguageIndex);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbLanguage GetLanguageInfo([In, MarshalAs(UnmanagedType.BStr)] string LanguageId);
        /// <summary>
        /// DispId -4 is the standard COM new-enum member; the custom marshaler wraps the native
        /// IEnumVARIANT as an IEnumerator, and new hides IEnumerable.GetEnumerator so foreach uses
        /// this path.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
