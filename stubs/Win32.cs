// Stand-in for the Win32 calls that the module makes: window handles reparented through Windows
// Forms (SetParent), IntersectRect, and a small GDI handle table of DIB sections and the bitmap
// that each device context has selected (CreateDIB, SelectObject, DeleteObject, GetObjectW).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal struct HWND__ { }

internal struct HDC__ { }

[StructLayout(LayoutKind.Sequential)]
internal struct tagRECT
{
    internal int left, top, right, bottom;
}

[StructLayout(LayoutKind.Sequential)]
internal struct tagPOINT
{
    internal int x, y;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct BITMAP
{
    internal int bmType, bmWidth, bmHeight, bmWidthBytes;
    internal ushort bmPlanes, bmBitsPixel;
    internal void* bmBits;
}

internal partial class Module1
{
    private static readonly Dictionary<int, IntPtr> gdiBitmaps = new Dictionary<int, IntPtr>();
    private static readonly Dictionary<int, int> gdiSelected = new Dictionary<int, int>();
    private static int gdiLastHandle = 0x100;

    /// <summary>Moves the control of hWndChild under the control of hWndNewParent; returns the old parent.</summary>
    internal static unsafe HWND__* SetParent(HWND__* hWndChild, HWND__* hWndNewParent)
    {
        Control child = Control.FromHandle((IntPtr)hWndChild);
        HWND__* old = child.Parent != null ? (HWND__*)child.Parent.Handle : null;
        child.Parent = Control.FromHandle((IntPtr)hWndNewParent);
        return old;
    }

    internal static unsafe int IntersectRect(tagRECT* dst, tagRECT* src1, tagRECT* src2)
    {
        tagRECT r;
        r.left = Math.Max(src1->left, src2->left);
        r.top = Math.Max(src1->top, src2->top);
        r.right = Math.Min(src1->right, src2->right);
        r.bottom = Math.Min(src1->bottom, src2->bottom);
        *dst = r.left < r.right && r.top < r.bottom ? r : default(tagRECT);
        return dst->left < dst->right ? 1 : 0;
    }

    /// <summary>A top-down DIB section of the given size and depth; returns its handle.</summary>
    internal static unsafe int CreateDIB(int width, int height, int bitsPerPixel)
    {
        BITMAP* bm = (BITMAP*)@new((uint)sizeof(BITMAP));
        bm->bmType = 0;
        bm->bmWidth = width;
        bm->bmHeight = height;
        bm->bmWidthBytes = (width * bitsPerPixel + 31) / 32 * 4;
        bm->bmPlanes = 1;
        bm->bmBitsPixel = (ushort)bitsPerPixel;
        bm->bmBits = @new((uint)(bm->bmWidthBytes * height));
        gdiBitmaps.Add(++gdiLastHandle, (IntPtr)bm);
        return gdiLastHandle;
    }

    /// <summary>Selects the object into the device context; returns the one it had.</summary>
    internal static int SelectObject(int hdc, int h)
    {
        gdiSelected.TryGetValue(hdc, out int old);
        gdiSelected[hdc] = h;
        return old;
    }

    internal static unsafe int DeleteObject(int h)
    {
        if (!gdiBitmaps.TryGetValue(h, out IntPtr bm))
        {
            return 0;
        }
        gdiBitmaps.Remove(h);
        delete(((BITMAP*)bm)->bmBits);
        delete((void*)bm);
        return 1;
    }

    /// <summary>Copies up to c bytes of the bitmap's BITMAP into pv; with no pv, tells the size.</summary>
    internal static unsafe int GetObjectW(void* h, int c, void* pv)
    {
        if (!gdiBitmaps.TryGetValue((int)h, out IntPtr bm))
        {
            return 0;
        }
        int n = pv == null ? sizeof(BITMAP) : Math.Min(c, sizeof(BITMAP));
        if (pv != null)
        {
            Buffer.MemoryCopy((void*)bm, pv, n, n);
        }
        return n;
    }
}
