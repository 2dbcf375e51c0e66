// Stand-in for the GDI+ C++ wrapper classes (StringFormat, Graphics, Font, Brush, RectF and the
// enums) that the host hands to the module. The flat API under them is the real one, imported
// from gdiplus.dll (libgdiplus through Mono's dll map).
using System.Runtime.InteropServices;

namespace Gdiplus
{
    internal struct GpStringFormat { }

    internal struct GpGraphics { }

    internal struct GpFont { }

    internal struct GpBrush { }

    /// <summary>
    /// Only the first three GDI+ status codes are named here, while GDI+ itself goes on with
    /// OutOfMemory, ObjectBusy and more, so any other code a flat call returns shows up unnamed.
    /// </summary>
    internal enum Status
    {
        Ok = 0,
        GenericError = 1,
        InvalidParameter = 2,
    }

    internal enum StringAlignment
    {
        Near = 0,
        Center = 1,
        Far = 2,
    }

    /// <summary>
    /// Only two of GDI+'s hints and three of its units are named here, each with its GDI+ number;
    /// the other GDI+ values have no name.
    /// </summary>
    internal enum TextRenderingHint
    {
        SystemDefault = 0,
        AntiAlias = 4,
    }

    internal enum Unit
    {
        World = 0,
        Pixel = 2,
        Point = 3,
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct RectF
    {
        internal float X, Y, Width, Height;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct StringFormat
    {
        internal GpStringFormat* nativeFormat;
        internal Status lastError;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct Graphics
    {
        internal GpGraphics* nativeGraphics;
        internal Status lastResult;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct Font
    {
        internal GpFont* nativeFont;
        internal Status lastResult;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct Brush
    {
        internal GpBrush* nativeBrush;
        internal Status lastResult;
    }
}

internal partial class Module1
{
    [DllImport("gdiplus.dll")]
    internal static extern unsafe Gdiplus.Status GdipCreateStringFormat(int formatAttributes, ushort language, Gdiplus.GpStringFormat** format);

    [DllImport("gdiplus.dll")]
    internal static extern unsafe Gdiplus.Status GdipDeleteStringFormat(Gdiplus.GpStringFormat* format);

    [DllImport("gdiplus.dll")]
    internal static extern unsafe Gdiplus.Status GdipSetStringFormatAlign(Gdiplus.GpStringFormat* format, Gdiplus.StringAlignment align);

    [DllImport("gdiplus.dll")]
    internal static extern unsafe Gdiplus.Status GdipSetStringFormatLineAlign(Gdiplus.GpStringFormat* format, Gdiplus.StringAlignment align);

    [DllImport("gdiplus.dll")]
    internal static extern unsafe Gdiplus.Status GdipDeleteGraphics(Gdiplus.GpGraphics* graphics);

    [DllImport("gdiplus.dll")]
    internal static extern unsafe Gdiplus.Status GdipSetTextRenderingHint(Gdiplus.GpGraphics* graphics, Gdiplus.TextRenderingHint mode);

    [DllImport("gdiplus.dll")]
    internal static extern unsafe Gdiplus.Status GdipSetPageUnit(Gdiplus.GpGraphics* graphics, Gdiplus.Unit unit);

    [DllImport("gdiplus.dll")]
    internal static extern unsafe Gdiplus.Status GdipDrawString(Gdiplus.GpGraphics* graphics, char* text, int length, Gdiplus.GpFont* font, Gdiplus.RectF* layoutRect, Gdiplus.GpStringFormat* format, Gdiplus.GpBrush* brush);

    [DllImport("gdiplus.dll")]
    internal static extern unsafe Gdiplus.Status GdipDeleteFont(Gdiplus.GpFont* font);
}
