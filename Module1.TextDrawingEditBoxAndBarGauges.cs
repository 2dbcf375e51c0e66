/*
 * Wraps GDI+ flat-API handles (string formats, graphics contexts, fonts) in small structs and
 * draws text through them. It also implements serialization, hit testing and property-change
 * tracking for an edit box drawing object, and drives the layout of linear and vertical gauge
 * controls by resizing WPF Grid rows and columns found by name under the element's logical root.
 * Each wrapper struct keeps its native handle and a last-error status that the SetStatus helpers
 * update. The gauge setters share one pattern: act only when the value changed or force is set,
 * store the new value, set m_bIgnoreRules, then adjust star-sized grid lengths.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

internal partial class Module1
{
    #region Draw

    //StringFormat
    internal static unsafe Gdiplus.StringFormat* Initialize(Gdiplus.StringFormat* stringFormat, int formatFlags, ushort language)
    {
        // The handle is cleared first so that, if GdipCreateStringFormat fails without writing the
        // out pointer, the struct holds null rather than leftover memory.
        stringFormat->nativeFormat = null;
        // The creation status is stored as-is, including Ok, so lastError reflects this call right
        // after construction; the same pointer is returned so the call can be chained.
        stringFormat->lastError = GdipCreateStringFormat(formatFlags, language, &stringFormat->nativeFormat);
        return stringFormat;
    }

    internal static unsafe void DeleteStringFormat(Gdiplus.StringFormat* format)
    {
        // Releases only the native handle; the wrapper struct's own memory belongs to the caller.
        GdipDeleteStringFormat(format->nativeFormat);
    }

    internal static unsafe Gdiplus.Status SetAlignment(Gdiplus.StringFormat* stringFormat, Gdiplus.StringAlignment align)
    {
        // Horizontal alignment of text within the layout rectangle; a failure is recorded through
        // SetStatus and also returned.
        return SetStatus(stringFormat, GdipSetStringFormatAlign(stringFormat->nativeFormat, align));
    }

    internal static unsafe Gdiplus.Status SetLineAlignment(Gdiplus.StringFormat* stringFormat, Gdiplus.StringAlignment align)
    {
        return SetStatus(stringFormat, GdipSetStringFormatLineAlign(stringFormat->nativeFormat, align));
    }

    /// <summary>
    /// Records only failures: an Ok status leaves lastError untouched, so an earlier error stays
    /// visible until the format is rebuilt.
    /// </summary>
    internal static unsafe Gdiplus.Status SetStatus(Gdiplus.StringFormat* stringFormat, Gdiplus.Status newStatus)
    {
        if (newStatus == Gdiplus.Status.Ok)
        {
            return Gdiplus.Status.Ok;
        }

        stringFormat->lastError = newStatus;
        return newStatus;
    }

    //Graphics
    internal static unsafe void DestructGraphics(Gdiplus.Graphics* graphics)
    {
        // Frees the native graphics handle that was attached by Initialize.
        GdipDeleteGraphics(graphics->nativeGraphics);
    }

    internal static unsafe Gdiplus.Status SetTextRenderingHint(Gdiplus.Graphics* graphics, Gdiplus.TextRenderingHint newMode)
    {
        return SetStatus(graphics, GdipSetTextRenderingHint(graphics->nativeGraphics, newMode));
    }

    internal static unsafe Gdiplus.Status SetPageUnit(Gdiplus.Graphics* graphics, Gdiplus.Unit pageUnit)
    {
        // The page unit decides how layout rectangle coordinates passed to DrawString are
        // interpreted.
        return SetStatus(graphics, GdipSetPageUnit(graphics->nativeGraphics, pageUnit));
    }

    internal static unsafe Gdiplus.Status DrawString(Gdiplus.Graphics* graphics,
                                                      char* @string,
                                                      int length,
                                                      Gdiplus.Font* font,
                                                      Gdiplus.RectF* layoutRect,
                                                      Gdiplus.StringFormat* stringFormat,
                                                      Gdiplus.Brush* brush)
    {
        // Each optional wrapper is turned into its native handle, with a null wrapper giving a
        // null handle, so GDI+ gets null for absent font, format or brush instead of a
        // dereferenced null pointer.
        Gdiplus.GpBrush* nativeBrush = null;
        if (brush != null)
        {
            nativeBrush = brush->nativeBrush;
        }

        Gdiplus.GpStringFormat* nativeFormat = null;
        if (stringFormat != null)
        {
            nativeFormat = stringFormat->nativeFormat;
        }

        Gdiplus.GpFont* nativeFont = null;
        if (font != null)
        {
            nativeFont = font->nativeFont;
        }

        // The graphics wrapper itself is not null-checked here, so callers must pass a valid one.
        return SetStatus(graphics, GdipDrawString(graphics->nativeGraphics, @string, length, nativeFont, layoutRect, nativeFormat, nativeBrush));
    }

    internal static unsafe void Initialize(Gdiplus.Graphics* graphics, Gdiplus.GpGraphics* nativeGraphics)
    {
        // Only attaches an existing native handle; ownership passes to this wrapper, which
        // DestructGraphics later deletes.
        graphics->nativeGraphics = nativeGraphics;
    }

    internal static unsafe Gdiplus.Status SetStatus(Gdiplus.Graphics* graphics, Gdiplus.Status newStatus)
    {
        // Same rule as the string-format overload: only non-Ok results overwrite lastResult, and
        // the status is returned either way.
        if (newStatus != Gdiplus.Status.Ok)
        {
            graphics->lastResult = newStatus;
        }

        return newStatus;
    }

    //Font
    internal static unsafe void DestructFont(Gdiplus.Font* font)
    {
        // Deletes the native font attached through Initialize.
        GdipDeleteFont(font->nativeFont);
    }

    internal static unsafe void Initialize(Gdiplus.Font* font, Gdiplus.GpFont* nativeFont)
    {
        font->nativeFont = nativeFont;
    }
    #endregion

    internal static unsafe void ReadAttribute(markup.CMarkupArchive* archive, char* szAttrib, uint* _v)
    {
        // Unsigned attribute values are routed to the uint reader so overload resolution picks the
        // right parser for this pointer type.
        ReadUIntAttribute(archive, szAttrib, _v);
    }

    #region CXAMLEditBox

    /// <summary>
    /// Each edit-speed getter returns a fixed constant and ignores the edit box it is given.
    /// </summary>
    internal static unsafe int GetEditSpeed(CXAMLEditBox* editBox)
    {
        return 1;
    }

    internal static unsafe int GetEditSpeedNoArgs(CXAMLEditBox* editBox)
    {
        return 0;
    }

    internal static unsafe int GetEditSpeedNoArgs2(CXAMLEditBox* editBox)
    {
        return 1;
    }

    internal static unsafe int GetGradientControlLayer(CXAMLEditBox* editBox)
    {
        // Converts the stored bool flag to the 0/1 int convention used by the other getters.
        return editBox->m_bGradientControlLayer ? 1 : 0;
    }

    internal static unsafe CRuntimeClass* GetThisClass()
    {
        // All edit boxes share one runtime class descriptor, obtained from GetEditBoxThisClass.
        return GetEditBoxThisClass();
    }

    internal static unsafe void Serialize(CXAMLEditBox* editBox, CArchive* ar)
    {
        // The numeric base class is serialized first, so the archive layout is base fields
        // followed by these six fields.
        Serialize((CXAMLDrawNumeric*)editBox, ar);
        if (IsStoring(ar) != 0)
        {
            // The store order here must match the load order below exactly; inserting or
            // reordering a field breaks reading of existing archives.
            Store(ar, editBox->m_dValue);
            // The shape type travels as a uint, and the load side reads it back through a uint
            // pointer to keep the width the same.
            Store(ar, (uint)editBox->m_nGaugeShapeType);
            Store(ar, editBox->m_bShowAA);
            Store(ar, editBox->m_bIsEditbox);
            Store(ar, editBox->m_bGradientControlLayer);
            Store(ar, &editBox->m_pGaugeData);
        }
        else
        {
            // Loading writes straight into the object's fields, overwriting any values set before
            // deserialization.
            Load(ar, &editBox->m_dValue);
            Load(ar, (uint*)&editBox->m_nGaugeShapeType);
            Load(ar, &editBox->m_bShowAA);
            Load(ar, &editBox->m_bIsEditbox);
            Load(ar, &editBox->m_bGradientControlLayer);
            Load(ar, &editBox->m_pGaugeData);
        }
    }

    internal static unsafe void SetTransparentColor(CXAMLEditBox* pThis, uint color)
    {
        // Delegates to the base drawing object; the edit box adds no special transparency
        // handling.
        SetTransparentColor((CDrawObj*)pThis, color);
    }

    internal static unsafe int HitTest(CXAMLEditBox* pThis, tagPOINT value)
    {
        // Objects that are not acting as edit boxes use the base hit test against m_rcHitArea; an
        // edit box always reports 0, meaning no hit.
        if (!pThis->m_bIsEditbox)
        {
            return HitTest((CDrawObj*)pThis, value, &pThis->m_rcHitArea);
        }

        return 0;
    }

    internal static unsafe int CheckChangeOfPropertyValues(CXAMLEditBox* a, int bSavePos)
    {
        int changed = 0;
        // Starts from the base object's change result; any non-zero value from it skips the
        // update-bit block below.
        changed = changed | CheckChangeOfPropertyValues((CDrawObj*)a, bSavePos);
        // Remembers the current size as the old size before RefreshSize, so later comparisons see
        // the size as it was at this check.
        a->m_dOldfSizeY = a->m_fSizeY;
        a->m_dOldfSizeX = a->m_fSizeX;
        RefreshSize((CXAMLDrawNumeric*)a);
        byte changedBit;
        // Runs only when the base reports no change but the update bit has related entries; in
        // that case the pending list is cleared and the call counts as a change.
        if ((changed == 0) && (a->m_UpdateBit.m_uRelated != 0))
        {
            // The list is created lazily on first use and then reused on later calls.
            if (AutoPtrValue(&a->m_pUpdateBit) == null)
            {
                // The 24-byte allocation is only constructed when it is non-null. If allocation
                // fails, null is stored, and the call after the if block still runs on whatever
                // AutoPtrDereference yields.
                ATL.CAtlList* updateBits = (ATL.CAtlList*)@new(24u);
                ATL.CAtlList* created = null;
                if (updateBits != null)
                {
                    created = ConstructList(updateBits, 10u);
                }
                AutoPtrAttach(&a->m_pUpdateBit, created);
            }
            // Empties the pending update list so stale entries from an earlier check are not
            // processed again.
            ListRemoveAll(AutoPtrDereference(&a->m_pUpdateBit));

            // Marks the result as changed, which makes the following branch always select
            // changedBit = 1.
            changed = 1;
            if (changed != 0)
            {
                changedBit = 1;
            }
            else
            {
                changedBit = 0;
            }
            // Keeps the low seven flag bits and puts changedBit into bit 7; for example flags 0x05
            // become 0x85.
            a->m_nStateFlags = (byte)((a->m_nStateFlags & 0x7F) | ((changedBit & 1) << 7));
        }
        // Runs on every call, whether or not the block above was taken, to update the variable bit
        // with this object as updater.
        UpdateVariableBit(&a->m_UpdateBit, (CPropertyBaseUpdater*)a, 0);

        return changed;
    }

    internal static unsafe void OnLButtonDown(CXAMLEditBox* pThis, int nButton, int nShift, int x, int y)
    {
        // Mouse-down handling is fully delegated to the base drawing object.
        OnLButtonDown((CDrawObj*)pThis, nButton, nShift, x, y);
    }

    internal static unsafe int GetObjectType(CXAMLEditBox* pThis)
    {
        // A fixed type code that identifies this drawing object class.
        return 163;
    }

    internal static unsafe int WantInput(CXAMLEditBox* a)
    {
        int res;
        // Input is wanted only when the object is not in edit-box mode, the same condition that
        // enables hit testing above.
        if (!a->m_bIsEditbox)
        {
            res = 1;
        }
        else res = 0;
        return res;
    }
    #endregion

    internal static unsafe SXAMLObjInfo* GetXAMLObject(CXAMLObject* xamlObject)
    {
        // Returns a pointer into the object itself, so it stays valid only as long as the object
        // does.
        return &xamlObject->m_ObjInfo;
    }

    #region CXAMLGaugeObject

    internal static unsafe void SetTransparentThumb(CXAMLGaugeObject* a, [MarshalAs(UnmanagedType.U1)] bool value, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
    }

    internal static unsafe void SetPresentationValueFont(CXAMLGaugeObject* a, std.wstring* name, int size, byte bItalic, int weight, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
        // The callee takes ownership of the wide string and destroys it, so the caller must not
        // use or free name after this call.
        DestructWString(name);
    }

    internal static unsafe void SetPPVTransparency(CXAMLGaugeObject* a, double value, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
    }
    #endregion

    #region CXAMLGaugeObjectLinear

    internal static unsafe void ShowNeedle(CXAMLGaugeObjectLinear* a, [MarshalAs(UnmanagedType.U1)] bool bShowNeedle, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
    }

    internal static unsafe void ShowShadowNeedle(CXAMLGaugeObjectLinear* a, [MarshalAs(UnmanagedType.U1)] bool bShowShadowNeedle, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
    }

    internal static unsafe void SetNeedleColor(CXAMLGaugeObjectLinear* a, uint color, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
    }

    internal static unsafe void SetNeedleRotation(CXAMLGaugeObjectLinear* pThis, double angle, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
    }

    internal static unsafe void SetShadowNeedleColor(CXAMLGaugeObjectLinear* pThis, uint color, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
    }
    #endregion

    #region CXAMLGaugeObjectVertical

    internal static unsafe void SetNeedleRotation(CXAMLGaugeObjectVertical* pThis, double angle, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
    }

    internal static unsafe void ShowNeedle(CXAMLGaugeObjectVertical* a, [MarshalAs(UnmanagedType.U1)] bool bShowNeedle, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
    }
    #endregion

    #region CXAMLGaugeObjectLinear

    internal static unsafe Rectangle GetBarBackgroundRectangle(CXAMLGaugeObjectLinear* pThis, double width, double heigh, double left)
    {
        // The left argument is not read; placement comes only from the alignments set below.
        Rectangle ret = null;
        SolidColorBrush brush = null;

        ret = new Rectangle();
        ret.Width = width;
        ret.Height = heigh;
        ret.HorizontalAlignment = HorizontalAlignment.Left;
        // Anchored to the bottom left, so a shorter height shrinks the rectangle down toward the
        // bottom edge.
        ret.VerticalAlignment = VerticalAlignment.Bottom;

        // The back color is packed with red in the low byte, then green, then blue, then alpha in
        // the top byte, e.g. 0x80FF0000 gives alpha 0x80, red 0, green 0, blue 0xFF.
        int packed = pThis->m_dwBackColor;
        const int byteRange = 1 << 8;
        const int byteMask = byteRange - 1;

        // The shift on the signed int is arithmetic, but the byte cast keeps only the low eight
        // bits, so alpha is correct even when the top bit is set.
        byte alpha = (byte)(packed >> 24);
        byte red = (byte)((packed) & byteMask);
        byte green = (byte)((packed >> 8) & byteMask);
        byte blue = (byte)((packed >> 16) & byteMask);
        var clr = Color.FromArgb(alpha, red, green, blue);

        brush = new SolidColorBrush(clr);

        ret.Fill = brush;

        return ret;
    }

    internal static unsafe void SetWarningZone(CXAMLGaugeObjectLinear* a, SWarningZone* pZone)
    {
        Grid grid = null;
        RowDefinition rowdef = null;
        GridLengthConverter glc = null;

        string height = null;

        ColumnDefinition coldef = null;
        GridLengthConverter glcl = null;
        Grid controlGrid = null;
        int j;

        // Both grids are looked up by name under the element's logical root; the XAML template
        // must define elements named Warnings and Control.
        grid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(&a->m_element), "Warnings");
        controlGrid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(&a->m_element), "Control");

        // Row 0 of the Control grid is the space given to the warning strip.
        rowdef = controlGrid.RowDefinitions[0];
        glc = new GridLengthConverter();

        bool warningZone = false;
        // The scan covers exactly five zones and stops at the first one in use.
        for (int i = 0; ((i < 5) && (!warningZone)); i++)
        {
            if (pZone[i].m_bIsUsed)
            {
                warningZone = true;
            }
        }
        // The strip is collapsed to a 0* row only when no zone is in use and warnings are not
        // forced on; otherwise it gets a 50* share of the Control grid.
        if ((!warningZone) && (!a->m_bShowWarnings))
        {
            grid.Visibility = Visibility.Collapsed;
            rowdef.Height = (GridLength)glc.ConvertFromString("0*");
        }
        else
        {
            grid.Visibility = Visibility.Visible;
            height = string.Format("{0}*", 50);
            rowdef.Height = (GridLength)glc.ConvertFromString(height);
        }

        // All eleven columns of the Warnings grid are reset to 0*, so the strip shows no visible
        // zone segments after this call.
        for (j = 0; j < 11; j++)
        {
            coldef = grid.ColumnDefinitions[j];
            glcl = new GridLengthConverter();
            coldef.Width = (GridLength)glcl.ConvertFromString("0*");
        }

        // m_fWarningZone is treated as the first of five consecutive SWarningZone entries; only
        // the four listed fields of each zone are copied.
        SWarningZone* zones = &a->m_fWarningZone;
        for (int i = 0; i < 5; i++)
        {
            zones[i].m_bIsUsed = pZone[i].m_bIsUsed;
            zones[i].m_dColor = pZone[i].m_dColor;
            zones[i].m_bActiveFlashing = pZone[i].m_bActiveFlashing;
            zones[i].m_nDefColor = pZone[i].m_nDefColor;
        }

        // Set after every call, even when the layout did not change.
        a->m_bIgnoreRules = true;
    }

    internal static unsafe void ShowBar(CXAMLGaugeObjectLinear* a, [MarshalAs(UnmanagedType.U1)] bool bShowBar, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
        RowDefinition rowdef = null;
        GridLengthConverter glc = null;

        string width = null;

        Grid grid = null;

        // Skips all work when the state is unchanged, unless bForce makes the layout be reapplied,
        // for example after the template was reloaded.
        if ((a->m_bShowBar != bShowBar) ||
                bForce
            )
        {
            a->m_bShowBar = bShowBar;

            a->m_bIgnoreRules = true;

            grid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(&a->m_element), "Bar");
            Grid controlGrid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(&a->m_element), "Control");

            // Row 2 of the Control grid holds the bar.
            rowdef = controlGrid.RowDefinitions[2];
            glc = new GridLengthConverter();

            if (bShowBar)
            {
                width = string.Format("{0}*", 50);
                // A shown bar gets a 50* share; the actual fill is set separately by
                // SetPercentageCompleted.
                rowdef.SetValue(RowDefinition.HeightProperty, (GridLength)glc.ConvertFromString(width));
                grid.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
            }
            else
            {
                rowdef.SetValue(RowDefinition.HeightProperty, (GridLength)glc.ConvertFromString("0*"));
                // Hidden rather than Collapsed, but the row is also set to 0*, so the bar takes no
                // height.
                grid.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
            }
        }
    }

    internal static unsafe void SetPercentageCompleted(CXAMLGaugeObjectLinear* a, double value, [MarshalAs(UnmanagedType.U1)] bool force)
    {

        double val;
        ColumnDefinition coldef = null;
        GridLength length;
        GridLengthConverter glc = null;
        Grid grid = null;
        double range, percentage;

        string width = null;
        string width_b = null;

        // The new value is stored before the range check, so with a zero range the value is kept
        // but the bar keeps its old layout.
        if ((a->m_PCValue != value) ||
                force
            )
        {
            a->m_PCValue = value;

            range = a->m_PCmax - a->m_PCmin;
            // A range smaller than 0.000001 in size would make the division blow up, so the method
            // returns early.
            if (Math.Abs(range) < 0.000001)
            {
                return;
            }

            val = value;
            // Out-of-range values are clamped for drawing only; m_PCValue keeps the raw value.
            if (value < a->m_PCmin)
            {
                val = a->m_PCmin;
            }

            if (value > a->m_PCmax)
            {
                val = a->m_PCmax;
            }

            val -= a->m_PCmin;
            // Example: min 0, max 200, value 50 gives val 50 and percentage 25; value 250 clamps
            // to 200 and gives 100.
            percentage = (val / range) * 100.0;

            // Star lengths split the bar between filled and empty parts; for 25 percent these are
            // "25*" and "75*".
            width = string.Format("{0}*", percentage);
            width_b = string.Format("{0}*", 100.0 - percentage);

            int index = 0;
            int index2 = 1;

            // The column widths are only written while the bar is shown, so a value set while
            // hidden appears only after a later call with force or a changed value.
            if (a->m_bShowBar)
            {
                a->m_bIgnoreRules = true;

                grid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(&a->m_element), "Bar");
                // Column 0 is the filled part on the left and column 1 the remainder, so the bar
                // fills left to right.
                coldef = grid.ColumnDefinitions[index];
                glc = new GridLengthConverter();
                length = (GridLength)glc.ConvertFromString(width);
                coldef.Width = length;

                coldef = grid.ColumnDefinitions[index2];
                length = (GridLength)glc.ConvertFromString(width_b);
                coldef.Width = length;
            }
        }
    }

    internal static unsafe void ShowSlider(CXAMLGaugeObjectLinear* a, [MarshalAs(UnmanagedType.U1)] bool bShowSlider, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
        RowDefinition rowdef = null;
        GridLengthConverter glc = null;

        string height = null;

        Grid grid = null;

        if ((a->m_bShowSlider != bShowSlider) ||
                bForce
            )
        {
            a->m_bShowSlider = bShowSlider;

            a->m_bIgnoreRules = true;

            // The slider grid is named Knob and sits in row 1 of the Control grid.
            grid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(&a->m_element), "Knob");
            Grid controlGrid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(&a->m_element), "Control");

            rowdef = controlGrid.RowDefinitions[1];
            glc = new GridLengthConverter();

            if (bShowSlider)
            {
                height = string.Format("{0}*", 50);
                // A shown slider gets a 50* share of the Control grid height; a hidden one gets
                // 0*.
                rowdef.SetValue(RowDefinition.HeightProperty, (GridLength)glc.ConvertFromString(height));
                grid.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
            }
            else
            {
                rowdef.SetValue(RowDefinition.HeightProperty, (GridLength)glc.ConvertFromString("0*"));
                grid.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
            }
        }
    }

    internal static unsafe void SetBarBackColor(CXAMLGaugeObjectLinear* a, uint color, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
        SolidColorBrush brush = null;

        Shape shape = null;

        // The uint color is compared and stored as int; the cast keeps the bit pattern, so the
        // change test is exact.
        if ((a->m_dwBarBackColor != (int)color) || bForce)
        {
            a->m_dwBarBackColor = (int)color;

            a->m_bIgnoreRules = true;

            // The shape named BarBackColor must exist in the template, or the Fill assignment
            // below fails.
            shape = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(&a->m_element), "BarBackColor");

            // Same byte layout as the back-color rectangle: red low, then green, blue, and alpha
            // in the top byte.
            uint packed = color;
            const uint byteRange = 1 << 8;
            const uint byteMask = byteRange - 1;

            int alpha = (int)(packed >> 24);
            int red = (int)((packed) & byteMask);
            int green = (int)((packed >> 8) & byteMask);
            int blue = (int)((packed >> 16) & byteMask);
            var clr = Color.FromArgb((byte)alpha, (byte)red, (byte)green, (byte)blue);

            brush = new SolidColorBrush(clr);

            shape.Fill = brush;
        }
    }

    internal static unsafe void SetBarColor(CXAMLGaugeObjectLinear* a, uint color, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
        SolidColorBrush brush = null;

        Shape shape = null;

        if ((a->m_dwBarColor != (int)color) ||
                bForce
            )
        {
            a->m_dwBarColor = (int)color;

            a->m_bIgnoreRules = true;

            // The fill color goes to the shape named BarFillColor, separate from the background
            // shape set by SetBarBackColor.
            shape = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(&a->m_element), "BarFillColor");

            uint packed = color;
            const uint byteRange = 1 << 8;
            const uint byteMask = byteRange - 1;

            int alpha = (int)(packed >> 24);
            int red = (int)((packed) & byteMask);
            int green = (int)((packed >> 8) & byteMask);
            int blue = (int)((packed >> 16) & byteMask);
            var clr = Color.FromArgb((byte)alpha, (byte)red, (byte)green, (byte)blue);

            brush = new SolidColorBrush(clr);

            shape.Fill = brush;
        }
    }
    #endregion

    #region CXAMLGaugeObjectVertical

    internal static unsafe Rectangle GetColoredBarBackgroundRectangle(CXAMLGaugeObjectVertical* pThis, double width, double height, double left)
    {
        Rectangle ret = null;
        SolidColorBrush brush = null;

        ret = new Rectangle();
        ret.Width = width;
        ret.Height = height;
        // Unlike the linear version, the rectangle is anchored to the bottom right.
        ret.HorizontalAlignment = HorizontalAlignment.Right;
        ret.VerticalAlignment = VerticalAlignment.Bottom;

        // Uses the general back color, unpacked with the same byte order as the linear gauge.
        int packed = pThis->m_dwBackColor;
        const int byteRange = 1 << 8;
        const int byteMask = byteRange - 1;

        byte alpha = (byte)(packed >> 24);
        byte red = (byte)((packed) & byteMask);
        byte green = (byte)((packed >> 8) & byteMask);
        byte blue = (byte)((packed >> 16) & byteMask);
        var clr = Color.FromArgb(alpha, red, green, blue);

        brush = new SolidColorBrush(clr);

        ret.Fill = brush;

        return ret;
    }

    internal static unsafe void SetPercentageCompleted(CXAMLGaugeObjectVertical* pThis, double value, [MarshalAs(UnmanagedType.U1)] bool force)
    {

        double val;
        RowDefinition rowdef = null;
        GridLength length;
        GridLengthConverter glc = null;
        Grid grid = null;
        double range, percentage;

        string height = null;
        string height_b = null;

        if ((pThis->m_PCValue != value) ||
                force
            )
        {
            pThis->m_PCValue = value;

            // Same clamping and zero-range guard as the linear gauge, but the split is applied to
            // rows instead of columns.
            range = pThis->m_PCmax - pThis->m_PCmin;
            if (Math.Abs(range) < 0.000001)
            {
                return;
            }

            val = value;
            if (value < pThis->m_PCmin)
            {
                val = pThis->m_PCmin;
            }

            if (value > pThis->m_PCmax)
            {
                val = pThis->m_PCmax;
            }

            val -= pThis->m_PCmin;
            percentage = (val / range) * 100.0;

            // For min 0, max 100 and value 30: row 0 gets "70*" and row 1 gets "30*", so the
            // filled part is the lower row and the bar grows upward.
            height = string.Format("{0}*", 100.0 - percentage);
            height_b = string.Format("{0}*", percentage);

            int index = 1;
            int index2 = 0;

            if (pThis->m_bShowBar)
            {
                pThis->m_bIgnoreRules = true;

                grid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(&pThis->m_element), "Bar");
                rowdef = grid.RowDefinitions[index];
                glc = new GridLengthConverter();
                length = (GridLength)glc.ConvertFromString(height_b);
                rowdef.Height = length;

                rowdef = grid.RowDefinitions[index2];
                length = (GridLength)glc.ConvertFromString(height);
                rowdef.Height = length;
            }
        }
    }

    internal static unsafe void SetWarningZone(CXAMLGaugeObjectVertical* pThis, SWarningZone* pZone)
    {
        Grid grid = null;
        ColumnDefinition coldef = null;
        GridLengthConverter glc = null;
        string width = null;

        RowDefinition rowdef = null;
        GridLengthConverter glcl = null;
        Grid controlGrid = null;
        int j;

        // The vertical gauge mirrors the linear layout: the warning strip is column 0 of Control
        // and its zone cells are rows of the Warnings grid.
        grid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(&pThis->m_element), "Warnings");
        controlGrid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(&pThis->m_element), "Control");

        coldef = controlGrid.ColumnDefinitions[0];
        glc = new GridLengthConverter();

        bool warningZone = false;
        // Unlike the linear version this loop does not stop early, but the result is the same:
        // true if any of the five zones is used.
        for (int i = 0; i < 5; i++)
        {
            if (pZone[i].m_bIsUsed)
            {
                warningZone = true;
            }
        }
        // Without used zones and without m_bShowWarnings, the warning column collapses to 0*;
        // otherwise it gets a 50* share.
        if ((!warningZone) && (!pThis->m_bShowWarnings))
        {
            grid.Visibility = Visibility.Collapsed;
            coldef.Width = (GridLength)glc.ConvertFromString("0*");
        }
        else
        {
            grid.Visibility = Visibility.Visible;
            width = string.Format("{0}*", 50);
            coldef.Width = (GridLength)glc.ConvertFromString(width);
        }

        // All eleven rows of the Warnings grid are reset to 0*.
        for (j = 0; j < 11; j++)
        {
            rowdef = grid.RowDefinitions[j];
            glcl = new GridLengthConverter();
            rowdef.Height = (GridLength)glcl.ConvertFromString("0*");
        }

        // Copies the same four fields of five zones as the linear gauge, starting at
        // m_fWarningZone.
        SWarningZone* zones = &pThis->m_fWarningZone;
        for (int i = 0; i < 5; i++)
        {
            zones[i].m_bIsUsed = pZone[i].m_bIsUsed;
            zones[i].m_dColor = pZone[i].m_dColor;
            zones[i].m_bActiveFlashing = pZone[i].m_bActiveFlashing;
            zones[i].m_nDefColor = pZone[i].m_nDefColor;
        }

        pThis->m_bIgnoreRules = true;
    }

    internal static unsafe void ShowSlider(CXAMLGaugeObjectVertical* pThis, [MarshalAs(UnmanagedType.U1)] bool bShowSlider, [MarshalAs(UnmanagedType.U1)] bool bForce)
    {
        ColumnDefinition coldef = null;
        GridLengthConverter glc = null;

        string width = null;

        Grid grid = null;

        if ((pThis->m_bShowSlider != bShowSlider)
            || bForce
            )
        {
            pThis->m_bShowSlider = bShowSlider;

            pThis->m_bIgnoreRules = true;

            grid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(&pThis->m_element), "Knob");
            Grid controlGrid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(&pThis->m_element), "Control");

            // Column 1 of the Control grid holds the slider in the vertical layout, mirroring row
            // 1 in the linear one.
            coldef = controlGrid.ColumnDefinitions[1];
            glc = new GridLengthConverter();

            if (bShowSlider)
            {
                width = string.Format("{0}*", 50);
                coldef.SetValue(ColumnDefinition.WidthProperty, (GridLength)glc.ConvertFromString(width));
                grid.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
            }
            else
            {
                coldef.SetValue(ColumnDefinition.WidthProperty, (GridLength)glc.ConvertFromString("0*"));
                // Hidden plus a 0* column removes the slider's width while keeping the Knob grid
                // in the tree.
                grid.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
            }
        }
    }
    #endregion
}
