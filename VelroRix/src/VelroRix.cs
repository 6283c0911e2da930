/*
 * Declares managed views of COM interfaces so .NET code can call into an existing COM component.
 * One interface exposes URL lists, which can be reached by enumeration, by category name or by
 * index. The other loads, saves and edits tag data from a file, a memory buffer or a disc track.
 * Every call goes through the runtime's COM interop layer, which turns strings into BSTRs and
 * object arguments into VARIANTs, and wraps returned interfaces as the declared managed types.
 */
namespace VelroRix {
    using System;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// With ComImport the runtime never creates this type itself. It only wraps COM objects that
    /// answer for this GUID, so the GUID must match the component's definition.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("6B8C7531-6D49-4596-8B4E-312E3D95B650")]
    [TypeLibTypeAttribute(((short)(4160)))]
    public interface ICddbURLTree : System.Collections.IEnumerable {
        
        /// <summary>
        /// DispId -4 is the standard COM enumerator ID. The custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, so foreach can walk the list. The new modifier lets this
        /// marshaled member stand in place of the inherited IEnumerable one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshale" +
            "r, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f1" +
            "1d50a3a")]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// The category string crosses as a BSTR, and the matching list comes back as a CddbURLList
        /// interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        CddbURLList CategoryList([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Category);
        
        /// <summary>
        /// The COM object, not this declaration, decides which ListIndex values are accepted.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        CddbURLList GetURLList([InAttribute()] int ListIndex);
    }
    
    /// <summary>
    /// No InterfaceType is given, so the interface defaults to dual, and the order of its members
    /// fixes the vtable slots the runtime calls through. Reordering or inserting a member here
    /// shifts every call after it.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("13BD962C-EDBE-4806-A9AA-F08F1D33574C")]
    [TypeLibTypeAttribute(((short)(4160)))]
    public interface ICddbWMATag : ICddbFileTag {
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(16)]
        void LoadFromFile([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Filename, [InAttribute()] int Readonly);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(17)]
        void BindToFile([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Filename, [InAttribute()] int Readonly);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(18)]
        void SaveToFile([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Filename);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(19)]
        void Commit();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(20)]
        void Clear();
        
        /// <summary>
        /// Buffer is marshaled as a VARIANT, and BufferSize is passed beside it as a separate int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(21)]
        void LoadFromBuffer([InAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] object Buffer, [InAttribute()] int BufferSize);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(22)]
        int GetBufferSize();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(23)]
        void SaveToBuffer([InAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] object Buffer, [InAttribute()] int BufferSize);
        
        /// <summary>
        /// Frame selects the text frame, and the text comes back as a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(24)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string GetTextFrame([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Frame);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(25)]
        void SetTextFrame([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Frame, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Text);
        
        /// <summary>
        /// Disc crosses as a COM interface pointer, together with the caller's TrackNum.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(101)]
        void InitFromDisc([InAttribute()] [MarshalAsAttribute(UnmanagedType.Interface)] ICddbDisc Disc, [InAttribute()] int TrackNum);
    }
}
