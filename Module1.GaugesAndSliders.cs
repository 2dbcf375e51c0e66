/*
 * Applies settings held in unmanaged gauge and slider objects to their WPF visuals. Each object is
 * reached through a pointer, and its fields are read and written at fixed byte offsets. The 32-bit
 * value at offset 4 is a GCHandle, which GetLogicalRoot or GetNamedRoot turns into the root
 * FrameworkElement. Most setters compare the new value with the stored field and act only when it
 * differs or bForce is set: they store it, write 1 to the byte at 0x3B50, look up named parts in
 * the tree and update brushes, visibility, column widths or rotation angles. The remaining helpers
 * return fixed flags and resource ids, pass serialization to the CDrawGaugeObj base, and intersect
 * rectangles in place.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

internal partial class Module1
{
    /// <summary>
    /// Shows or hides the vertical gauge's bar in two ways: it gives column 2 of the Grid named
    /// Control a 50* or 0* width, and it switches the Grid named Bar between Visible and Hidden.
    /// The flag kept at 0x3B01 makes a repeated call with the same value do nothing unless bForce
    /// is set.
    /// </summary>
    internal unsafe static void ShowVerticalGaugeBar(CXAMLGaugeObjectVertical* a, bool bShowBar, bool bForce)
    {
        GridLengthConverter gc;
        ColumnDefinition cd;
        Grid bar = null;
        string width;
        Grid control = null;

        // The stored byte is compared with exactly 1 or 0, so a stored nonzero value other than 1
        // counts as different from true and triggers an update.
        if (*((byte*)a + 0x3B01) != (bShowBar ? 1 : 0) || bForce)
        {
            *(bool*)((byte*)a + 0x3B01) = bShowBar;
            *((sbyte*)a + 0x3B50) = 1;
            // Neither lookup is null-checked, so the template must hold a Grid named Bar and a
            // Grid named Control with at least three column definitions, or the calls below throw.
            bar = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "Bar");
            control = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "Control");
            cd = control.ColumnDefinitions[2];
            gc = new GridLengthConverter();
            if (bShowBar)
            {
                // The format yields "50*", which gives the column a star share of the free space.
                // The "0*" used when hiding gives it no share, so the bar's space goes away as
                // well, which Visibility.Hidden alone would not do.
                width = string.Format("{0}*", 50);
                GridLength wd = (GridLength)gc.ConvertFromString(width);
                cd.SetValue(ColumnDefinition.WidthProperty, wd);
                bar.SetValue(FrameworkElement.VisibilityProperty, Visibility.Visible);
            }
            else
            {
                GridLength wd = (GridLength)gc.ConvertFromString("0*");
                cd.SetValue(ColumnDefinition.WidthProperty, wd);
                bar.SetValue(FrameworkElement.VisibilityProperty, Visibility.Hidden);
            }
        }
    }

    /// <summary>
    /// Reads the 32-bit value at the handle address, widens it to an IntPtr and converts it to a
    /// GCHandle whose Target must be a FrameworkElement. A zero value makes the GCHandle conversion
    /// throw InvalidOperationException, and a target of another type fails the cast.
    /// </summary>
    internal unsafe static FrameworkElement GetLogicalRoot(ElementHandle* a)
    {
        FrameworkElement e;
        IntPtr h1 = (IntPtr)(*(int*)a);
        GCHandle h2 = (GCHandle)h1;
        e = (System.Windows.FrameworkElement)(h2.Target);
        return e;
    }

    /// <summary>
    /// Same steps as GetLogicalRoot, so both return the same element for the same handle. Here it
    /// is used before FindName, while GetLogicalRoot is used before LogicalTreeHelper lookups.
    /// </summary>
    internal unsafe static FrameworkElement GetNamedRoot(ElementHandle* a)
    {
        FrameworkElement e;
        IntPtr h1 = (IntPtr)(*(int*)a);
        GCHandle h2 = (GCHandle)h1;
        e = (System.Windows.FrameworkElement)(h2.Target);
        return e;
    }

    /// <summary>
    /// Takes the same arguments as the other setters but leaves both the object and the visuals
    /// unchanged, as do the two bar color setters that follow.
    /// </summary>
    internal unsafe static void ShowGaugeBar(CXAMLGaugeObject* a, bool bShowBar, bool bForce)
    {
    }

    internal unsafe static void SetGaugeBarColor(CXAMLGaugeObject* a, uint color, bool bForce)
    {
    }

    internal unsafe static void SetGaugeBarBackColor(CXAMLGaugeObject* a, uint color, bool bForce)
    {
    }

    internal unsafe static void SetGaugeBackgroundColor(CXAMLGaugeObject* a, uint color, bool bForce)
    {
        Shape bg;
        SolidColorBrush br = null;

        bg = null;

        if (*(int*)((byte*)a + 0x1024) != (int)color || bForce)
        {
            *(int*)((byte*)a + 0x1024) = (int)color;
            *((sbyte*)a + 0x3B50) = 1;
            // The top byte is alpha and red is the lowest byte. For color 0xFF112233 the shifts
            // give alpha 0xFF, red 0x33, green 0x22 and blue 0x11. Every color setter below
            // unpacks its argument the same way.
            Color cr = Color.FromArgb((byte)(color >> 24), (byte)(color & 255u), (byte)((color >> 8) & 255u), (byte)((color >> 16) & 255u));
            br = new SolidColorBrush(cr);
            // Only this lookup is null-checked. If no Shape named Background exists, the color is
            // still stored and the 0x3B50 byte still set, but nothing is painted.
            bg = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "Background");
            if (bg != null)
            {
                bg.Fill = br;
            }
        }
    }

    /// <summary>
    /// Maps value linearly from the range between the doubles at 0x1AA0 and 0x1AA8 onto the arc
    /// between the integer angles at 0x1AB8 and 0x1ABC. Both the needle and its shadow then get
    /// that rotation.
    /// </summary>
    internal unsafe static void SetGaugeValue(CXAMLGaugeObject* a, double value, bool force)
    {
        double total;
        double angle = 0;
        RotateTransform rt = null;

        if (*(double*)((byte*)a + 0x1A98) != value || force)
        {
            *(double*)((byte*)a + 0x1A98) = value;
            *((sbyte*)a + 0x3B50) = 1;
            // Arc length in degrees. A negative difference wraps around the circle: start 135 and
            // end 45 give -90, which becomes 270.
            total = (double)(*(int*)((byte*)a + 0x1ABC) - *(int*)((byte*)a + 0x1AB8));
            if (total < 0.0)
            {
                total = total + 360.0;
            }
            angle = 0.0;
            // When the two range bounds lie within 1e-6 of each other, the division is skipped and
            // the angle stays 0, so a zero or tiny span is never divided by.
            if (fabs(*(double*)((byte*)a + 0x1AA8) - *(double*)((byte*)a + 0x1AA0)) > 1.0E-06)
            {
                // A nonzero byte at 0x3AFD measures back from the end angle; otherwise the angle
                // is measured forward from the start angle. With start 135, end 45, range 0 to 100
                // and value 50, the offset is 50*270/100 = 135. That gives 135+135 = 270 going
                // forward and 45-135 = -90 going back.
                if (*((byte*)a + 0x3AFD) != 0)
                {
                    angle = *(int*)((byte*)a + 0x1ABC) - Math.Abs(value - *(double*)((byte*)a + 0x1AA0)) * total / (*(double*)((byte*)a + 0x1AA8) - *(double*)((byte*)a + 0x1AA0));
                }
                else
                {
                    angle = *(int*)((byte*)a + 0x1AB8) + Math.Abs(value - *(double*)((byte*)a + 0x1AA0)) * total / (*(double*)((byte*)a + 0x1AA8) - *(double*)((byte*)a + 0x1AA0));
                }
            }

            // FindName returns null for a name missing from the name scope, and the SetValue call
            // would then throw, so both ArrowRotation and ArrowShadowRotation must exist. The new
            // value has already been stored at 0x1A98 by this point.
            rt = (RotateTransform)(GetNamedRoot((ElementHandle*)((byte*)a + 4)).FindName("ArrowRotation"));
            rt.SetValue(RotateTransform.AngleProperty, angle);
            rt = (RotateTransform)(GetNamedRoot((ElementHandle*)((byte*)a + 4)).FindName("ArrowShadowRotation"));
            rt.SetValue(RotateTransform.AngleProperty, angle);
        }
    }

    /// <summary>
    /// Sets the needle directly from an angle in radians, bypassing the value range and the 0x1A98
    /// field; pi/2 becomes 90 degrees. There is no comparison or bForce, so every call writes the
    /// 0x3B50 byte.
    /// </summary>
    internal unsafe static void SetGaugeNeedleAngle(CXAMLGaugeObject* a, double angle)
    {
        RotateTransform rt = null;

        *((sbyte*)a + 0x3B50) = 1;

        angle = (angle * 180.0) / Math.PI;
        rt = (RotateTransform)(GetNamedRoot((ElementHandle*)((byte*)a + 4)).FindName("ArrowRotation"));
        rt.SetValue(RotateTransform.AngleProperty, angle);
        rt = (RotateTransform)(GetNamedRoot((ElementHandle*)((byte*)a + 4)).FindName("ArrowShadowRotation"));
        rt.SetValue(RotateTransform.AngleProperty, angle);
    }

    /// <summary>
    /// Builds one scale label. Its Name is "Label" plus id, so id 3 gives "Label3". Its text is the
    /// int form of ROUNDL(value), and it is centred both ways. The TextBlock is returned without
    /// being added to any panel.
    /// </summary>
    internal unsafe static TextBlock CreateGaugeLabel(CXAMLGaugeObject* a, int id, double value)
    {
        TextBlock tb = null;
        string show = null;
        SolidColorBrush br = null;

        tb = new TextBlock();
        show = string.Format("Label{0}", id);
        tb.SetValue(FrameworkElement.NameProperty, show);
        show = string.Format("{0}", (int)ROUNDL(value));
        tb.SetValue(TextBlock.TextProperty, show);

        tb.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);
        tb.HorizontalAlignment = HorizontalAlignment.Center;
        tb.VerticalAlignment = VerticalAlignment.Center;
        // Casting to uint before the shift keeps the top byte as alpha without sign extension. The
        // other channels use the same red-lowest order as the color setters.
        int clr = *(int*)((byte*)a + 0x3AE4);
        Color cr = Color.FromArgb((byte)((uint)clr >> 24), (byte)(clr & 255), (byte)((clr >> 8) & 255), (byte)((clr >> 16) & 255));
        br = new SolidColorBrush(cr);
        tb.Foreground = br;
        return tb;
    }

    /// <summary>
    /// Switches the Canvas named Arrow between Visible and Hidden and keeps the flag at 0x3AFE. The
    /// Canvas is not null-checked, so it must exist.
    /// </summary>
    internal unsafe static void ShowGaugeNeedle(CXAMLGaugeObject* a, bool bShowNeedle, bool bForce)
    {
        Canvas needle = null;

        if (*((byte*)a + 0x3AFE) != (bShowNeedle ? 1 : 0) || bForce)
        {
            *(bool*)((byte*)a + 0x3AFE) = bShowNeedle;
            *((sbyte*)a + 0x3B50) = 1;
            needle = (Canvas)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "Arrow");
            if (bShowNeedle)
            {
                needle.SetValue(FrameworkElement.VisibilityProperty, Visibility.Visible);
            }
            else
            {
                needle.SetValue(FrameworkElement.VisibilityProperty, Visibility.Hidden);
            }
        }
    }

    /// <summary>
    /// Same pattern for the Canvas named ArrowShadow, with its own flag at 0x3AFF. The shadow's
    /// visibility is therefore set apart from the main needle's.
    /// </summary>
    internal unsafe static void ShowGaugeShadowNeedle(CXAMLGaugeObject* a, bool bShowShadowNeedle, bool bForce)
    {
        Canvas needle = null;

        if (*((byte*)a + 0x3AFF) != (bShowShadowNeedle ? 1 : 0) || bForce)
        {
            *(bool*)((byte*)a + 0x3AFF) = bShowShadowNeedle;
            *((sbyte*)a + 0x3B50) = 1;
            needle = (Canvas)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "ArrowShadow");
            if (bShowShadowNeedle)
            {
                needle.SetValue(FrameworkElement.VisibilityProperty, Visibility.Visible);
            }
            else
            {
                needle.SetValue(FrameworkElement.VisibilityProperty, Visibility.Hidden);
            }
        }
    }

    /// <summary>
    /// Shares the flag at 0x3B00 with the two modern show methods. Showing makes KnobBig visible
    /// and Knob hidden, and hiding reverses them, so after any update exactly one of the two knobs
    /// is visible. Neither lookup is null-checked.
    /// </summary>
    internal unsafe static void ShowGaugeSlider(CXAMLGaugeObject* a, bool bShowSlider, bool bForce)
    {
        Grid knobBig;
        Grid knob = null;

        knobBig = null;

        if (*((byte*)a + 0x3B00) != (bShowSlider ? 1 : 0) || bForce)
        {
            *(bool*)((byte*)a + 0x3B00) = bShowSlider;
            *((sbyte*)a + 0x3B50) = 1;
            knobBig = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "KnobBig");
            knob = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "Knob");
            if (bShowSlider)
            {
                knobBig.SetValue(FrameworkElement.VisibilityProperty, Visibility.Visible);
                knob.SetValue(FrameworkElement.VisibilityProperty, Visibility.Hidden);
            }
            else
            {
                knobBig.SetValue(FrameworkElement.VisibilityProperty, Visibility.Hidden);
                knob.SetValue(FrameworkElement.VisibilityProperty, Visibility.Visible);
            }
        }
    }

    /// <summary>
    /// Caches the color at 0x3AE8 and fills the Shape named ArrowColor with it. That Shape is not
    /// null-checked.
    /// </summary>
    internal unsafe static void SetGaugeNeedleColor(CXAMLGaugeObject* a, uint color, bool bForce)
    {
        SolidColorBrush br;
        Shape arrow = null;

        br = null;

        if (*(int*)((byte*)a + 0x3AE8) != (int)color || bForce)
        {
            *(int*)((byte*)a + 0x3AE8) = (int)color;
            *((sbyte*)a + 0x3B50) = 1;
            arrow = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "ArrowColor");
            Color cr = Color.FromArgb((byte)(color >> 24), (byte)(color & 255u), (byte)((color >> 8) & 255u), (byte)((color >> 16) & 255u));
            br = new SolidColorBrush(cr);
            arrow.Fill = br;
        }
    }

    /// <summary>
    /// Caches the color at 0x3AEC and fills KnobBigColor. SetModernGaugeKnobColor uses the same
    /// offset and element name.
    /// </summary>
    internal unsafe static void SetGaugeKnobColor(CXAMLGaugeObject* a, uint color, bool bForce)
    {
        SolidColorBrush br;
        Shape knobBig = null;

        br = null;

        if (*(int*)((byte*)a + 0x3AEC) != (int)color || bForce)
        {
            *(int*)((byte*)a + 0x3AEC) = (int)color;
            *((sbyte*)a + 0x3B50) = 1;
            knobBig = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "KnobBigColor");
            Color cr = Color.FromArgb((byte)(color >> 24), (byte)(color & 255u), (byte)((color >> 8) & 255u), (byte)((color >> 16) & 255u));
            br = new SolidColorBrush(cr);
            knobBig.Fill = br;
        }
    }

    internal unsafe static void SetModernGaugeColor(CXAMLModernGauge* a, uint color, bool bForce)
    {
    }

    /// <summary>
    /// Caches the color at 0x3AF4. It strokes the Path named BarBackColor and fills both cap
    /// ellipses with one brush, so the arc and its ends match. Each lookup is null-checked, so any
    /// of the three parts may be absent.
    /// </summary>
    internal unsafe static void SetModernGaugeBarBackColor(CXAMLModernGauge* a, uint color, bool bForce)
    {
        SolidColorBrush br = null;
        Ellipse startCap;
        Ellipse endCap;
        Path border = null;

        endCap = null;
        startCap = null;

        if (*(int*)((byte*)a + 0x3AF4) != (int)color || bForce)
        {
            *(int*)((byte*)a + 0x3AF4) = (int)color;
            *((sbyte*)a + 0x3B50) = 1;
            Color cr = Color.FromArgb((byte)(color >> 24), (byte)(color & 255u), (byte)((color >> 8) & 255u), (byte)((color >> 16) & 255u));
            br = new SolidColorBrush(cr);
            border = (Path)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "BarBackColor");
            if (border != null)
            {
                border.Stroke = br;
            }
            startCap = (Ellipse)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "StartCapBackColor");
            if (startCap != null)
            {
                startCap.Fill = br;
            }
            endCap = (Ellipse)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "EndCapBackColor");
            if (endCap != null)
            {
                endCap.Fill = br;
            }
        }
    }

    /// <summary>
    /// The color argument only decides whether to act. It is compared with the back color at
    /// 0x3AF4, which this method never writes, and the stroke always gets the fixed borderClr
    /// value. A call right after SetModernGaugeBarBackColor with the same color therefore does
    /// nothing unless bForce is set.
    /// </summary>
    internal unsafe static void SetModernGaugeBarBorderColor(CXAMLModernGauge* a, uint color, bool bForce)
    {
        uint borderClr;
        Path border = null;
        SolidColorBrush br = null;

        if (*(int*)((byte*)a + 0x3AF4) != (int)color || bForce)
        {
            *((sbyte*)a + 0x3B50) = 1;
            borderClr = 4286611584u;
            border = (Path)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "BarBorderColor");
            if (border != null)
            {
                Color cr = Color.FromArgb((byte)(borderClr >> 24), (byte)(borderClr & 255u), (byte)((borderClr >> 8) & 255u), (byte)((borderClr >> 16) & 255u));
                br = new SolidColorBrush(cr);
                border.Stroke = br;
            }
        }
    }

    /// <summary>
    /// Same pattern as the back color, using the field at 0x3AF8 and the BarFillColor path with its
    /// StartCapFillColor and EndCapFillColor ellipses.
    /// </summary>
    internal unsafe static void SetModernGaugeBarFillColor(CXAMLModernGauge* a, uint color, bool bForce)
    {
        SolidColorBrush br = null;
        Ellipse startCap;
        Ellipse endCap;
        Path fill = null;

        endCap = null;
        startCap = null;

        if (*(int*)((byte*)a + 0x3AF8) != (int)color || bForce)
        {
            *(int*)((byte*)a + 0x3AF8) = (int)color;
            *((sbyte*)a + 0x3B50) = 1;
            Color cr = Color.FromArgb((byte)(color >> 24), (byte)(color & 255u), (byte)((color >> 8) & 255u), (byte)((color >> 16) & 255u));
            br = new SolidColorBrush(cr);
            fill = (Path)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "BarFillColor");
            if (fill != null)
            {
                fill.Stroke = br;
            }
            startCap = (Ellipse)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "StartCapFillColor");
            if (startCap != null)
            {
                startCap.Fill = br;
            }
            endCap = (Ellipse)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "EndCapFillColor");
            if (endCap != null)
            {
                endCap.Fill = br;
            }
        }
    }

    /// <summary>
    /// Same field and element name as SetGaugeKnobColor, applied to a modern gauge. There is no
    /// null check, so KnobBigColor must exist.
    /// </summary>
    internal unsafe static void SetModernGaugeKnobColor(CXAMLModernGauge* a, uint color, bool bForce)
    {
        SolidColorBrush br;
        Shape knobBig = null;

        br = null;

        if (*(int*)((byte*)a + 0x3AEC) != (int)color || bForce)
        {
            *(int*)((byte*)a + 0x3AEC) = (int)color;
            *((sbyte*)a + 0x3B50) = 1;
            knobBig = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "KnobBigColor");
            Color cr = Color.FromArgb((byte)(color >> 24), (byte)(color & 255u), (byte)((color >> 8) & 255u), (byte)((color >> 16) & 255u));
            br = new SolidColorBrush(cr);
            knobBig.Fill = br;
        }
    }

    /// <summary>
    /// Reads back the flag it has just stored. Hiding uses Collapsed, which also removes KnobBig
    /// from layout, unlike the Hidden used by ShowGaugeSlider. No small knob is switched here.
    /// </summary>
    internal unsafe static void ShowModernGaugeSlider(CXAMLModernGauge* a, bool bShowSlider, bool bForce)
    {
        Grid knobBig = null;

        if (*((byte*)a + 0x3B00) != (bShowSlider ? 1 : 0) || bForce)
        {
            *(bool*)((byte*)a + 0x3B00) = bShowSlider;
            *((sbyte*)a + 0x3B50) = 1;
            knobBig = (Grid)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "KnobBig");
            if (knobBig != null)
            {
                if (*((byte*)a + 0x3B00) != 0)
                {
                    knobBig.SetValue(FrameworkElement.VisibilityProperty, Visibility.Visible);
                }
                else
                {
                    knobBig.SetValue(FrameworkElement.VisibilityProperty, Visibility.Collapsed);
                }
            }
        }
    }

    /// <summary>
    /// Keeps its flag at 0x3B34 and collapses the TextBlock named NumberLabel when hiding. A
    /// missing label is skipped, but the flag is still stored.
    /// </summary>
    internal unsafe static void ShowModernGaugeNumber(CXAMLModernGauge* a, bool value, bool bForce)
    {
        TextBlock show = null;

        if (*((byte*)a + 0x3B34) != (value ? 1 : 0) || bForce)
        {
            *(bool*)((byte*)a + 0x3B34) = value;
            *((sbyte*)a + 0x3B50) = 1;

            show = (TextBlock)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "NumberLabel");
            if (show != null)
            {
                if (*((byte*)a + 0x3B34) != 0)
                {
                    show.SetValue(FrameworkElement.VisibilityProperty, Visibility.Visible);
                }
                else
                {
                    show.SetValue(FrameworkElement.VisibilityProperty, Visibility.Collapsed);
                }
            }
        }
    }

    /// <summary>
    /// Uses a as both destination and first source, so the CRect is overwritten with the
    /// intersection. When the rectangles do not overlap, IntersectRect leaves it as an empty
    /// rectangle.
    /// </summary>
    internal unsafe static void IntersectWith(CRect* a, tagRECT* rect)
    {
        IntersectRect((tagRECT*)a, (tagRECT*)a, rect);
    }

    /// <summary>
    /// This and the next two methods return fixed answers without reading the object: selectable 1,
    /// rotatable 0 and resizable 1.
    /// </summary>
    internal unsafe static int IsModernSliderSelectable(CXAMLModernSlider* a)
    {
        int ret = 0x1;

        return ret;
    }

    internal unsafe static int IsModernSliderRotatable(CXAMLModernSlider* a)
    {
        int ret = 0x0;

        return ret;
    }

    internal unsafe static int IsModernSliderResizable(CXAMLModernSlider* a)
    {
        int ret = 0x1;

        return ret;
    }

    internal unsafe static CRuntimeClass* GetModernSliderRuntimeClass()
    {
        return GetModernSliderThisClass();
    }

    /// <summary>
    /// Both serialize overloads cast to CDrawGaugeObj and pass the archive straight through.
    /// Nothing slider-specific is added to either archive here.
    /// </summary>
    internal unsafe static void SerializeModernSlider(CXAMLModernSlider* a, CArchive* ar)
    {
        Serialize((CDrawGaugeObj*)a, ar);
    }

    internal unsafe static void SerializeModernSliderMarkup(CXAMLModernSlider* a, markup.CMarkupArchive* ar)
    {
        Serialize((CDrawGaugeObj*)a, ar);
    }

    /// <summary>
    /// Returns 0xa3 only when the byte at 0x61D is exactly 1. Any other value, including other
    /// nonzero ones, gives 0xa4.
    /// </summary>
    internal unsafe static int GetModernSliderResourceId(CXAMLModernSlider* a)
    {
        int ret;

        if (*((byte*)a + 0x61D) != 0x1)
        {
            ret = 0xa4;
        }
        else
        {
            ret = 0xa3;
        }

        return ret;
    }

    internal unsafe static void SetModernSliderColor(CXAMLModernSliderObject* a, uint color, bool bForce)
    {
    }

    /// <summary>
    /// Sizes the tick from width and heigh, anchors it top-left and fills it with the color at
    /// 0x3AE4, the same field the gauge labels use. It is returned without being added to any
    /// panel.
    /// </summary>
    internal unsafe static Rectangle CreateModernSliderTick(CXAMLModernSliderObject* a, double width, double heigh, double left)
    {
        Rectangle rect = null;
        SolidColorBrush br = null;

        rect = new Rectangle();
        rect.Width = width;
        rect.Height = heigh;
        rect.HorizontalAlignment = HorizontalAlignment.Left;
        rect.VerticalAlignment = VerticalAlignment.Top;
        int clr = *(int*)((byte*)a + 0x3AE4);
        Color cr = Color.FromArgb((byte)((uint)clr >> 24), (byte)(clr & 255), (byte)((clr >> 8) & 255), (byte)((clr >> 16) & 255));
        br = new SolidColorBrush(cr);
        rect.Fill = br;
        return rect;
    }

    /// <summary>
    /// One back color is cached at 0x3AF4 and applied to five shapes. None of the lookups is
    /// null-checked, so BackBar, BackStartCap, BackEndCap, Tooltip0 and Needle must all exist.
    /// </summary>
    internal unsafe static void SetModernSliderBackColor(CXAMLModernSliderObject* a, uint color, bool bForce)
    {
        SolidColorBrush br;
        Shape backbr;
        Shape backStart;
        Shape backEnd;
        Shape tooltip;
        Shape needle = null;

        backbr = null;
        backStart = null;
        backEnd = null;
        tooltip = null;
        br = null;

        if (*(int*)((byte*)a + 0x3AF4) != (int)color || bForce)
        {
            *(int*)((byte*)a + 0x3AF4) = (int)color;
            *((sbyte*)a + 0x3B50) = 1;
            backbr = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "BackBar");
            backStart = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "BackStartCap");
            backEnd = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "BackEndCap");
            tooltip = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "Tooltip0");
            needle = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "Needle");
            Color cr = Color.FromArgb((byte)(color >> 24), (byte)(color & 255u), (byte)((color >> 8) & 255u), (byte)((color >> 16) & 255u));
            br = new SolidColorBrush(cr);
            backbr.Fill = br;
            backStart.Fill = br;
            backEnd.Fill = br;
            tooltip.Fill = br;
            needle.Fill = br;
        }
    }

    /// <summary>
    /// Caches the color at 0x3AF8 and fills FillBar and both caps with it. No lookup is
    /// null-checked.
    /// </summary>
    internal unsafe static void SetModernSliderFillColor(CXAMLModernSliderObject* a, uint color, bool bForce)
    {
        SolidColorBrush br;
        Shape startCap;
        Shape endCap;
        Shape fillBar = null;

        startCap = null;
        endCap = null;
        br = null;

        if (*(int*)((byte*)a + 0x3AF8) != (int)color || bForce)
        {
            *(int*)((byte*)a + 0x3AF8) = (int)color;
            *((sbyte*)a + 0x3B50) = 1;
            fillBar = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "FillBar");
            startCap = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "StartCap");
            endCap = (Shape)LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((byte*)a + 4)), "EndCap");
            Color cr = Color.FromArgb((byte)(color >> 24), (byte)(color & 255u), (byte)((color >> 8) & 255u), (byte)((color >> 16) & 255u));
            br = new SolidColorBrush(cr);
            fillBar.Fill = br;
            startCap.Fill = br;
            endCap.Fill = br;
        }
    }

    /// <summary>
    /// Only records the flag at 0x3B00 and sets the 0x3B50 byte. No visual element is changed by
    /// this method.
    /// </summary>
    internal unsafe static void ShowModernSliderKnob(CXAMLModernSliderObject* a, bool bShowSlider, bool bForce)
    {

        if (*((byte*)a + 0x3B00) != (bShowSlider ? 1 : 0) || bForce)
        {
            *(bool*)((byte*)a + 0x3B00) = bShowSlider;
            *((sbyte*)a + 0x3B50) = 1;
        }
    }
}
