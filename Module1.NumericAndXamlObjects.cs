/*
 * Static helpers keep native objects, reached through a pointer and fixed byte offsets, in step
 * with a WPF element tree. Most setters compare the incoming value with a copy stored in the
 * object and return early unless it differs or bForce is set. When they act, they store the new
 * value, set the byte at offset 15184 to 1, and find a named element under the root held by the
 * element handle at offset 4, using GetLogicalRoot or GetNamedRoot. Packed colors are unpacked the
 * same way everywhere. The numeric object also owns a GDI device context and a DIB, which are
 * rebuilt when its size changes.
 */
using System;
using System.Windows.Shapes;

internal partial class Module1 {
    /// <summary>
    /// Stores the color at offset 4136 and sets the change byte before looking up the element. The
    /// stored value is therefore updated even when no "TooltipLabel" element exists. A repeated
    /// call with the same color does nothing unless bForce is set.
    /// </summary>
    internal unsafe static void ModernSliderSetTooltipColor(CXAMLModernSliderObject* obj, uint dwColor, bool bForce) {
        System.Windows.Controls.TextBlock textBlock;
        System.Windows.Media.SolidColorBrush solidColorBrush;
        textBlock = null;
        solidColorBrush = null;
        if ((*(int*)((nint)obj + 4136)!=(int)dwColor) || bForce) {
            *(int*)((nint)obj + 4136) = (int)dwColor;
            *(sbyte*)((nint)obj + 15184) = 1;
            // Alpha is taken from the top byte, red from the low byte, green from bits 8 to 15 and
            // blue from bits 16 to 23. For example, 0x80FF0000 gives A=128, R=0, G=0, B=255. Every
            // color setter below unpacks colors this way.
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb((byte)(dwColor >> 24), (byte)dwColor, (byte)(dwColor >> 8), (byte)(dwColor >> 16));
            solidColorBrush = new System.Windows.Media.SolidColorBrush(color);
            // FindLogicalNode returns null when no element has the name, and the cast lets null
            // through. An element of another type with this name makes the explicit cast throw
            // InvalidCastException. The same holds for every named lookup in this file.
            textBlock = (System.Windows.Controls.TextBlock)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "TooltipLabel");
            if (textBlock!=null) {
                textBlock.Foreground = solidColorBrush;
            }
        }
    }

    /// <summary>
    /// Returns a new rectangle of the given width and height, anchored right and top. It is filled
    /// with the color stored at offset 15076, unpacked with alpha in the top byte and red in the
    /// low byte. The rectangle is not attached to any tree here, so the caller must place it.
    /// </summary>
    internal unsafe static System.Windows.Shapes.Rectangle ModernSliderVerticalCreateRectangle(CXAMLModernSliderVerticalObject* obj, double width, double heigh, double left) {
        System.Windows.Shapes.Rectangle rectangle;
        System.Windows.Media.SolidColorBrush solidColorBrush;
        rectangle = new System.Windows.Shapes.Rectangle();
        rectangle.Width = width;
        rectangle.Height = heigh;
        rectangle.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
        rectangle.VerticalAlignment = System.Windows.VerticalAlignment.Top;
        System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb((byte)(*(int*)((nint)obj + 15076) >> 24), (byte)(*(int*)((nint)obj + 15076)), (byte)(*(int*)((nint)obj + 15076) >> 8), (byte)(*(int*)((nint)obj + 15076) >> 16));
        solidColorBrush = new System.Windows.Media.SolidColorBrush(color);
        rectangle.Fill = solidColorBrush;
        return rectangle;
    }

    /// <summary>
    /// Exchanges the two values through a temporary. When both pointers refer to the same location,
    /// the values are left unchanged.
    /// </summary>
    internal unsafe static void SwapDoubles(double* _Left, double* _Right) {
        double num;
        if (_Left!=_Right) {
            num = *_Left;
            *_Left = *_Right;
            *_Right = num;
        }
    }

    /// <summary>
    /// Forwards the three arguments to GetObjectW and returns its result unchanged.
    /// </summary>
    internal unsafe static int GetObject(void* h, int c, void* pv) {
        int result = default(int);
        result = GetObjectW(h, c, pv);
        return result;
    }

    /// <summary>
    /// Passes txt to DestructWString and does nothing else; obj and bForce are not read.
    /// </summary>
    internal unsafe static void NumericSetText(CXAMLNumericObject* obj, std.wstring* txt, bool bForce) {
        DestructWString(txt);
    }

    /// <summary>
    /// Passes name to DestructWString and does nothing else; size, bItalic, weight and bForce are
    /// not read.
    /// </summary>
    internal unsafe static void NumericSetFont(CXAMLNumericObject* obj, std.wstring* name, int size, byte bItalic, int weight, bool bForce) {
        DestructWString(name);
    }

    /// <summary>
    /// Hands the numeric object to the shared SetInfo through a cast to CXAMLObject*. SetInfo then
    /// works on it with the same offsets it uses for any object.
    /// </summary>
    internal unsafe static void NumericSetInfo(CXAMLNumericObject* obj, SXAMLObjInfo* info) {
        SetInfo((CXAMLObject*)obj, info);
    }

    /// <summary>
    /// Resizes only when width or height differs from the stored values at offsets 4156 and 4160,
    /// or when bForce is set. A resize stores the size, replaces the DIB selected into the object's
    /// device context, rescales the element named "ScaleTransform" and sizes the named root.
    /// </summary>
    internal unsafe static void NumericSetSize(CXAMLNumericObject* obj, int width, int height, bool bForce) {
        System.Windows.Media.ScaleTransform scaleTransform;
        scaleTransform = null;
        if (((*(int*)((nint)obj + 4156)!=width)||(*(int*)((nint)obj + 4160)!=height))||bForce) {
            // If either dimension is zero, the call leaves everything unchanged, including the
            // stored size. A later non-zero call therefore still sees a difference.
            if ((width!=0)&&(height!=0)) {
                *(int*)((nint)obj + 4156) = width;
                *(int*)((nint)obj + 4160) = height;
                *(sbyte*)((nint)obj + 15184) = 1;
                // Offset 15208 holds the current DIB, 15212 the object it displaced from the DC at
                // 15216. The displaced object is selected back before DeleteObject, because GDI
                // does not delete a bitmap while it is still selected into a DC. The slot is
                // zeroed so the check is skipped until a new DIB exists.
                if (*(int*)((nint)obj + 15208)!=0) {
                    SelectObject(*(int*)((nint)obj + 15216), *(int*)((nint)obj + 15212));
                    DeleteObject(*(int*)((nint)obj + 15208));
                    *(int*)((nint)obj + 15208) = 0;
                }
                *(int*)((nint)obj + 15208) = CreateDIB(*(int*)((nint)obj + 4156), *(int*)((nint)obj + 4160), 32);
                *(int*)((nint)obj + 15212) = SelectObject(*(int*)((nint)obj + 15216), *(int*)((nint)obj + 15208));
                scaleTransform = (System.Windows.Media.ScaleTransform)GetNamedRoot((ElementHandle*)((nint)obj + 4)).FindName("ScaleTransform");
                if (scaleTransform!=null) {
                    double scaleX;
                    // Scale is measured against the base size at offsets 28 and 32. For example, a
                    // width of 300 over a base of 150 gives ScaleX 2.0. A base of zero gives
                    // infinity under double division, not an exception.
                    scaleX = (double)width/(double)(*(int*)((nint)obj + 28));
                    double scaleY = (double)height/(double)(*(int*)((nint)obj + 32));
                    scaleTransform.ScaleX = scaleX;
                    scaleTransform.ScaleY = scaleY;
                }
                // The named root is given the new pixel size even when no ScaleTransform was
                // found.
                GetNamedRoot((ElementHandle*)((nint)obj + 4)).Width = (double)(*(int*)((nint)obj + 4156));
                GetNamedRoot((ElementHandle*)((nint)obj + 4)).Height = (double)(*(int*)((nint)obj + 4160));
            }
        }
    }

    /// <summary>
    /// Returns the device context stored at offset 15216 as a 32-bit value and widened to a
    /// pointer. After a successful NumericSetSize, the DIB created there is selected into it.
    /// </summary>
    internal unsafe static HDC__* NumericGetDC(CXAMLNumericObject* obj) {
        HDC__* result = default(HDC__*);
        result = (HDC__*)(*(int*)((nint)obj + 15216));
        return result;
    }

    /// <summary>
    /// Stores the color at offset 4132 and sets the change byte only when a target element is
    /// found. The "Button" content control is tried first, then the "Background" shape. If neither
    /// exists, the stored color is untouched, so a later call with the same color tries again.
    /// </summary>
    internal unsafe static void NumericSetBackColor(CXAMLNumericObject* obj, uint color, bool bForce) {
        System.Windows.Shapes.Shape shape;
        System.Windows.Controls.ContentControl contentControl;
        System.Windows.Media.SolidColorBrush solidColorBrush;
        contentControl = null;
        shape = null;
        if ((*(int*)((nint)obj + 4132)!=(int)color)||bForce) {
            System.Windows.Media.Color mediaColor = System.Windows.Media.Color.FromArgb((byte)(color >> 24), (byte)color, (byte)(color >> 8), (byte)(color >> 16));
            solidColorBrush = new System.Windows.Media.SolidColorBrush(mediaColor);
            contentControl = (System.Windows.Controls.ContentControl)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Button");
            if (contentControl!=null) {
                *(int*)((nint)obj + 4132) = (int)color;
                *(sbyte*)((nint)obj + 15184) = 1;
                contentControl.Background = solidColorBrush;
            } else {
                shape = (System.Windows.Shapes.Shape)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Background");
                if (shape!=null) {
                    *(int*)((nint)obj + 4132) = (int)color;
                    *(sbyte*)((nint)obj + 15184) = 1;
                    shape.Fill = solidColorBrush;
                }
            }
        }
    }

    /// <summary>
    /// Looks only for the "Button" content control. The color at offset 4136 and the change byte
    /// are written only when that control exists; otherwise the call has no effect.
    /// </summary>
    internal unsafe static void NumericSetTextColor(CXAMLNumericObject* obj, uint color, bool bForce) {
        System.Windows.Controls.ContentControl contentControl;
        System.Windows.Media.SolidColorBrush solidColorBrush;
        contentControl = null;
        if ((*(int*)((nint)obj + 4136)!=(int)color)||bForce) {
            contentControl = (System.Windows.Controls.ContentControl)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Button");
            if (contentControl!=null) {
                *(int*)((nint)obj + 4136) = (int)color;
                *(sbyte*)((nint)obj + 15184) = 1;
                System.Windows.Media.Color mediaColor = System.Windows.Media.Color.FromArgb((byte)(color >> 24), (byte)color, (byte)(color >> 8), (byte)(color >> 16));
                solidColorBrush = new System.Windows.Media.SolidColorBrush(mediaColor);
                contentControl.Foreground = solidColorBrush;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static ElementHandle* AllocElementHandle(ElementHandle* element) {
        System.IntPtr intPtr;
        // The handle is allocated for a null target and stored in the first four bytes of element
        // as a 32-bit value. Each call must be paired with FreeElementHandle, or the handle leaks.
        intPtr = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)element = (int)intPtr;
        return element;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeElementHandle(ElementHandle* element) {
        // The 32-bit value stored by AllocElementHandle is rebuilt into the handle. The field is
        // set to 0 after Free, so a later call finds a zeroed slot.
        System.IntPtr intPtr = new System.IntPtr(*(int*)element);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intPtr;
        handle.Free();
        *(int*)element = 0;
    }

    /// <summary>
    /// Lays out the named root at the size of r and renders the logical root into a new bitmap,
    /// which the caller receives.
    /// </summary>
    internal unsafe static System.Windows.Media.Imaging.RenderTargetBitmap RenderToBitmap(CXAMLObject* obj, System.Drawing.Rectangle r) {
        System.Windows.Media.Imaging.RenderTargetBitmap renderTargetBitmap;
        System.Windows.Size windowSize = new System.Windows.Size(r.Width, r.Height);
        System.Windows.Rect windowRect = new System.Windows.Rect(new System.Windows.Point(0.0, 0.0), windowSize);
        // Measure, Arrange and UpdateLayout run in this order so the tree has finished layout for
        // exactly this size before rendering. Without them, the bitmap could capture stale or
        // zero-size layout. r.X and r.Y are not used, and the arrange rectangle starts at the
        // origin.
        GetNamedRoot((ElementHandle*)((nint)obj + 4)).Measure(windowSize);
        GetNamedRoot((ElementHandle*)((nint)obj + 4)).Arrange(windowRect);
        GetNamedRoot((ElementHandle*)((nint)obj + 4)).UpdateLayout();
        System.Windows.Media.PixelFormat pixelFormat;
        pixelFormat = System.Windows.Media.PixelFormats.Default;
        // At 96 DPI one device-independent unit is one pixel, so an r of 120 by 40 yields a 120 by
        // 40 bitmap. Ceiling on whole-number input leaves the size unchanged.
        renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap((int)System.Math.Ceiling((double)r.Width), (int)System.Math.Ceiling((double)r.Height), 96.0, 96.0, pixelFormat);
        // Layout was applied to the named root, but the logical root is what gets rendered. The
        // cast to Visual throws if the logical root is not a Visual.
        renderTargetBitmap.Render((System.Windows.Media.Visual)GetLogicalRoot((ElementHandle*)((nint)obj + 4)));
        return renderTargetBitmap;
    }

    /// <summary>
    /// Stores x at offset 4164 and y at offset 4168. Unlike the other setters, it takes no bForce,
    /// does not set the change byte and updates no element.
    /// </summary>
    internal unsafe static void SetPosition(CXAMLObject* obj, int x, int y) {
        if ((*(int*)((nint)obj + 4164)!=x)||(*(int*)((nint)obj + 4168)!=y)) {
            *(int*)((nint)obj + 4164) = x;
            *(int*)((nint)obj + 4168) = y;
        }
    }

    /// <summary>
    /// Opacity is kept at offset 4172 on a 0 to 255 scale and converted for WPF by dividing by 255.
    /// For example, 128 becomes about 0.502. The comparison widens both sides to double and needs
    /// exact equality.
    /// </summary>
    internal unsafe static void SetOpacity(CXAMLObject* obj, float value, bool bForce) {
        if (((double)(*(float*)((nint)obj + 4172))!=(double)value)||bForce) {
            *(float*)((nint)obj + 4172) = value;
            *(sbyte*)((nint)obj + 15184) = 1;
            GetNamedRoot((ElementHandle*)((nint)obj + 4)).Opacity = *(float*)((nint)obj + 4172)/255.0;
        }
    }

    /// <summary>
    /// Chooses a brush from the gradient mode at offset 4152. Any mode outside 1 to 11, including
    /// 0, returns null and no stops are built. The stops use the colors at offsets 4132 and 4140.
    /// </summary>
    internal unsafe static System.Windows.Media.GradientBrush CreateGradientBrush(CXAMLObject* obj) {
        System.Windows.Media.GradientBrush gradientBrush;
        System.Windows.Media.LinearGradientBrush linearGradientBrush;
        System.Windows.Media.RadialGradientBrush radialGradientBrush;
        System.Windows.Media.GradientStop firstStop;
        System.Windows.Media.GradientStop secondStop;
        System.Windows.Media.GradientStop lastStop;
        gradientBrush = null;
        switch (*(int*)((nint)obj + 4152)) {
        // Mode 1 runs left to right along the vertical middle of the box.
        case 1: {
                linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                linearGradientBrush.StartPoint = new System.Windows.Point(0.0, 0.5);
                linearGradientBrush.EndPoint = new System.Windows.Point(1.0, 0.5);
                gradientBrush = linearGradientBrush;
                break;
            }
        // Modes 2 and 3 both run right to left. Mode 2 then gets the three mirrored stops below,
        // and mode 3 gets two plain stops.
        case 2: {
                linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                linearGradientBrush.StartPoint = new System.Windows.Point(1.0, 0.5);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.0, 0.5);
                gradientBrush = linearGradientBrush;
                break;
            }
        case 3: {
                linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                linearGradientBrush.StartPoint = new System.Windows.Point(1.0, 0.5);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.0, 0.5);
                gradientBrush = linearGradientBrush;
                break;
            }
        // Modes 4 and 5 both run top to bottom. Mode 5 gets the mirrored stops below.
        case 4: {
                linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                linearGradientBrush.StartPoint = new System.Windows.Point(0.5, 0.0);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.5, 1.0);
                gradientBrush = linearGradientBrush;
                break;
            }
        case 5: {
                linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                linearGradientBrush.StartPoint = new System.Windows.Point(0.5, 0.0);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.5, 1.0);
                gradientBrush = linearGradientBrush;
                break;
            }
        // Mode 6 runs bottom to top.
        case 6: {
                linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                linearGradientBrush.StartPoint = new System.Windows.Point(0.5, 1.0);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.5, 0.0);
                gradientBrush = linearGradientBrush;
                break;
            }
        // Mode 7 is radial from the center. A radius of half the box on each axis makes the last
        // stop reach the box edges.
        case 7: {
                radialGradientBrush = new System.Windows.Media.RadialGradientBrush();
                radialGradientBrush.GradientOrigin = new System.Windows.Point(0.5, 0.5);
                radialGradientBrush.RadiusX = 0.5;
                radialGradientBrush.RadiusY = 0.5;
                gradientBrush = radialGradientBrush;
                break;
            }
        // Modes 8 to 11 are diagonals. Mode 8 runs from top-left to bottom-right, 9 from top-right
        // to bottom-left, 10 from bottom-right to top-left, and 11 from bottom-left to top-right.
        case 8: {
                linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                linearGradientBrush.StartPoint = new System.Windows.Point(0.0, 0.0);
                linearGradientBrush.EndPoint = new System.Windows.Point(1.0, 1.0);
                gradientBrush = linearGradientBrush;
                break;
            }
        case 9: {
                linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                linearGradientBrush.StartPoint = new System.Windows.Point(1.0, 0.0);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.0, 1.0);
                gradientBrush = linearGradientBrush;
                break;
            }
        case 10: {
                linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                linearGradientBrush.StartPoint = new System.Windows.Point(1.0, 1.0);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.0, 0.0);
                gradientBrush = linearGradientBrush;
                break;
            }
        case 11: {
                linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                linearGradientBrush.StartPoint = new System.Windows.Point(0.0, 1.0);
                linearGradientBrush.EndPoint = new System.Windows.Point(1.0, 0.0);
                gradientBrush = linearGradientBrush;
                break;
            }
        }
        if (gradientBrush!=null) {
            // Relative mapping makes the 0 to 1 points fractions of whatever element the brush
            // paints, so one brush fits any size.
            gradientBrush.MappingMode = System.Windows.Media.BrushMappingMode.RelativeToBoundingBox;
            System.Windows.Media.Color firstColor = System.Windows.Media.Color.FromArgb((byte)(*(int*)((nint)obj + 4132) >> 24), (byte)(*(int*)((nint)obj + 4132)), (byte)(*(int*)((nint)obj + 4132) >> 8), (byte)(*(int*)((nint)obj + 4132) >> 16));
            firstStop = new System.Windows.Media.GradientStop(firstColor, 0.0);
            System.Windows.Media.Color secondColor = System.Windows.Media.Color.FromArgb((byte)(*(int*)((nint)obj + 4140) >> 24), (byte)(*(int*)((nint)obj + 4140)), (byte)(*(int*)((nint)obj + 4140) >> 8), (byte)(*(int*)((nint)obj + 4140) >> 16));
            secondStop = new System.Windows.Media.GradientStop(secondColor, 1.0);
            // For modes 2 and 5 the second color sits at offsets 0 and 1 and the first color at
            // 0.5. This gives a band of the first color in the middle that fades to the second
            // color at both ends. Every other mode fades from the first color at 0 to the second
            // at 1.
            if ((*(int*)((nint)obj + 4152)==5)||(*(int*)((nint)obj + 4152)==2)) {
                firstStop.Offset = 0.5;
                secondStop.Offset = 0.0;
                lastStop = new System.Windows.Media.GradientStop(secondStop.Color, 1.0);
                gradientBrush.GradientStops.Add(secondStop);
                gradientBrush.GradientStops.Add(firstStop);
                gradientBrush.GradientStops.Add(lastStop);
            } else {
                gradientBrush.GradientStops.Add(firstStop);
                gradientBrush.GradientStops.Add(secondStop);
            }
        }
        return gradientBrush;
    }

    /// <summary>
    /// Compares the level at offset 4184 and the mode at offset 4188 with the stored values. It
    /// then splits the grid named "Grid" so the "Fill" border covers the level's share along one
    /// side.
    /// </summary>
    internal unsafe static void SetFillLevel(CXAMLObject* obj, int value, int nFillingMode, bool bForce) {
        System.Windows.Controls.Grid grid;
        System.Windows.GridLengthConverter gridLengthConverter;
        if (((*(int*)((nint)obj + 4184)!=value)||(*(int*)((nint)obj + 4188)!=nFillingMode))||bForce) {
            // Without the grid nothing is stored, so a later call with the same values tries
            // again.
            grid = (System.Windows.Controls.Grid)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Grid");
            if (grid!=null) {
                *(int*)((nint)obj + 4184) = value;
                *(int*)((nint)obj + 4188) = nFillingMode;
                *(sbyte*)((nint)obj + 15184) = 1;
                string g;
                // The level is treated as a share of 100 star units. For example, a value of 30
                // gives "30*" for the fill and "70*" for the rest, so the fill cell takes 30
                // percent along the fill axis.
                g = string.Format("{0}*", value);
                string c;
                c = string.Format("{0}*", 100.0-value);
                System.Windows.Controls.Border border = (System.Windows.Controls.Border)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Fill");
                gridLengthConverter = new System.Windows.GridLengthConverter();
                // The grid needs at least two rows and two columns; with fewer, the collection
                // indexers throw ArgumentOutOfRangeException.
                switch (nFillingMode) {
                // Mode 1 gives all height to row 1 and puts the fill in column 0 with the level's
                // width, so the fill grows from the left.
                case 1: {
                        grid.RowDefinitions[0].Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString("0*");
                        grid.RowDefinitions[1].Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString("100*");
                        if (border!=null) {
                            border.SetValue(System.Windows.Controls.Grid.RowProperty, 1);
                            border.SetValue(System.Windows.Controls.Grid.ColumnProperty, 0);
                        }
                        grid.ColumnDefinitions[0].Width = (System.Windows.GridLength)gridLengthConverter.ConvertFromString(g);
                        grid.ColumnDefinitions[1].Width = (System.Windows.GridLength)gridLengthConverter.ConvertFromString(c);
                        break;
                    }
                // Mode 2 puts the fill in column 1, which gets the level's width, so it grows from
                // the right.
                case 2: {
                        grid.RowDefinitions[0].Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString("0*");
                        grid.RowDefinitions[1].Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString("100*");
                        if (border!=null) {
                            border.SetValue(System.Windows.Controls.Grid.RowProperty, 1);
                            border.SetValue(System.Windows.Controls.Grid.ColumnProperty, 1);
                        }
                        grid.ColumnDefinitions[0].Width = (System.Windows.GridLength)gridLengthConverter.ConvertFromString(c);
                        grid.ColumnDefinitions[1].Width = (System.Windows.GridLength)gridLengthConverter.ConvertFromString(g);
                        break;
                    }
                // Mode 3 gives all width to column 0 and puts the fill in row 1 with the level's
                // height, so it grows from the bottom.
                case 3: {
                        grid.ColumnDefinitions[0].Width = (System.Windows.GridLength)gridLengthConverter.ConvertFromString("100*");
                        grid.ColumnDefinitions[1].Width = (System.Windows.GridLength)gridLengthConverter.ConvertFromString("0*");
                        if (border!=null) {
                            border.SetValue(System.Windows.Controls.Grid.RowProperty, 1);
                            border.SetValue(System.Windows.Controls.Grid.ColumnProperty, 0);
                        }
                        grid.RowDefinitions[0].Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString(c);
                        grid.RowDefinitions[1].Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString(g);
                        break;
                    }
                // Mode 4 puts the fill in row 0 with the level's height, so it grows from the top.
                case 4: {
                        grid.ColumnDefinitions[0].Width = (System.Windows.GridLength)gridLengthConverter.ConvertFromString("100*");
                        grid.ColumnDefinitions[1].Width = (System.Windows.GridLength)gridLengthConverter.ConvertFromString("0*");
                        if (border!=null) {
                            border.SetValue(System.Windows.Controls.Grid.RowProperty, 0);
                            border.SetValue(System.Windows.Controls.Grid.ColumnProperty, 0);
                        }
                        grid.RowDefinitions[0].Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString(g);
                        grid.RowDefinitions[1].Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString(c);
                        break;
                    }
                // Any other mode gives all space to row 0 and column 0 and leaves the border's
                // cell as it was. The level and mode are still stored.
                default: {
                        grid.ColumnDefinitions[0].Width = (System.Windows.GridLength)gridLengthConverter.ConvertFromString("100*");
                        grid.ColumnDefinitions[1].Width = (System.Windows.GridLength)gridLengthConverter.ConvertFromString("0*");
                        grid.RowDefinitions[0].Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString("100*");
                        grid.RowDefinitions[1].Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString("0*");
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Targets the border named "Thickness", which SetBorderThickness also uses. The color at
    /// offset 4148 and the change byte are written only when that border exists.
    /// </summary>
    internal unsafe static void SetBorderColor(CXAMLObject* obj, uint color, bool bForce) {
        System.Windows.Controls.Border border;
        System.Windows.Media.SolidColorBrush solidColorBrush;
        border = null;
        if ((*(int*)((nint)obj + 4148)!=(int)color)||bForce) {
            border = (System.Windows.Controls.Border)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Thickness");
            if (border!=null) {
                *(int*)((nint)obj + 4148) = (int)color;
                *(sbyte*)((nint)obj + 15184) = 1;
                System.Windows.Media.Color mediaColor = System.Windows.Media.Color.FromArgb((byte)(*(int*)((nint)obj + 4148) >> 24), (byte)(*(int*)((nint)obj + 4148)), (byte)(*(int*)((nint)obj + 4148) >> 8), (byte)(*(int*)((nint)obj + 4148) >> 16));
                solidColorBrush = new System.Windows.Media.SolidColorBrush(mediaColor);
                border.BorderBrush = solidColorBrush;
            }
        }
    }

    /// <summary>
    /// A single value sets all four sides, so 3 becomes 3,3,3,3. The value at offset 4192 is stored
    /// only when the border exists.
    /// </summary>
    internal unsafe static void SetBorderThickness(CXAMLObject* obj, int iThickness, bool bForce) {
        System.Windows.Controls.Border border;
        border = null;
        if (((*(int*)((nint)obj + 4192)!=iThickness)||bForce)) {
            border = (System.Windows.Controls.Border)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Thickness");
            if (border!=null) {
                *(int*)((nint)obj + 4192) = iThickness;
                *(sbyte*)((nint)obj + 15184) = 1;
                System.Windows.Thickness thickness = new System.Windows.Thickness(iThickness);
                border.BorderThickness = thickness;
            }
        }
    }

    /// <summary>
    /// The presence of "Grid" decides whether the color at offset 4144 is stored, but the brush
    /// goes to the border named "Fill". If the grid exists and the border does not, the color is
    /// stored and the change byte set, yet nothing is painted.
    /// </summary>
    internal unsafe static void SetFillColor(CXAMLObject* obj, uint color, bool bForce) {
        System.Windows.Controls.Border border;
        System.Windows.Media.SolidColorBrush solidColorBrush;
        border = null;
        if ((*(int*)((nint)obj + 4144)!=(int)color)||bForce) {
            System.Windows.Controls.Grid grid = (System.Windows.Controls.Grid)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Grid");
            if (grid!=null) {
                *(int*)((nint)obj + 4144) = (int)color;
                *(sbyte*)((nint)obj + 15184) = 1;
                System.Windows.Media.Color mediaColor = System.Windows.Media.Color.FromArgb((byte)(*(int*)((nint)obj + 4144) >> 24), (byte)(*(int*)((nint)obj + 4144)), (byte)(*(int*)((nint)obj + 4144) >> 8), (byte)(*(int*)((nint)obj + 4144) >> 16));
                solidColorBrush = new System.Windows.Media.SolidColorBrush(mediaColor);
                border = (System.Windows.Controls.Border)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Fill");
                if (border!=null) {
                    border.Background = solidColorBrush;
                }
            }
        }
    }

    /// <summary>
    /// Records the angle at offset 4176 and the barycenter at offset 4180 and sets the change byte;
    /// no element is changed here.
    /// </summary>
    internal unsafe static void SetRotation(CXAMLObject* obj, int angle, int barycenter, bool bForce) {
        if ((((*(int*)((nint)obj + 4176)!=angle)||(*(int*)((nint)obj + 4180)!=barycenter))||bForce)) {
            *(int*)((nint)obj + 4176) = angle;
            *(int*)((nint)obj + 4180) = barycenter;
            *(sbyte*)((nint)obj + 15184) = 1;
        }
    }

    /// <summary>
    /// Stores the color at offset 4132 and sets the change byte before any lookup, so they change
    /// even if no element is found. It then paints the "Button" control or, failing that, the
    /// "Container" border.
    /// </summary>
    internal unsafe static void SetBackColor(CXAMLObject* obj, uint color, bool bForce) {
        System.Windows.Media.SolidColorBrush solidColorBrush;
        System.Windows.Shapes.Shape shape;
        System.Windows.Controls.Panel panel;
        System.Windows.Controls.ContentControl contentControl;
        contentControl = null;
        panel = null;
        shape = null;
        if (*(int*)((nint)obj + 4132)!=(int)color||bForce) {
            *(int*)((nint)obj + 4132) = (int)color;
            *(sbyte*)((nint)obj + 15184) = 1;
            System.Windows.Media.Color mediaColor = System.Windows.Media.Color.FromArgb((byte)(color >> 24), (byte)color, (byte)(color >> 8), (byte)(color >> 16));
            solidColorBrush = new System.Windows.Media.SolidColorBrush(mediaColor);
            contentControl = (System.Windows.Controls.ContentControl)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Button");
            if (contentControl!=null) {
                contentControl.Background = solidColorBrush;
            } else {
                System.Windows.Controls.Border border = (System.Windows.Controls.Border)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Container");
                if (border!=null) {
                    border.Background = solidColorBrush;
                } else {
                    // Past "Button" and "Container", the "Grid" panel and the "Background" shape
                    // are each painted when present. Unlike the earlier steps, this step does not
                    // stop at the first match.
                    panel = (System.Windows.Controls.Panel)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Grid");
                    if (panel!=null) {
                        panel.Background = solidColorBrush;
                    }
                    shape = (System.Windows.Shapes.Shape)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Background");
                    if (shape!=null) {
                        shape.Fill = solidColorBrush;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the color at offset 4136 and sets the change byte first. It then paints the first
    /// element found among "Button", the "Text" text block, the "Label" label and the "FixedLabel"
    /// text box, in that order.
    /// </summary>
    internal unsafe static void SetTextColor(CXAMLObject* obj, uint color, bool bForce) {
        System.Windows.Media.SolidColorBrush solidColorBrush;
        System.Windows.Controls.TextBox textBox;
        System.Windows.Controls.Label label;
        System.Windows.Controls.TextBlock textBlock;
        System.Windows.Controls.ContentControl contentControl;
        textBlock = null;
        label = null;
        textBox = null;
        if (*(int*)((nint)obj + 4136)!=(int)color||bForce) {
            *(int*)((nint)obj + 4136) = (int)color;
            *(sbyte*)((nint)obj + 15184) = 1;
            System.Windows.Media.Color mediaColor = System.Windows.Media.Color.FromArgb((byte)(color >> 24), (byte)color, (byte)(color >> 8), (byte)(color >> 16));
            solidColorBrush = new System.Windows.Media.SolidColorBrush(mediaColor);
            contentControl = (System.Windows.Controls.ContentControl)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Button");
            if (contentControl==null) {
                textBlock = (System.Windows.Controls.TextBlock)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Text");
                if (textBlock!=null) {
                    textBlock.Foreground = solidColorBrush;
                } else {
                    label = (System.Windows.Controls.Label)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "Label");
                    if (label!=null) {
                        label.Foreground = solidColorBrush;
                    } else {
                        textBox = (System.Windows.Controls.TextBox)System.Windows.LogicalTreeHelper.FindLogicalNode(GetLogicalRoot((ElementHandle*)((nint)obj + 4)), "FixedLabel");
                        if (textBox!=null) {
                            textBox.Foreground = solidColorBrush;
                        }
                    }
                }
            } else {
                contentControl.Foreground = solidColorBrush;
            }
        }
    }
}
