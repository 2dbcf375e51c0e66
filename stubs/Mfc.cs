// Stand-in for the parts of MFC that the module calls: CArchive (storing or loading over a .NET
// stream that the host opens), CString (ATL.CStringT and its base view ATL.CSimpleStringT) with a
// string table that the host fills, the string manager, CRuntimeClass, CDC, CRect and CWin32Window.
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
    internal unsafe struct CStringT
    {
        [FieldOffset(0)] internal char* m_pszData;

        internal static void Assign(CStringT* s, string value)
        {
            Module1.delete(s->m_pszData);
            s->m_pszData = string.IsNullOrEmpty(value) ? null : (char*)Marshal.StringToHGlobalUni(value);
        }
    }

    /// <summary>The base class view of a CString.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal struct CSimpleStringT { }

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

    internal static unsafe int IsStoring(CArchive* ar) => ar->m_bStoring;

    internal static unsafe void Store(CArchive* ar, double d) => CArchive.Writer(ar).Write(d);

    internal static unsafe void Store(CArchive* ar, uint u) => CArchive.Writer(ar).Write(u);

    internal static unsafe void Store(CArchive* ar, bool b) => CArchive.Writer(ar).Write(b);

    internal static unsafe void Load(CArchive* ar, double* d) => *d = CArchive.Reader(ar).ReadDouble();

    internal static unsafe void Load(CArchive* ar, uint* u) => *u = CArchive.Reader(ar).ReadUInt32();

    internal static unsafe void Load(CArchive* ar, bool* b) => *b = CArchive.Reader(ar).ReadBoolean();

    internal static unsafe void Store(CArchive* ar, ATL.CStringT* s) => CArchive.Writer(ar).Write(new string(GetString((ATL.CSimpleStringT*)s)));

    internal static unsafe void Load(CArchive* ar, ATL.CStringT* s) => ATL.CStringT.Assign(s, CArchive.Reader(ar).ReadString());

    /// <summary>CString::GetString: never null, an empty string is "".</summary>
    internal static unsafe char* GetString(ATL.CSimpleStringT* s)
    {
        char* p = ((ATL.CStringT*)s)->m_pszData;
        return p != null ? p : EmptyString;
    }

    internal static unsafe bool IsEmpty(ATL.CSimpleStringT* s) => *GetString(s) == '\0';

    /// <summary>CString::LoadString: a missing id leaves the string as it was and returns 0.</summary>
    internal static unsafe int LoadString(ATL.CStringT* s, uint id)
    {
        if (!StringTable.TryGetValue(id, out string text))
        {
            return 0;
        }
        ATL.CStringT.Assign(s, text);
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
