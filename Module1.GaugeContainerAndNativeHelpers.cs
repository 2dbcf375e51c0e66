/*
 * Helpers that bridge native map, tree, rectangle and drawing structures to a managed gauge
 * control, working on raw memory through fixed byte offsets. A native container object keeps its
 * managed gauge reachable through a GCHandle stored in its first field. InitGaugeHandle, then
 * AssignGauge, then GetGauge or AccessGauge, then FreeGaugeHandle must run in that order. The
 * remaining gauge methods load, show, edit and drive that control. The hash map and balanced tree
 * helpers share one layout each: map counters and thresholds at small offsets, and tree nodes
 * linked through a head node held at offset 24 of the tree.
 */
using Microsoft.VisualC;
using System.Drawing;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Dundas.Gauges.WinControl;
using Dundas.Gauges.Wizard;

internal partial class Module1
{
		/// <summary>
		/// Reports whether the int at offset 32 is nonzero; FreeNode will not shrink the map while
		/// this holds.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool IsLocked(ATL.CAtlMap* a)
		{
			return *(int*)((byte*)a + 32) != 0;
		}
		/// <summary>
		/// Releases one map node: destroys its pair, pushes the node onto the free list at offset
		/// 44 (linked through the node's offset 8), and lowers the count at offset 4 by one.
		/// </summary>
		internal static unsafe void FreeNode(ATL.CAtlMap* a, ATL.CAtlMap.CNode* pNode)
		{
			// A null node is reported through AtlThrow with the HRESULT value -2147467259 (0x80004005,
			// E_FAIL) before the node is used.
			if (pNode == null)
			{
				AtlThrow(-2147467259);
			}
			// Passing 0 as the flag destroys the pair without deleting the memory, so the node can
			// be reused from the free list.
			DeleteNode(pNode, 0u);
			*(int*)((byte*)pNode + 8) = *(int*)((byte*)a + 44);
			*(int*)((byte*)a + 44) = (int)pNode;
			*(int*)((byte*)a + 4) = *(int*)((byte*)a + 4) - 1;
			// Both sides are compared unsigned, so a low threshold of 0 (see UpdateThresholds) can
			// never be exceeded from below and shrinking is then disabled.
			if ((uint)*(int*)((byte*)a + 4) < (uint)*(int*)((byte*)a + 28) && !IsLocked(a))
			{
				// Shrinks the table to a size PickSize derives from the new count; this is skipped
				// while IsLocked is true.
				Rehash(a, PickSize(a, (uint)*(int*)((byte*)a + 4)));
			}
			// When the last node is gone, every block of nodes is released at once instead of node
			// by node.
			if (*(int*)((byte*)a + 4) == 0)
			{
				FreePlexes(a);
			}
		}
		/// <summary>
		/// Empties the free list at offset 44 together with the block chain at offset 40, so no
		/// pointer to a released block remains in either field.
		/// </summary>
		internal static unsafe void FreePlexes(ATL.CAtlMap* a)
		{
			*(int*)((byte*)a + 44) = 0;
			if (*(int*)((byte*)a + 40) != 0)
			{
				FreeDataChain((void*)*(int*)((byte*)a + 40));
				*(int*)((byte*)a + 40) = 0;
			}
		}
		/// <summary>
		/// Recomputes the grow threshold at offset 24 and the shrink threshold at offset 28 by
		/// scaling the bin count at offset 8 with the floats at offsets 20 and 16.
		/// </summary>
		internal static unsafe void UpdateThresholds(ATL.CAtlMap* a)
		{
			*(uint*)((byte*)a + 24) = (uint)((double)*(float*)((byte*)a + 20) * (double)(float)(double)(uint)*(int*)((byte*)a + 8));
			*(uint*)((byte*)a + 28) = (uint)((double)*(float*)((byte*)a + 16) * (double)(float)(double)(uint)*(int*)((byte*)a + 8));
			// A shrink threshold under 17 is forced to 0. For example, 64 bins times a factor of
			// 0.25 gives 16, which becomes 0 and turns off shrinking in FreeNode.
			if ((uint)*(int*)((byte*)a + 28) < 17u)
			{
				*(int*)((byte*)a + 28) = 0;
			}
		}
		/// <summary>
		/// Always destroys the node; bit 1 of the flag also frees its memory. The same pointer is
		/// returned either way.
		/// </summary>
		internal static unsafe void* DeleteNode(ATL.CAtlMap.CNode* a, uint b)
		{
			DestructNode(a);
			if ((b & 1u) != 0u)
			{
				delete((void*)a);
			}
			return (void*)a;
		}
		internal static unsafe void DestructNode(ATL.CAtlMap.CNode* a)
		{
			DestructPair((ATL.CAtlMap.CPair*)a);
		}
		/// <summary>
		/// Builds a node for the unsigned-key map: the key goes in the first int through
		/// ConstructPair and the hash value at offset 12.
		/// </summary>
		internal static unsafe ATL.CAtlUIntMap.CNode* ConstructNode(ATL.CAtlUIntMap.CNode* a, uint key, uint nHash)
		{
			ConstructPair((ATL.CAtlUIntMap.CPair*)a, key);
			*(int*)((byte*)a + 12) = (int)nHash;
			return a;
		}
		internal static unsafe ATL.CAtlUIntMap.CPair* ConstructPair(ATL.CAtlUIntMap.CPair* a, uint key)
		{
			*(int*)a = (int)key;
			return a;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool IsLocked(ATL.CAtlUIntMap* a)
		{
			return *(int*)((byte*)a + 32) != 0;
		}
		/// <summary>
		/// Same threshold rule as the other map overload, including the reset to 0 below 17.
		/// </summary>
		internal static unsafe void UpdateThresholds(ATL.CAtlUIntMap* a)
		{
			*(uint*)((byte*)a + 24) = (uint)((double)*(float*)((byte*)a + 20) * (double)(float)(double)(uint)*(int*)((byte*)a + 8));
			*(uint*)((byte*)a + 28) = (uint)((double)*(float*)((byte*)a + 16) * (double)(float)(double)(uint)*(int*)((byte*)a + 8));
			if ((uint)*(int*)((byte*)a + 28) < 17u)
			{
				*(int*)((byte*)a + 28) = 0;
			}
		}
		/// <summary>
		/// Orders each coordinate pair in place so the smaller value comes first. For example (10,
		/// 5, 2, 8) becomes (2, 5, 10, 8); the second pair already satisfies 5 &lt;= 8 and stays as
		/// is.
		/// </summary>
		internal static unsafe void NormalizeRect(CRect* a)
		{
			if (*(int*)a > *(int*)((byte*)a + 8))
			{
				int num = *(int*)a;
				*(int*)a = *(int*)((byte*)a + 8);
				*(int*)((byte*)a + 8) = num;
			}
			if (*(int*)((byte*)a + 4) > *(int*)((byte*)a + 12))
			{
				int num = *(int*)((byte*)a + 4);
				*(int*)((byte*)a + 4) = *(int*)((byte*)a + 12);
				*(int*)((byte*)a + 12) = num;
			}
		}
		/// <summary>
		/// Reads the device context handle from offset 4 of the object, and yields null when the
		/// object pointer itself is null.
		/// </summary>
		internal static unsafe HDC__* GetSafeHdc(CDC* a)
		{
			int num;
			if (a == null)
			{
				num = 0;
			}
			else
			{
				num = *(int*)((byte*)a + 4);
			}
			return (HDC__*)num;
		}
		internal static void OnPointerPositionChangeEvent(object sender, PointerPositionChangeArg e)
		{
		}
		/// <summary>
		/// Reparents the gauge control's window under the given native window; nothing happens when
		/// no gauge is attached.
		/// </summary>
		internal static unsafe void SetGaugeParent(CGaugeContainer* a, HWND__* hParent)
		{
			GaugeContainer gaugeContainer = null;
			// The GCHandle sits at the start of the container, so the container pointer is read as
			// a handle pointer here and in the other gauge methods.
			gaugeContainer = GetGauge((GaugeHandle*)a);
			if (gaugeContainer != null)
			{
				IntPtr handle = gaugeContainer.Handle;
				SetParent((HWND__*)handle.ToPointer(), hParent);
			}
		}
		/// <summary>
		/// Returns false only when no gauge is attached; otherwise the gauge is replaced by the
		/// serialized definition held in the string.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool LoadGauge(CGaugeContainer* a, ATL.CStringT* str)
		{
			GaugeContainer gaugeContainer = null;
			bool result;
			StringReader stringReader = null;
			string text = null;
			gaugeContainer = GetGauge((GaugeHandle*)a);
			if (gaugeContainer != null)
			{
				// Copies the native characters into a managed string before the serializer reads
				// from it.
				text = new string(GetString((ATL.CSimpleStringT*)str));
				stringReader = new StringReader(text);
				gaugeContainer.Serializer.Load(stringReader);
				// These colors are set after Load, so they override whatever background and frame
				// colors the loaded definition carried.
				gaugeContainer.BackColor = Color.Transparent;
				gaugeContainer.BackFrame.BackColor = Color.Transparent;
				gaugeContainer.BackFrame.FrameColor = Color.Transparent;
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Runs the wizard modally over the native parent and returns true only when the user
		/// closes it with OK.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool ShowGaugeWizard(CGaugeContainer* a, HWND__* hParent)
		{
			GaugeContainer gaugeContainer = null;
			DundasGaugeWizardForm dundasGaugeWizardForm = null;
			bool result;
			Microsoft.VisualC.MFC.CWin32Window cWin32Window = null;
			gaugeContainer = GetGauge((GaugeHandle*)a);
			if (gaugeContainer != null)
			{
				dundasGaugeWizardForm = new DundasGaugeWizardForm();
				dundasGaugeWizardForm.SetGaugeControl(gaugeContainer, false);
				// The control is made visible only while the dialog runs and is hidden again once
				// ShowDialog returns.
				gaugeContainer.Visible = true;
				cWin32Window = new Microsoft.VisualC.MFC.CWin32Window(hParent);
				// Wrapping the native handle lets the managed dialog use the native window as its
				// owner.
				dundasGaugeWizardForm.ShowDialog(cWin32Window);
				gaugeContainer.Visible = false;
				if (dundasGaugeWizardForm.DialogResult == DialogResult.OK)
				{
					result = true;
				}
				else
				{
					result = false;
				}
				// The form is disposed only after its DialogResult has been read.
				dundasGaugeWizardForm.Dispose();
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Same flow as ShowGaugeWizard, but with the property window bound to the whole gauge
		/// container.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool ShowGaugeProperties(CGaugeContainer* a, HWND__* hParent)
		{
			GaugeContainer gaugeContainer = null;
			global::propertyWnd.propertyWnd propertyWindow = null;
			bool result;
			Microsoft.VisualC.MFC.CWin32Window cWin32Window = null;
			gaugeContainer = GetGauge((GaugeHandle*)a);
			if (gaugeContainer != null)
			{
				propertyWindow = new global::propertyWnd.propertyWnd();
				propertyWindow.SelectObject(gaugeContainer);
				gaugeContainer.Visible = true;
				cWin32Window = new Microsoft.VisualC.MFC.CWin32Window(hParent);
				propertyWindow.ShowDialog(cWin32Window);
				gaugeContainer.Visible = false;
				if (propertyWindow.DialogResult == DialogResult.OK)
				{
					result = true;
				}
				else
				{
					result = false;
				}
				propertyWindow.Dispose();
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Writes one value to the first pointer of the first circular gauge, the first pointer of
		/// the first linear gauge, the first numeric indicator and the first state indicator,
		/// skipping any that do not exist.
		/// </summary>
		internal static unsafe void SetGaugeValue(CGaugeContainer* a, double dValue)
		{
			GaugeContainer gaugeContainer = null;
			LinearGauge linearGauge;
			CircularGauge circularGauge = null;
			StateIndicator stateIndicator;
			NumericIndicator numericIndicator;
			LinearPointer linearPointer;
			CircularPointer circularPointer = null;
			linearGauge = null;
			linearPointer = null;
			numericIndicator = null;
			stateIndicator = null;
			gaugeContainer = GetGauge((GaugeHandle*)a);
			if (gaugeContainer != null)
			{
				// Later items in each collection are never touched; only index 0 is updated.
				if (gaugeContainer.CircularGauges.Count > 0)
				{
					circularGauge = (CircularGauge)gaugeContainer.CircularGauges.GetByIndex(0);
					if (circularGauge.Pointers.Count > 0)
					{
						circularPointer = (CircularPointer)circularGauge.Pointers.GetByIndex(0);
						circularPointer.Value = dValue;
					}
				}
				if (gaugeContainer.LinearGauges.Count > 0)
				{
					linearGauge = (LinearGauge)gaugeContainer.LinearGauges.GetByIndex(0);
					if (linearGauge.Pointers.Count > 0)
					{
						linearPointer = (LinearPointer)linearGauge.Pointers.GetByIndex(0);
						linearPointer.Value = dValue;
					}
				}
				if (gaugeContainer.NumericIndicators.Count > 0)
				{
					numericIndicator = (NumericIndicator)gaugeContainer.NumericIndicators.GetByIndex(0);
					numericIndicator.Value = dValue;
				}
				if (gaugeContainer.StateIndicators.Count > 0)
				{
					stateIndicator = (StateIndicator)gaugeContainer.StateIndicators.GetByIndex(0);
					stateIndicator.Value = dValue;
				}
			}
		}
		/// <summary>
		/// Sets the minimum and maximum on the first scale of the first circular and first linear
		/// gauge.
		/// </summary>
		internal static unsafe void SetGaugeRange(CGaugeContainer* a, double dMin, double dMax)
		{
			GaugeContainer gaugeContainer = null;
			LinearScale linearScale;
			LinearGauge linearGauge;
			CircularScale circularScale;
			CircularGauge circularGauge = null;
			circularScale = null;
			linearGauge = null;
			linearScale = null;
			gaugeContainer = GetGauge((GaugeHandle*)a);
			if (gaugeContainer != null)
			{
				if (gaugeContainer.CircularGauges.Count > 0)
				{
					circularGauge = (CircularGauge)gaugeContainer.CircularGauges.GetByIndex(0);
					if (circularGauge.Scales.Count > 0)
					{
						circularScale = (CircularScale)circularGauge.Scales.GetByIndex(0);
						// A range is applied only when dMin is strictly below dMax. For example,
						// (100, 0) or (5, 5) leaves both scales unchanged.
						if (dMin < dMax)
						{
							circularScale.Minimum = dMin;
							circularScale.Maximum = dMax;
						}
					}
				}
				if (gaugeContainer.LinearGauges.Count > 0)
				{
					linearGauge = (LinearGauge)gaugeContainer.LinearGauges.GetByIndex(0);
					if (linearGauge.Scales.Count > 0)
					{
						linearScale = (LinearScale)linearGauge.Scales.GetByIndex(0);
						if (dMin < dMax)
						{
							linearScale.Minimum = dMin;
							linearScale.Maximum = dMax;
						}
					}
				}
			}
		}
		/// <summary>
		/// Allocates a GCHandle with no target and stores its value as an int in the first field;
		/// AssignGauge must set the target before GetGauge returns a gauge.
		/// </summary>
		[DebuggerStepThrough]
		internal static unsafe GaugeHandle* InitGaugeHandle(GaugeHandle* a)
		{
			*(int*)a = (int)(IntPtr)GCHandle.Alloc(null);
			return a;
		}
		/// <summary>
		/// Frees the handle and zeroes the field, so the handle cannot be freed a second time
		/// through the same value.
		/// </summary>
		[DebuggerStepThrough]
		internal static unsafe void FreeGaugeHandle(GaugeHandle* a)
		{
			IntPtr intPtr = new IntPtr(*(int*)a);
			GCHandle gCHandle = (GCHandle)intPtr;
			gCHandle.Free();
			*(int*)a = 0;
		}
		/// <summary>
		/// Points the existing handle at the given gauge without allocating a new handle.
		/// </summary>
		[DebuggerStepThrough]
		internal static unsafe GaugeHandle* AssignGauge(GaugeHandle* a, GaugeContainer t)
		{
			GaugeHandle* result;
			IntPtr intPtr = new IntPtr(*(int*)a);
			GCHandle gCHandle = (GCHandle)intPtr;
			gCHandle.Target = t;
			result = a;
			return result;
		}
		/// <summary>
		/// Returns the handle's current target, which stays null until AssignGauge has run.
		/// </summary>
		internal static unsafe GaugeContainer GetGauge(GaugeHandle* a)
		{
			GaugeContainer result;
			IntPtr intPtr = new IntPtr(*(int*)a);
			GCHandle gCHandle = (GCHandle)intPtr;
			result = (GaugeContainer)gCHandle.Target;
			return result;
		}
		internal static unsafe GaugeContainer AccessGauge(GaugeHandle* a)
		{
			GaugeContainer result;
			IntPtr intPtr = new IntPtr(*(int*)a);
			GCHandle gCHandle = (GCHandle)intPtr;
			result = (GaugeContainer)gCHandle.Target;
			return result;
		}
		internal static unsafe ATL.IAtlStringMgr* GetStringManager()
		{
			return AfxGetStringManager();
		}
		/// <summary>
		/// Reads the first field of the auxiliary object as a pointer.
		/// </summary>
		internal static unsafe std._Container_base_aux* GetContainerAux(std._Aux_cont* a)
		{
			return (std._Container_base_aux*)*(int*)a;
		}
		internal static unsafe CDrawObj* CloneButton(CXAMLDrawButton* a, CResourceSynoptic* pDoc)
		{
			return null;
		}
		internal static unsafe int GetButtonDefault(CXAMLDrawButton* a)
		{
			return 1;
		}
		/// <summary>
		/// Zeroes the two ints and the byte that follow the 2048-byte block, then clears the block
		/// itself.
		/// </summary>
		internal static unsafe SXAMLFont* InitXamlFont(SXAMLFont* a)
		{
			*(int*)((byte*)a + 2048) = 0;
			*(int*)((byte*)a + 2052) = 0;
			*(sbyte*)((byte*)a + 2056) = 0;
			memset((void*)a, 0, 2048u);
			return a;
		}
		internal static unsafe SWarningZone* InitWarningZone(SWarningZone* a)
		{
			*(sbyte*)a = 0;
			*(sbyte*)((byte*)a + 1) = 0;
			*(sbyte*)((byte*)a + 2) = 0;
			*(int*)((byte*)a + 4) = 0;
			return a;
		}
		/// <summary>
		/// Zeroes the scalar fields, initializes the nested font at offset 4720 and the extra block
		/// at offset 6784, then clears 4096 bytes from offset 20, which ends exactly at offset 4116
		/// where the next explicit fields begin.
		/// </summary>
		internal static unsafe SXAMLObjInfo* InitXamlObjInfo(SXAMLObjInfo* a)
		{
			*(int*)a = 0;
			*(int*)((byte*)a + 4) = 0;
			*(int*)((byte*)a + 8) = 0;
			*(int*)((byte*)a + 12) = 0;
			*(int*)((byte*)a + 16) = 0;
			*(int*)((byte*)a + 4116) = 0;
			*(int*)((byte*)a + 4120) = 0;
			*(int*)((byte*)a + 4124) = 0;
			*(int*)((byte*)a + 4128) = 0;
			*(int*)((byte*)a + 4132) = 0;
			*(int*)((byte*)a + 4136) = 0;
			*(int*)((byte*)a + 4140) = 0;
			*(int*)((byte*)a + 4144) = 0;
			*(int*)((byte*)a + 4148) = 0;
			*(int*)((byte*)a + 4152) = 0;
			*(float*)((byte*)a + 4156) = 0f;
			*(int*)((byte*)a + 4160) = 0;
			*(int*)((byte*)a + 4164) = 0;
			*(int*)((byte*)a + 4168) = 0;
			*(int*)((byte*)a + 4172) = 0;
			*(int*)((byte*)a + 4176) = 0;
			*(int*)((byte*)a + 4180) = 0;
			*(int*)((byte*)a + 4184) = 0;
			*(int*)((byte*)a + 4188) = 0;
			*(int*)((byte*)a + 4192) = 0;
			*(int*)((byte*)a + 4196) = 0;
			InitXamlFont((SXAMLFont*)((byte*)a + 4720));
			InitExtra((SExtra*)((byte*)a + 6784));
			memset((void*)((byte*)a + 20), 0, 4096u);
			return a;
		}
		internal static unsafe SExtra* InitExtra(SExtra* a)
		{
			ConstructGaugeInfo((SXAMLGaugeInfo*)a);
			return a;
		}
		internal static unsafe CRuntimeClass* GetButtonRuntimeClass()
		{
			return GetDrawButtonThisClass();
		}
		internal static unsafe IXAMLObject* MakeXAMLObjectHelper(void** d)
		{
			return MakeXAMLReferenceCountedObject(d);
		}
		internal static unsafe void DestroyTreeContainer(std.map* a)
		{
			FreeTree((std._Tree*)a);
		}
		internal static unsafe void SerializeButton(CXAMLDrawButton* a, CArchive* ar)
		{
			Serialize((CDrawButton*)a, ar);
		}
		/// <summary>
		/// Translates a button style into a byte code by shifting the style down by 2; styles below
		/// 2 and any past the last case give 0.
		/// </summary>
		internal static unsafe byte MapButtonStyle(CXAMLDrawButton* a, CDrawButton.buttonstyle nStyle)
		{
			byte result;
			// For example, style 10 gives case 8 and returns 36, while styles 2 to 5 all return 4.
			switch ((int)nStyle - 2)
			{
			case 0:
			case 1:
			case 2:
			case 3:
				result = 4;
				break;
			case 4:
			case 5:
			case 6:
			case 7:
				result = 1;
				break;
			case 8:
				result = 36;
				break;
			case 9:
				result = 3;
				break;
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
				result = 2;
				break;
			case 15:
				result = 8;
				break;
			case 16:
				result = 9;
				break;
			case 17:
				result = 10;
				break;
			case 18:
				result = 11;
				break;
			case 19:
				result = 12;
				break;
			case 20:
				result = 13;
				break;
			case 21:
				result = 6;
				break;
			case 22:
				result = 7;
				break;
			case 23:
				result = 20;
				break;
			case 24:
				result = 21;
				break;
			case 25:
				result = 22;
				break;
			case 26:
				result = 24;
				break;
			case 27:
				result = 25;
				break;
			case 28:
				result = 26;
				break;
			case 29:
				result = 27;
				break;
			case 30:
				result = 23;
				break;
			default:
				result = 0;
				break;
			}
			return result;
		}
		/// <summary>
		/// Works the same way for extended styles, with its own table; anything outside the cases
		/// returns 0.
		/// </summary>
		internal static unsafe byte MapButtonStyleEx(CXAMLDrawButton* a, CDrawButton.buttonstyleEx nStyleEx)
		{
			byte result;
			switch ((int)nStyleEx - 2)
			{
			case 0:
				result = 36;
				break;
			case 1:
			case 2:
				result = 3;
				break;
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
				result = 4;
				break;
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
				result = 1;
				break;
			case 19:
			case 20:
			case 21:
			case 22:
			case 23:
				result = 2;
				break;
			case 24:
			case 25:
			case 26:
			case 27:
			case 28:
			case 29:
			case 30:
			case 31:
			case 32:
			case 33:
			case 34:
			case 35:
			case 36:
			case 37:
			case 38:
				result = 2;
				break;
			case 39:
				result = 8;
				break;
			case 40:
				result = 9;
				break;
			case 41:
				result = 10;
				break;
			// Cases 42 and 44 share one result, as do 43 and 45, so extended styles 44 and 46 both
			// return 11.
			case 42:
			case 44:
				result = 11;
				break;
			case 43:
			case 45:
				result = 12;
				break;
			case 46:
				result = 13;
				break;
			case 47:
				result = 6;
				break;
			case 48:
				result = 7;
				break;
			case 49:
				result = 20;
				break;
			case 50:
				result = 21;
				break;
			case 51:
				result = 22;
				break;
			case 52:
				result = 24;
				break;
			case 53:
				result = 25;
				break;
			case 54:
				result = 26;
				break;
			case 55:
				result = 27;
				break;
			case 56:
				result = 23;
				break;
			default:
				result = 0;
				break;
			}
			return result;
		}
		internal static unsafe void SerializeButtonMarkup(CXAMLDrawButton* a, markup.CMarkupArchive* ar)
		{
			Serialize((CDrawButton*)a, ar);
		}
		/// <summary>
		/// Caches the width of the rectangle at offset 40 in the int at offset 1096. It must
		/// be called again whenever that rectangle changes.
		/// </summary>
		internal static unsafe void UpdateButtonRectCache(CXAMLDrawButton* a)
		{
			*(int*)((byte*)a + 1096) = Width((CRect*)((byte*)a + 40));
		}
		/// <summary>
		/// Always returns the fixed value 159, whatever the button holds.
		/// </summary>
		internal static unsafe int GetButtonType(CXAMLDrawButton* a)
		{
			return 159;
		}
		internal static unsafe ATL.ea* GetEntry(ATL.dz* a)
		{
			return (ATL.ea*)*(int*)a;
		}
		internal static unsafe ATL.ea* GetEntryConst(ATL.dz* a)
		{
			return (ATL.ea*)*(int*)a;
		}
		internal static unsafe CDynamicDrawObj* GetDynamicObject(ATL.eb* a)
		{
			return (CDynamicDrawObj*)*(int*)a;
		}
		internal static unsafe CDynamicDrawObj* GetDynamicObjectConst(ATL.eb* a)
		{
			return (CDynamicDrawObj*)*(int*)a;
		}
		/// <summary>
		/// Builds an iterator on the head node at offset 24, which stands one past the last
		/// element.
		/// </summary>
		internal static unsafe std._Tree.iterator* TreeEnd(std._Tree* a, std._Tree.iterator* b)
		{
			TreeConstructIterator(b, *(std._Tree_nod._Node**)((byte*)a + 24), a);
			return b;
		}
		internal static unsafe std.ee* ConstructIntPair(std.ee* a, int* _Val1, int* _Val2)
		{
			*(int*)a = *_Val1;
			*(int*)((byte*)a + 4) = *_Val2;
			return a;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool IteratorEquals(std._Tree.const_iterator* a, std._Tree.const_iterator* _Right)
		{
			// Both iterators must belong to the same container; otherwise the runtime's
			// invalid-parameter handler is invoked before any comparison.
			if (!IteratorHasContainer((std._Iterator_base_aux*)a) || !IteratorSameContainer((std._Iterator_base_aux*)a, (std._Iterator_base_aux*)_Right))
			{
				_invalid_parameter_noinfo();
			}
			int num;
			// Iterators are equal exactly when they point at the same node, stored at offset 4 of
			// the iterator.
			if (*(int*)((byte*)a + 4) == *(int*)((byte*)_Right + 4))
			{
				num = 1;
			}
			else
			{
				num = 0;
			}
			return num != 0;
		}
		internal static unsafe void DestructTree(std.ef* a)
		{
			DestructTreeVal((std._Tree_val*)a);
		}
		internal static unsafe void DestructTreeVal(std._Tree_val* a)
		{
			DestructTreeNodes((std._Tree_nod*)a);
		}
		internal static unsafe void DestructTreeNodes(std._Tree_nod* a)
		{
			DestructTreePtr((std._Tree_ptr*)a);
		}
		internal static unsafe void DestructTreePtr(std._Tree_ptr* a)
		{
			FreeContainerAux((std.ek*)a);
		}
		/// <summary>
		/// Plain int ordering; it decides left and right in every tree search.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool TreeKeyLess(std.less* a, int* _Left, int* _Right)
		{
			int num;
			if (*_Left < *_Right)
			{
				num = 1;
			}
			else
			{
				num = 0;
			}
			return num != 0;
		}
		/// <summary>
		/// Node layout: left child at 0, parent at 4, right child at 8, value at 12 (key first),
		/// color byte at 20 and nil flag byte at 21.
		/// </summary>
		internal static unsafe sbyte* TreeIsNil(std._Tree_nod._Node* _Pnode)
		{
			return (sbyte*)((byte*)_Pnode + 21);
		}
		internal static unsafe int* TreeKey(std._Tree_nod._Node* _Pnode)
		{
			return TreeKeyOfValue(TreeValue(_Pnode));
		}
		internal static unsafe std._Tree_nod._Node** TreeLeft(std._Tree_nod._Node* _Pnode)
		{
			return (std._Tree_nod._Node**)_Pnode;
		}
		internal static unsafe std._Tree_nod._Node** TreeRight(std._Tree_nod._Node* _Pnode)
		{
			return (std._Tree_nod._Node**)((byte*)_Pnode + 8);
		}
		/// <summary>
		/// The head node's left link holds the leftmost node, so begin is the smallest key, or the
		/// head itself in an empty tree.
		/// </summary>
		internal static unsafe std._Tree.iterator* TreeBegin(std._Tree* a, std._Tree.iterator* b)
		{
			TreeConstructIterator(b, *TreeLeftmost(a), a);
			return b;
		}
		internal static unsafe std._Tree.iterator* TreeLowerBound(std._Tree* a, std._Tree.iterator* b, int* _Keyval)
		{
			TreeConstructIterator(b, TreeLowerBoundNode(a, _Keyval), a);
			return b;
		}
		/// <summary>
		/// The head node's parent link holds the root.
		/// </summary>
		internal static unsafe std._Tree_nod._Node** TreeRoot(std._Tree* a)
		{
			return TreeParent(*(std._Tree_nod._Node**)((byte*)a + 24));
		}
		internal static unsafe int* TreeKeyOfValue(std.ed* _Val)
		{
			return (int*)_Val;
		}
		internal static unsafe std.allocator* ConstructTreeAllocator(std.allocator* a)
		{
			return a;
		}
		/// <summary>
		/// Stores two ints one after another; the first is the key that TreeKeyOfValue reads.
		/// </summary>
		internal static unsafe std.ed* ConstructTreeValue(std.ed* a, int* _Val1, int* _Val2)
		{
			*(int*)a = *_Val1;
			*(int*)((byte*)a + 4) = *_Val2;
			return a;
		}
		internal static unsafe std._Tree.iterator* TreeConstructIterator(std._Tree.iterator* a, std._Tree_nod._Node* _Pnode, std._Tree* _Plist)
		{
			TreeConstructConstIterator((std._Tree.const_iterator*)a, _Pnode, _Plist);
			return a;
		}
		internal static unsafe std.ed* TreeDereference(std._Tree.iterator* a)
		{
			return TreeConstDereference((std._Tree.const_iterator*)a);
		}
		internal static unsafe std._Tree.iterator* TreeIncrement(std._Tree.iterator* a)
		{
			TreeConstIncrement((std._Tree.const_iterator*)a);
			return a;
		}
		internal static unsafe std._Tree_nod._Node* TreeIteratorNode(std._Tree.const_iterator* a)
		{
			return *(std._Tree_nod._Node**)((byte*)a + 4);
		}
		internal static unsafe sbyte* TreeColor(std._Tree_nod._Node* _Pnode)
		{
			return (sbyte*)((byte*)_Pnode + 20);
		}
		internal static unsafe std._Tree_nod._Node** TreeParent(std._Tree_nod._Node* _Pnode)
		{
			return (std._Tree_nod._Node**)((byte*)_Pnode + 4);
		}
		internal static unsafe std.ed* TreeValue(std._Tree_nod._Node* _Pnode)
		{
			return (std.ed*)((byte*)_Pnode + 12);
		}
		/// <summary>
		/// Element count kept at offset 28; TreeInit sets it to 0.
		/// </summary>
		internal static unsafe uint TreeSize(std._Tree* a)
		{
			return (uint)*(int*)((byte*)a + 28);
		}
		internal static unsafe uint TreeMaxSize(std._Tree* a)
		{
			return AllocatorMaxSize((std.allocator*)((byte*)a + 20));
		}
		/// <summary>
		/// Allocates the head node, marks it nil and makes root, leftmost and rightmost all point
		/// at it, which is how an empty tree is represented.
		/// </summary>
		internal static unsafe void TreeInit(std._Tree* a)
		{
			*(std._Tree_nod._Node**)((byte*)a + 24) = TreeBuyNode(a);
			*TreeIsNil(*(std._Tree_nod._Node**)((byte*)a + 24)) = 1;
			*TreeRoot(a) = *(std._Tree_nod._Node**)((byte*)a + 24);
			*TreeLeftmost(a) = *(std._Tree_nod._Node**)((byte*)a + 24);
			*TreeRightmost(a) = *(std._Tree_nod._Node**)((byte*)a + 24);
			*(int*)((byte*)a + 28) = 0;
		}
		/// <summary>
		/// Finds the first node whose key is not less than the given key, or the head node when
		/// every key is smaller.
		/// </summary>
		internal static unsafe std._Tree_nod._Node* TreeLowerBoundNode(std._Tree* a, int* _Keyval)
		{
			std._Tree_nod._Node* node = *TreeRoot(a);
			std._Tree_nod._Node* bound = *(std._Tree_nod._Node**)((byte*)a + 24);
			while (*TreeIsNil(node) == 0)
			{
				// For keys {3, 7, 9} with root 7 and a search for 8: 7 < 8 moves right to 9; 9 is
				// not less, so it becomes the bound and the walk goes left to nil, returning 9. A
				// search for 10 keeps the head and so yields end.
				if (TreeKeyLess((std.less*)((byte*)a + 8), TreeKey(node), _Keyval))
				{
					node = *TreeRight(node);
				}
				else
				{
					bound = node;
					node = *TreeLeft(node);
				}
			}
			return bound;
		}
		internal static unsafe std._Tree_nod._Node** TreeLeftmost(std._Tree* a)
		{
			return TreeLeft(*(std._Tree_nod._Node**)((byte*)a + 24));
		}
		/// <summary>
		/// Rotates left around the node: its right child becomes the parent, and that child's left
		/// subtree becomes the node's new right subtree.
		/// </summary>
		internal static unsafe void TreeRotateLeft(std._Tree* a, std._Tree_nod._Node* _Wherenode)
		{
			std._Tree_nod._Node* pivot = *TreeRight(_Wherenode);
			*TreeRight(_Wherenode) = *TreeLeft(pivot);
			// Nil children are shared sentinels, so their parent link is left untouched.
			if (*TreeIsNil(*TreeLeft(pivot)) == 0)
			{
				*TreeParent(*TreeLeft(pivot)) = _Wherenode;
			}
			*TreeParent(pivot) = *TreeParent(_Wherenode);
			// The link that pointed at the old subtree top, whether the root, a left child or a
			// right child, is redirected to the pivot.
			if (_Wherenode == *TreeRoot(a))
			{
				*TreeRoot(a) = pivot;
			}
			else if (_Wherenode == *TreeLeft(*TreeParent(_Wherenode)))
			{
				*TreeLeft(*TreeParent(_Wherenode)) = pivot;
			}
			else
			{
				*TreeRight(*TreeParent(_Wherenode)) = pivot;
			}
			*TreeLeft(pivot) = _Wherenode;
			*TreeParent(_Wherenode) = pivot;
		}
		/// <summary>
		/// The head node's right link holds the rightmost node, the largest key.
		/// </summary>
		internal static unsafe std._Tree_nod._Node** TreeRightmost(std._Tree* a)
		{
			return TreeRight(*(std._Tree_nod._Node**)((byte*)a + 24));
		}
}
