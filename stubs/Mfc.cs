// Stand-in for the parts of MFC that the module calls: CArchive (storing or loading over a .NET
// stream that the host opens), the CString views (ATL.bh, bi, bn, bp) with a string table that the
// host fills, the string manager, CRuntimeClass, CDC, CRect and CWin32Window.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>An archive on a stream: a GCHandle of its BinaryWriter (storing) or BinaryReader.</summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct CArchive
{
    [FieldOffset(0)] internal int m_bStoring;
    [FieldOffset(4)] internal int m_hStream;

    internal static void Open(CArchive* ar, Stream stream, bool storing)
    {
        object rw = storing ? new BinaryWriter(stream) : (object)new BinaryReader(stream);
        ar->m_bStoring = storing ? 1 : 0;
        ar->m_hStream = (int)(IntPtr)GCHandle.Alloc(rw);
    }

    internal static void Close(CArchive* ar)
    {
        GCHandle h = (GCHandle)new IntPtr(ar->m_hStream);
        (h.Target as BinaryWriter)?.Flush();
        h.Free();
        ar->m_hStream = 0;
    }

    internal static BinaryWriter Writer(CArchive* ar) => (BinaryWriter)((GCHandle)new IntPtr(ar->m_hStream)).Target;

    internal static BinaryReader Reader(CArchive* ar) => (BinaryReader)((GCHandle)new IntPtr(ar->m_hStream)).Target;
}

[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct CRuntimeClass
{
    [FieldOffset(0)] internal sbyte* m_lpszClassName;
    [FieldOffset(4)] internal int m_nObjectSize;

    internal static CRuntimeClass* Make(string className, int objectSize)
    {
        CRuntimeClass* c = (CRuntimeClass*)Module1.@new((uint)sizeof(CRuntimeClass));
        c->m_lpszClassName = (sbyte*)Marshal.StringToHGlobalAnsi(className);
        c->m_nObjectSize = objectSize;
        return c;
    }
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
internal struct CRect
{
    [FieldOffset(0)] internal int left;
    [FieldOffset(4)] internal int top;
    [FieldOffset(8)] internal int right;
    [FieldOffset(12)] internal int bottom;
}

[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct CDC { [FieldOffset(4)] internal HDC__* m_hDC; }

namespace ATL
{
    /// <summary>A CString: a pointer to its UTF-16 characters, null when empty.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal unsafe struct bh
    {
        [FieldOffset(0)] internal char* m_pszData;

        internal static void Assign(bh* s, string value)
        {
            Module1.delete(s->m_pszData);
            s->m_pszData = string.IsNullOrEmpty(value) ? null : (char*)Marshal.StringToHGlobalUni(value);
        }
    }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal struct bi { }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal struct bn { }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal struct bp { }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal struct IAtlStringMgr { }
}

namespace Microsoft.VisualC.MFC
{
    /// <summary>The owner window of a dialog, given by its native handle.</summary>
    internal unsafe class CWin32Window : IWin32Window
    {
        internal CWin32Window(HWND__* hWnd) => Handle = (IntPtr)hWnd;

        public IntPtr Handle { get; }
    }
}

internal partial class Module1
{
    private static readonly unsafe char* EmptyString = (char*)Marshal.StringToHGlobalUni("");
    private static unsafe ATL.IAtlStringMgr* stringManager;

    /// <summary>The string table of the host's resources, by id.</summary>
    internal static readonly Dictionary<uint, string> StringTable = new Dictionary<uint, string>();

    internal static unsafe int bwt(CArchive* ar) => ar->m_bStoring;

    internal static unsafe void bwu(CArchive* ar, double d) => CArchive.Writer(ar).Write(d);

    internal static unsafe void bwu(CArchive* ar, uint u) => CArchive.Writer(ar).Write(u);

    internal static unsafe void bwu(CArchive* ar, bool b) => CArchive.Writer(ar).Write(b);

    internal static unsafe void bwv(CArchive* ar, double* d) => *d = CArchive.Reader(ar).ReadDouble();

    internal static unsafe void bwv(CArchive* ar, uint* u) => *u = CArchive.Reader(ar).ReadUInt32();

    internal static unsafe void bwv(CArchive* ar, bool* b) => *b = CArchive.Reader(ar).ReadBoolean();

    internal static unsafe void cci(CArchive* ar, ATL.bh* s) => CArchive.Writer(ar).Write(new string(dgg((ATL.bn*)s)));

    internal static unsafe void cch(CArchive* ar, ATL.bh* s) => ATL.bh.Assign(s, CArchive.Reader(ar).ReadString());

    internal static unsafe int cjq(CArchive* ar) => bwt(ar);

    internal static unsafe void cjr(CArchive* ar, double d) => bwu(ar, d);

    internal static unsafe void cjr(CArchive* ar, uint u) => bwu(ar, u);

    internal static unsafe void cjr(CArchive* ar, bool b) => bwu(ar, b);

    internal static unsafe void cjs(CArchive* ar, double* d) => bwv(ar, d);

    internal static unsafe void cjs(CArchive* ar, uint* u) => bwv(ar, u);

    internal static unsafe void cjs(CArchive* ar, bool* b) => bwv(ar, b);

    internal static unsafe void cqp(CArchive* ar, ATL.bh* s) => cci(ar, s);

    internal static unsafe void cqo(CArchive* ar, ATL.bh* s) => cch(ar, s);

    /// <summary>CString::GetString: never null, an empty string is "".</summary>
    internal static unsafe char* dgg(ATL.bn* s)
    {
        char* p = ((ATL.bh*)s)->m_pszData;
        return p != null ? p : EmptyString;
    }

    internal static unsafe bool dxq(ATL.bp* s) => *dgg((ATL.bn*)s) == '\0';

    /// <summary>CString::LoadString: a missing id leaves the string as it was and returns 0.</summary>
    internal static unsafe int dya(ATL.bh* s, uint id)
    {
        if (!StringTable.TryGetValue(id, out string text))
        {
            return 0;
        }
        ATL.bh.Assign(s, text);
        return 1;
    }

    internal static unsafe ATL.IAtlStringMgr* AfxGetStringManager()
    {
        if (stringManager == null)
        {
            stringManager = (ATL.IAtlStringMgr*)@new((uint)sizeof(ATL.IAtlStringMgr));
        }
        return stringManager;
    }
}
