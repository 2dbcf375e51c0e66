/*
 * Handles an edit box object's serialization, hit testing, change checks and property list, and
 * the setters of linear and vertical bar gauges, all by reading and writing fields at fixed byte
 * offsets of the object passed in. Most edit box functions first call the shared CDrawObj or
 * CXAMLDrawNumeric version and then apply their own fields. The flag byte at 1161 turns off both
 * hit testing and input, and the flag at 1160 chooses the category text and enables two property
 * items. The gauge setters find named elements ("Control", "Bar", "Knob", "Warnings" and two
 * colour shapes) in the logical tree whose root comes from offset 4, and size grid parts with star
 * lengths: the linear gauge stacks its parts in rows and the vertical gauge in columns. Most gauge
 * setters skip their work unless the new value differs from the stored one or the force flag is
 * set, and those that touch the visual tree write 1 to the byte at 15184.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

// The first part's edit box and bar gauge functions, which read their objects by raw offsets.
// Where the second part holds the same function with the same parameters, the readable name is
// taken there and this part keeps its own name, by which its host calls it:
// dlj Serialize, dlt SetTransparentColor, dlu HitTest, dlv CheckChangeOfPropertyValues,
// dlz OnLButtonDown, dmd GetObjectType, dmp WantInput, dmu GetXAMLObject, dmv SetTransparentThumb,
// dmw SetPresentationValueFont, dmx SetPPVTransparency, dmy and dne ShowNeedle, dmz ShowShadowNeedle,
// dna SetNeedleColor, dnb and dnd SetNeedleRotation, dnc SetShadowNeedleColor,
// dnl GetBarBackgroundRectangle, dnz GetColoredBarBackgroundRectangle, dno and doc SetWarningZone,
// dnp ShowBar, doe ShowVerticalGaugeBar, dnq and dob SetPercentageCompleted, dnr and dod ShowSlider,
// dnt SetBarBackColor, dnu SetBarColor, dom ShowGaugeBar, don SetGaugeBarColor,
// doo SetGaugeBarBackColor.
internal unsafe partial class Module1
{
    /// <summary>
    /// Writes or reads six fields after the base numeric data, in one fixed order: the double at
    /// 1136, the int at 1132 as a uint, the flags at 1160, 1161 and 1168, and the string at 1164.
    /// The load branch must read the same types in the same order as the store branch, or every
    /// later field in the archive shifts.
    /// </summary>
    internal static void dlj(CXAMLEditBox* a, CArchive* ar)
    {
        // The base data comes first in both directions, so the edit box fields always follow it in
        // the archive.
        Serialize((CXAMLDrawNumeric*)a, ar);
        if (IsStoring(ar) != 0) {
            Store(ar, *(double*)((nint)a + 1136));
            Store(ar, (uint)(*(int*)((nint)a + 1132)));
            Store(ar, *(byte*)((nint)a + 1160) != 0);
            Store(ar, *(byte*)((nint)a + 1161) != 0);
            Store(ar, *(byte*)((nint)a + 1168) != 0);
            Store(ar, (ATL.CStringT*)((nint)a + 1164));
        } else {
            Load(ar, (double*)((nint)a + 1136));
            Load(ar, (uint*)((nint)a + 1132));
            Load(ar, (bool*)((nint)a + 1160));
            Load(ar, (bool*)((nint)a + 1161));
            Load(ar, (bool*)((nint)a + 1168));
            Load(ar, (ATL.CStringT*)((nint)a + 1164));
        }
    }

    /// <summary>
    /// Passes straight to the shared CDrawObj version, as dlz does for the button press, with
    /// nothing added for the edit box.
    /// </summary>
    internal static void dlt(CXAMLEditBox* a, uint color) =>
        SetTransparentColor((CDrawObj*)a, color);

    /// <summary>
    /// Reports no hit while the flag byte at 1161 is set. Otherwise it uses the shared hit test
    /// against the rectangle stored at 1096 rather than one computed here.
    /// </summary>
    internal static int dlu(CXAMLEditBox* a, tagPOINT pt)
    {
        int hit;
        if (*(byte*)((nint)a + 1161) == 0) {
            hit = HitTest((CDrawObj*)a, pt, (CRect*)((nint)a + 1096));
        } else {
            hit = 0;
        }
        return hit;
    }

    /// <summary>
    /// Runs the shared property check, copies the doubles at 784 and 776 into 1144 and 1152, and
    /// refreshes the size before the result is decided, so the copies are made even when nothing
    /// changed.
    /// </summary>
    internal static int dlv(CXAMLEditBox* a, int bSavePos)
    {
        int changed = 0;
        // ORing into zero keeps the shared result as it is, so any nonzero value counts as a
        // change.
        changed = changed | CheckChangeOfPropertyValues((CDrawObj*)a, bSavePos);
        *(double*)((nint)a + 1144) = *(double*)((nint)a + 784);
        *(double*)((nint)a + 1152) = *(double*)((nint)a + 776);
        RefreshSize((CXAMLDrawNumeric*)a);
        byte changedBit;
        ATL.CAtlList* created, updateBits;
        // When the shared check found no change but the int four bytes into the variable-plus-bit
        // block at 728 is nonzero, a change is still reported: the list owned by the auto pointer
        // at 52 is made to exist, emptied, and the result is forced to 1.
        if (changed == 0 && *(int*)((nint)a + 732) != 0) {
            if (AutoPtrValue((ATL.CAutoPtr*)((nint)a + 52)) == null) {
                // Allocates 24 bytes and builds a list in them with 10 as its argument; the auto
                // pointer at 52 then owns the list, so later calls reuse it instead of allocating
                // again.
                updateBits = (ATL.CAtlList*)@new(24u);
                if (updateBits != null) {
                    created = ConstructList(updateBits, 10u);
                } else {
                    created = null;
                }
                AutoPtrAttach((ATL.CAutoPtr*)((nint)a + 52), created);
            }
            ListRemoveAll(AutoPtrDereference((ATL.CAutoPtr*)((nint)a + 52)));
            changed = 1;
            // Because changed was set to 1 just above, this always chooses 1, so the top bit of
            // the byte at 247 is set and its low seven bits are kept; for example, 0x25 becomes
            // 0xA5.
            if (changed != 0) {
                changedBit = 1;
            } else {
                changedBit = 0;
            }
            *(sbyte*)((nint)a + 247) = (sbyte)(*(byte*)((nint)a + 247) & 127 | (changedBit & 1) << 7);
        }
        // Runs on every call, whatever the result, and passes the object itself as the updater.
        UpdateVariableBit((CDBVariablePlusBit*)((nint)a + 728), (CPropertyBaseUpdater*)a, 0);
        return changed;
    }

    internal static void dlz(CXAMLEditBox* a, int nButton, int nShift,
        int x, int y) =>
        OnLButtonDown((CDrawObj*)a, nButton, nShift, x, y);

    /// <summary>
    /// Returns the same constant that GetTitleAndCategory returns for this object.
    /// </summary>
    internal static int dmd(CXAMLEditBox* a) => 163;

    /// <summary>
    /// Lets the shared version fill in the title, then replaces the category with string resource
    /// 55078 when the flag at 1160 is set and 55080 otherwise.
    /// </summary>
    internal static int GetTitleAndCategory(CXAMLEditBox* a, ATL.CStringT* strTitle,
        ATL.CStringT* strCategory, int bIsEditing)
    {
        GetTitleAndCategory((CDrawObj*)a, strTitle, strCategory, bIsEditing);
        if (*(byte*)((nint)a + 1160) != 0) {
            LoadString(strCategory, 55078u);
        } else {
            LoadString(strCategory, 55080u);
        }
        return 163;
    }

    /// <summary>
    /// Adds the string at 1164 after the shared names, but skips it when it is empty or already in
    /// the list, so the list gains at most one entry and never a duplicate.
    /// </summary>
    internal static void CollectNames(CXAMLEditBox* a, ATL.CStringList* list)
    {
        CollectNames((CDrawObj*)a, list);
        if (!IsEmpty((ATL.CSimpleStringT*)((nint)a + 1164)) &&
            ListFind(list, (ATL.CStringT*)((nint)a + 1164), 0) == null)
        {
            ListAddTail(list, (ATL.CStringT*)((nint)a + 1164));
        }
    }

    /// <summary>
    /// Enables the property items whose data is 13067 and 13119 only while the flag at 1160 is set,
    /// and disables them otherwise; an item not found in the list is skipped.
    /// </summary>
    internal static void UpdatePropertyList(CXAMLEditBox* a, CPropertyList* PropertyList)
    {
        CBCGPProp* prop;
        int enable = 0;
        if (*(byte*)((nint)a + 1160) != 0) {
            enable = 1;
        }
        prop = FindItemByData((CBCGPPropList*)PropertyList, 13067u, 1);
        if (prop != null) {
            Enable(prop, enable);
        }
        prop = FindItemByData((CBCGPPropList*)PropertyList, 13119u, 1);
        if (prop != null) {
            Enable(prop, enable);
        }
    }

    /// <summary>
    /// Mirrors dlu: the object takes input only while the flag at 1161 is clear, and returns 1 or 0
    /// accordingly.
    /// </summary>
    internal static int dmp(CXAMLEditBox* a) {
        int wanted;
        if (*(byte*)((nint)a + 1161) == 0) {
            wanted = 1;
        } else {
            wanted = 0;
        }
        return wanted;
    }

    /// <summary>
    /// Returns a pointer into the object itself, 16 bytes from its start, so it is valid only as
    /// long as the object is, and writes through it change the object.
    /// </summary>
    internal static SXAMLObjInfo* dmu(CXAMLObject* a)
    {
        return (SXAMLObjInfo*)((nint)a + 16);
    }

    /// <summary>
    /// Accepts its arguments and does nothing, as do dmx and the needle setters that follow.
    /// </summary>
    internal static void dmv(CXAMLGaugeObject* a, bool value, bool bForce) { }

    /// <summary>
    /// Destroys the string passed in and does nothing else, so the caller gives up the string and
    /// must not use or destroy it afterwards.
    /// </summary>
    internal static void dmw(CXAMLGaugeObject* a, std.wstring* name, int size,
        byte bItalic, int weight, bool bForce) =>
        DestructWString(name);

    internal static void dmx(CXAMLGaugeObject* a, double value, bool bForce) { }

    internal static void dmy(CXAMLGaugeObjectLinear* a, bool bShowNeedle,
        bool bForce) { }

    internal static void dmz(CXAMLGaugeObjectLinear* a, bool bShowShadowNeedle,
        bool bForce) { }

    internal static void dna(CXAMLGaugeObjectLinear* a, uint color,
        bool bForce) { }

    internal static void dnb(CXAMLGaugeObjectLinear* a, double angle,
        bool bForce) { }

    internal static void dnc(CXAMLGaugeObjectLinear* a, uint color,
        bool bForce) { }

    internal static void dnd(CXAMLGaugeObjectVertical* a, double angle,
        bool bForce) { }

    internal static void dne(CXAMLGaugeObjectVertical* a, bool bShowNeedle,
        bool bForce) { }

    /// <summary>
    /// Builds a new rectangle of the given size, anchored bottom-left and filled with the colour
    /// stored at 15076; it is not added to any tree here.
    /// </summary>
    internal static Rectangle dnl(CXAMLGaugeObjectLinear* a, double width,
        double heigh, double left)
    {
        Rectangle rect = null;
        SolidColorBrush brush = null;
        rect = new Rectangle();
        rect.Width = width;
        rect.Height = heigh;
        rect.HorizontalAlignment = HorizontalAlignment.Left;
        rect.VerticalAlignment = VerticalAlignment.Bottom;
        // The stored int holds alpha in the top byte, red in the low byte, green in the next byte
        // and blue in bits 16 to 23. For example, 0x80FF0000 gives alpha 0x80, red 0, green 0 and
        // blue 0xFF, a half-transparent blue.
        Color color = Color.FromArgb((byte)((*(int*)((nint)a + 15076)) >> 24),
            (byte)((*(int*)((nint)a + 15076)) & 0xFF),
            (byte)(((*(int*)((nint)a + 15076)) >> 8) & 0xFF),
            (byte)(((*(int*)((nint)a + 15076)) >> 16) & 0xFF));
        brush = new SolidColorBrush(color);
        rect.Fill = brush;
        return rect;
    }

    /// <summary>
    /// Shows or hides the warning strip of a linear gauge, zeroes its eleven columns and copies
    /// five zones into the object; pZone must point to at least five entries.
    /// </summary>
    internal static void dno(CXAMLGaugeObjectLinear* a, SWarningZone* pZone)
    {
        int k;
        Grid warnings = null;
        ColumnDefinition column = null;
        GridLengthConverter ColumnConv = null;
        Grid grid = null;
        RowDefinition row = null;
        GridLengthConverter gridConverter = null;
        string asteriks = null;
        warnings = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
            (ElementHandle*)((nint)a + 4)), "Warnings");
        grid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
            (ElementHandle*)(((nint)a) + 4)), "Control");
        // In the linear layout, row 0 of the Control grid holds the warning strip, while dnr sizes
        // row 1 and dnp sizes row 2.
        row = grid.RowDefinitions[0];
        gridConverter = new GridLengthConverter();
        bool bShow = false;
        // Stops at the first active zone, since one active zone is enough to show the strip.
        for (k = 0; k < 5; k++) {
            if (pZone[k].bActive != 0) {
                bShow = true;
                break;
            }
        }
        // The strip stays visible with no active zone when the byte at 15100 is nonzero. A hidden
        // strip is collapsed and its row gets 0*; a visible one gets 50*.
        if ((!bShow) && (*(byte*)((nint)a + 15100) == 0)) {
            warnings.Visibility = Visibility.Collapsed;
            row.Height = (GridLength)gridConverter.ConvertFromString("0*");
        } else {
            warnings.Visibility = Visibility.Visible;
            asteriks = string.Format("{0}*", 50);
            row.Height = (GridLength)gridConverter.ConvertFromString(asteriks);
        }
        // Every one of the 11 warning columns is reset to 0*, so the Warnings grid must define at
        // least 11 columns or the indexer throws.
        for (k = 0; k < 11; k++) {
            column = warnings.ColumnDefinitions[k];
            ColumnConv = new GridLengthConverter();
            column.Width = (GridLength)ColumnConv.ConvertFromString("0*");
        }
        // Each zone takes 8 bytes starting at 15108: value at +0, bInactivate at +1, bActive at +2
        // and color at +4. The fifth zone therefore starts at 15140 and the block ends at 15148.
        for (k = 0; k < 5; k++) {
            *(byte*)((nint)a + 15108 + k * 8 + 2) =
                pZone[k].bActive;
            *(int*)((nint)a + 15108 + k * 8 + 4) =
                pZone[k].color;
            *(byte*)((nint)a + 15108 + k * 8) =
                pZone[k].value;
            *(byte*)((nint)a + 15108 + k * 8 + 1) =
                pZone[k].bInactivate;
        }
        *(sbyte*)((nint)a + 15184) = 1;
    }

    /// <summary>
    /// Acts only when the request differs from the flag at 15105 or bForce is set. It stores the
    /// flag first, so a later call with the same value and no force does nothing.
    /// </summary>
    internal static void dnp(CXAMLGaugeObjectLinear* a, bool bShowBar, bool bForce)
    {
        Grid bar = null;
        string asteriks = null;
        Grid grid = null;
        RowDefinition row = null;
        GridLengthConverter converter = null;
        if ((*(byte*)((nint)a + 15105) != (bShowBar ? 1 : 0)) ||
            bForce)
        {
            *(bool*)((nint)a + 15105) = bShowBar;
            *(sbyte*)((nint)a + 15184) = 1;

            bar = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
                (ElementHandle*)((nint)a + 4)), "Bar");
            grid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
                (ElementHandle*)(((nint)a) + 4)), "Control");
            row = (RowDefinition)grid.RowDefinitions[2];
            converter = new GridLengthConverter();
            if (bShowBar) {
                asteriks = string.Format("{0}*", 50);
                GridLength size = (GridLength)converter.ConvertFromString(
                    asteriks);

                // Row 2 of the Control grid holds the bar, and showing it gives 50*, the same
                // share the warning and slider rows get when shown.
                row.SetValue(RowDefinition.HeightProperty, size);

                bar.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
            } else {
                GridLength size = (GridLength)converter.ConvertFromString("0*");
                row.SetValue(RowDefinition.HeightProperty, size);

                // The bar is hidden rather than collapsed, but the 0* row height set just above
                // already takes away its space.
                bar.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
            }
        }
    }

    /// <summary>
    /// Stores the value, clamps a copy into the range from the minimum at 6816 to the maximum at
    /// 6824, and splits the bar's first two columns into filled and empty star widths. For example,
    /// minimum 0, maximum 200 and value 50 give part 25, so column 0 gets 25* and column 1 gets
    /// 75*; a value of 250 is clamped to 200 and gives 100* and 0*.
    /// </summary>
    internal static void dnq(CXAMLGaugeObjectLinear* a, double value, bool force)
    {
        double dv;
        ColumnDefinition column = null;
        GridLength size;
        GridLengthConverter converter = null;
        Grid bar = null;
        double part, dm;
        string width1 = null;
        string width2 = null;

        if ((*(double*)((nint)a + 6808) != value) ||
            force)
        {
            *(double*)((nint)a + 6808) = (value);
            dm = *(double*)((nint)a + 6824) - *(double*)((nint)a + 6816);
            // A range narrower than 1e-6 would mean dividing by almost zero, so the function
            // returns with the new value stored but the bar left as it was.
            if (Math.Abs(dm) < 1.0E-06) {
                return;
            }
            dv = value;
            if (value < *(double*)((nint)a + 6816)) {
                dv = *(double*)((nint)a + 6816);
            }
            if (value > *(double*)((nint)a + 6824)) {
                dv = *(double*)((nint)a + 6824);
            }
            dv = dv - *(double*)((nint)a + 6816);
            // part is the clamped value's share of the range in percent, so it always lies between
            // 0 and 100.
            part = dv / dm * 100.0;
            width1 = string.Format("{0}*", part);
            width2 = string.Format("{0}*", 100.0 - part);
            int columnIndex1 = 0, columnIndex2 = 1;
            // The bar's columns are resized only while the flag at 15105 shows the bar; with the
            // bar hidden, only the value is stored.
            if (*(byte*)((nint)a + 15105) != 0)
            {
                *(sbyte*)((nint)a + 15184) = 1;

                bar = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
                    (ElementHandle*)((nint)a + 4)), "Bar");
                column = bar.ColumnDefinitions[columnIndex1];
                converter = new GridLengthConverter();
                size = (GridLength)converter.ConvertFromString(width1);
                column.Width = size;

                column = bar.ColumnDefinitions[columnIndex2];
                size = (GridLength)converter.ConvertFromString(width2);
                column.Width = size;
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as dnp, but for the slider: the flag at 15104, the element named
    /// Knob, and row 1 of the Control grid.
    /// </summary>
    internal static void dnr(CXAMLGaugeObjectLinear* a, bool bShowSlider, bool bForce)
    {
        Grid knob = null;
        string asteriks = null;
        Grid grid = null;
        RowDefinition row = null;
        GridLengthConverter converter = null;
        if ((*(byte*)((nint)a + 15104) != (bShowSlider ? 1 : 0)) ||
            bForce)
        {
            *(bool*)((nint)a + 15104) = bShowSlider;
            *(sbyte*)((nint)a + 15184) = 1;
            knob = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
                (ElementHandle*)((nint)a + 4)), "Knob");
            grid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
                (ElementHandle*)(((nint)a) + 4)), "Control");
            row = (RowDefinition)grid.RowDefinitions[1];
            converter = new GridLengthConverter();
            if (bShowSlider) {
                asteriks = string.Format("{0}*", 50);
                GridLength size = (GridLength)converter.ConvertFromString(
                    asteriks);

                row.SetValue(RowDefinition.HeightProperty, size);

                knob.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
            } else {
                GridLength size = (GridLength)converter.ConvertFromString("0*");
                row.SetValue(RowDefinition.HeightProperty, size);

                knob.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
            }
        }
    }

    /// <summary>
    /// Stores a new background colour at 15092 and paints the shape named BarBackColor, unpacking
    /// the colour bytes as dnl does; nothing happens when the colour is unchanged and bForce is
    /// clear.
    /// </summary>
    internal static void dnt(CXAMLGaugeObjectLinear* a, uint color, bool bForce)
    {
        SolidColorBrush brush = null;
        Shape shape = null;
        // Casting to int compares bit patterns, so a colour with the top alpha bit set still
        // matches its stored value.
        if ((*(int*)((nint)a + 15092) != (int)color) || bForce) {
            *(int*)((nint)a + 15092) = (int)(color);
            *(sbyte*)((nint)a + 15184) = 1;
            shape = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
                (ElementHandle*)((nint)a + 4)), "BarBackColor");
            Color c = Color.FromArgb((byte)(color >> 24),
                (byte)(color & 0xff), (byte)((color >> 8)
                & 0xff), (byte)((color >> 16) & 0xff));
            brush = new SolidColorBrush(c);
            shape.Fill = brush;
        }
    }

    /// <summary>
    /// Works like dnt but for the fill colour, stored at 15096 and applied to the shape named
    /// BarFillColor.
    /// </summary>
    internal static void dnu(CXAMLGaugeObjectLinear* a, uint color, bool bForce)
    {
        SolidColorBrush brush = null;
        Shape shape = null;
        if ((*(int*)((nint)a + 15096) != (int)color) || bForce) {
            *(int*)((nint)a + 15096) = (int)(color);
            *(sbyte*)((nint)a + 15184) = 1;
            shape = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
                (ElementHandle*)((nint)a + 4)), "BarFillColor");
            Color c = Color.FromArgb((byte)(color >> 24),
                (byte)(color & 0xff), (byte)((color >> 8)
                & 0xff), (byte)((color >> 16) & 0xff));
            brush = new SolidColorBrush(c);
            shape.Fill = brush;
        }
    }

    /// <summary>
    /// Works like dnl for the vertical gauge, except that the rectangle is anchored to the bottom
    /// right instead of the bottom left.
    /// </summary>
    internal static Rectangle dnz(CXAMLGaugeObjectVertical* a, double width,
        double height, double left)
    {
        Rectangle rect = null;
        SolidColorBrush brush = null;
        rect = new Rectangle();
        rect.Width = width;
        rect.Height = height;
        rect.HorizontalAlignment = HorizontalAlignment.Right;
        rect.VerticalAlignment = VerticalAlignment.Bottom;
        Color color = Color.FromArgb((byte)((*(int*)((nint)a + 15076)) >> 24),
            (byte)((*(int*)((nint)a + 15076)) & 0xFF),
            (byte)(((*(int*)((nint)a + 15076)) >> 8) & 0xFF),
            (byte)(((*(int*)((nint)a + 15076)) >> 16) & 0xFF));
        brush = new SolidColorBrush(color);
        rect.Fill = brush;
        return rect;
    }

    /// <summary>
    /// Vertical counterpart of dnq, with the same clamp and percentage, but it sizes the bar's
    /// rows: the filled share goes to row 1, below row 0, which gets the empty share. For example,
    /// minimum 0, maximum 100 and value 30 give row 1 30* and row 0 70*.
    /// </summary>
    internal static void dob(CXAMLGaugeObjectVertical* a, double value, bool force)
    {
        double dv;
        RowDefinition row = null;
        GridLength size;
        GridLengthConverter converter = null;
        Grid bar = null;
        double part, dm;
        string height1 = null;
        string height2 = null;
        if ((*(double*)((nint)a + 6808) != value) || force) {
            *(double*)((nint)a + 6808) = (value);
            dm = *(double*)((nint)a + 6824) - *(double*)((nint)a + 6816);
            // Uses the same near-zero range guard as dnq: the new value is kept but the bar is not
            // resized.
            if (Math.Abs(dm) < 1.0E-06) {
                return;
            }
            dv = value;
            if (value < *(double*)((nint)a + 6816)) {
                dv = *(double*)((nint)a + 6816);
            }
            if (value > *(double*)((nint)a + 6824)) {
                dv = *(double*)((nint)a + 6824);
            }
            dv = dv - *(double*)((nint)a + 6816);
            part = dv / dm * 100.0;
            // height1 holds the empty share and height2 the filled share, the reverse of how
            // width1 and width2 are used in dnq.
            height1 = string.Format("{0}*", 100.0 - part);
            height2 = string.Format("{0}*", part);
            int rowIndex1 = 1, rowIndex2 = 0;
            if (*(byte*)((nint)a + 15105) != 0) {
                *(sbyte*)((nint)a + 15184) = 1;

                bar = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
                    (ElementHandle*)((nint)a + 4)), "Bar");
                row = bar.RowDefinitions[rowIndex1];
                converter = new GridLengthConverter();
                size = (GridLength)converter.ConvertFromString(height2);
                row.Height = size;

                row = bar.RowDefinitions[rowIndex2];
                size = (GridLength)converter.ConvertFromString(height1);
                row.Height = size;
            }
        }
    }

    /// <summary>
    /// Vertical counterpart of dno: the warning strip sits in column 0 of the Control grid, and the
    /// Warnings grid's eleven rows are reset instead of its columns.
    /// </summary>
    internal static void doc(CXAMLGaugeObjectVertical* a, SWarningZone* pZone)
    {
        int k;
        Grid warnings = null;
        ColumnDefinition column = null;
        GridLengthConverter ColumnConv = null;
        Grid grid = null;
        RowDefinition row = null;
        GridLengthConverter gridConverter = null;
        string asteriks = null;
        warnings = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
            (ElementHandle*)((nint)a + 4)), "Warnings");
        grid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
            (ElementHandle*)(((nint)a) + 4)), "Control");
        column = grid.ColumnDefinitions[0];
        ColumnConv = new GridLengthConverter();
        bool bShow = false;
        // Checks all five zones without stopping early; the result matches dno's, true when any
        // zone is active.
        for (k = 0; k < 5; k++) {
            if (pZone[k].bActive != 0) {
                bShow = true;
            }
        }
        if ((!bShow) && (*(byte*)((nint)a + 15100) == 0)) {
            warnings.Visibility = Visibility.Collapsed;
            column.Width = (GridLength)ColumnConv.ConvertFromString("0*");
        } else {
            warnings.Visibility = Visibility.Visible;
            asteriks = string.Format("{0}*", 50);
            column.Width = (GridLength)ColumnConv.ConvertFromString(
                asteriks);
        }
        for (k = 0; k < 11; k++) {
            row = warnings.RowDefinitions[k];
            gridConverter = new GridLengthConverter();
            row.Height = (GridLength)gridConverter.ConvertFromString("0*");
        }
        // Copies the zones into the same 8-byte layout at 15108 that dno uses.
        for (k = 0; k < 5; k++) {
            *(byte*)((nint)a + 15108 + k * 8 + 2) = pZone[k].bActive;
            *(int*)((nint)a + 15108 + k * 8 + 4) = pZone[k].color;
            *(byte*)((nint)a + 15108 + k * 8) = pZone[k].value;
            *(byte*)((nint)a + 15108 + k * 8 + 1) = pZone[k].bInactivate;
        }
        *(sbyte*)((nint)a + 15184) = 1;
    }

    /// <summary>
    /// Slider setter for the vertical gauge: it uses the flag at 15104, the element named Knob and
    /// column 1 of the Control grid, giving 50* when shown and 0* when hidden.
    /// </summary>
    internal static void dod(CXAMLGaugeObjectVertical* a, bool bShowSlider,
        bool bForce)
    {
        Grid knob = null;
        string asteriks = null;
        Grid grid = null;
        ColumnDefinition column = null;
        GridLengthConverter converter = null;
        if ((*(byte*)((nint)a + 15104) != (bShowSlider ? 1 : 0)) ||
            bForce)
        {
            *(bool*)((nint)a + 15104) = bShowSlider;
            *(sbyte*)((nint)a + 15184) = 1;
            knob = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
                (ElementHandle*)((nint)a + 4)), "Knob");
            grid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
                (ElementHandle*)(((nint)a) + 4)), "Control");
            column = (ColumnDefinition)grid.ColumnDefinitions[1];
            converter = new GridLengthConverter();
            if (bShowSlider) {
                asteriks = string.Format("{0}*", 50);
                GridLength size = (GridLength)converter.ConvertFromString(
                    asteriks);

                column.SetValue(ColumnDefinition.WidthProperty, size);

                knob.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
            } else {
                GridLength size = (GridLength)converter.ConvertFromString("0*");
                column.SetValue(ColumnDefinition.WidthProperty, size);

                knob.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
            }
        }
    }

    /// <summary>
    /// Bar counterpart of dod: it uses the flag at 15105, the element named Bar and column 2 of the
    /// Control grid.
    /// </summary>
    internal static void doe(CXAMLGaugeObjectVertical* a, bool bShowBar,
        bool bForce)
    {
        Grid bar = null;
        string asteriks = null;
        Grid grid = null;
        ColumnDefinition column = null;
        GridLengthConverter converter = null;
        if ((*(byte*)((nint)a + 15105) != (bShowBar ? 1 : 0)) ||
            bForce)
        {
            *(bool*)((nint)a + 15105) = bShowBar;
            *(sbyte*)((nint)a + 15184) = 1;
            bar = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
                (ElementHandle*)((nint)a + 4)), "Bar");
            grid = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot(
                (ElementHandle*)(((nint)a) + 4)), "Control");
            column = (ColumnDefinition)grid.ColumnDefinitions[2];
            converter = new GridLengthConverter();
            if (bShowBar) {
                asteriks = string.Format("{0}*", 50);
                GridLength size = (GridLength)converter.ConvertFromString(
                    asteriks);

                column.SetValue(ColumnDefinition.WidthProperty, size);

                bar.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
            } else {
                GridLength size = (GridLength)converter.ConvertFromString("0*");
                column.SetValue(ColumnDefinition.WidthProperty, size);

                bar.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
            }
        }
    }

    /// <summary>
    /// Accepts its arguments and does nothing; don and doo below do the same for the gauge bar
    /// colours.
    /// </summary>
    internal static void dom(CXAMLGaugeObject* a, bool bShowBar, bool bForce) { }

    internal static void don(CXAMLGaugeObject* a, uint color, bool bForce) { }

    internal static void doo(CXAMLGaugeObject* a, uint color, bool bForce) { }
}
