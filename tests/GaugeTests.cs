/*
 * Tests drive Module1's gauge wrapper functions against a real Dundas GaugeContainer. The
 * constructor makes a native CGaugeContainer, initialises its GaugeHandle and assigns the managed
 * gauge to it, so each test starts with a fresh pair. Layouts are loaded from an XML string
 * through LoadGauge, and the range, value and parent calls are then checked on the gauge's
 * collections. The dialog tests pump a modal dialog from a Windows Forms timer that clicks OK or
 * Cancel, and check ownership, visibility and disposal.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dundas.Gauges.WinControl;
using Xunit;

public unsafe class GaugeTests
{
    /// <summary>
    /// Two circular gauges (the first with two pointers and two scales), one linear gauge, two
    /// numeric indicators and one state indicator, with distinct values so that writes that reach
    /// only the first of each kind can be told apart.
    /// </summary>
    private const string Layout =
        "<GaugeContainer>" +
        "<CircularGauge><Pointer Value='1'/><Pointer Value='2'/><Scale Minimum='0' Maximum='100'/><Scale Minimum='0' Maximum='50'/></CircularGauge>" +
        "<CircularGauge><Pointer Value='3'/><Scale Minimum='0' Maximum='10'/></CircularGauge>" +
        "<LinearGauge><Pointer Value='4'/><Scale Minimum='5' Maximum='200'/></LinearGauge>" +
        "<NumericIndicator Value='6'/><NumericIndicator Value='7'/><StateIndicator Value='8'/>" +
        "</GaugeContainer>";

    private readonly CGaugeContainer* container = Host.New<CGaugeContainer>();
    private readonly GaugeContainer gauge = new GaugeContainer();

    public GaugeTests()
    {
        // Casting the container to GaugeHandle* works on the m_gauge field that the handle test
        // reads, so the handle is expected to sit at the start of the container.
        Module1.InitGaugeHandle((GaugeHandle*)container);
        Module1.AssignGauge((GaugeHandle*)container, gauge);
    }

    private bool Load(string layout) => Module1.LoadGauge(container, Host.CString(layout));

    private static double PointerValue(GaugeCollection gauges, int gauge, int pointer) =>
        ((PointerBase)((GaugeBase)gauges.GetByIndex(gauge)).Pointers.GetByIndex(pointer)).Value;

    private static ScaleBase Scale(GaugeCollection gauges, int gauge, int scale) =>
        (ScaleBase)((GaugeBase)gauges.GetByIndex(gauge)).Scales.GetByIndex(scale);

    [Fact]
    public void HandleHoldsTheAssignedGaugeUntilFreed()
    {
        // After init and assign the handle is nonzero and both getters resolve to the same
        // GaugeContainer instance; freeing sets it back to 0.
        Assert.NotEqual(0, container->m_gauge.handle);
        Assert.Same(gauge, Module1.GetGauge((GaugeHandle*)container));
        Assert.Same(gauge, Module1.AccessGauge((GaugeHandle*)container));
        Module1.FreeGaugeHandle((GaugeHandle*)container);
        Assert.Equal(0, container->m_gauge.handle);
    }

    [Fact]
    public void LoadGaugeBuildsTheLayoutTransparentOnlyWithAGaugeAssigned()
    {
        // LoadGauge returns true and builds every gauge in the layout; the back colour and both
        // frame colours come out transparent.
        Assert.True(Load(Layout));
        Assert.Equal(new[] { 2, 1, 2, 1 }, new[] { gauge.CircularGauges.Count, gauge.LinearGauges.Count, gauge.NumericIndicators.Count, gauge.StateIndicators.Count });
        Assert.Equal(2, PointerValue(gauge.CircularGauges, 0, 1));
        Assert.Equal(Color.Transparent, gauge.BackColor);
        Assert.Equal(Color.Transparent, gauge.BackFrame.BackColor);
        Assert.Equal(Color.Transparent, gauge.BackFrame.FrameColor);

        // A container that was only initialised, with no gauge assigned, makes LoadGauge return
        // false.
        CGaugeContainer* empty = Host.New<CGaugeContainer>();
        Module1.InitGaugeHandle((GaugeHandle*)empty);
        Assert.False(Module1.LoadGauge(empty, Host.CString(Layout)));
    }

    [Fact]
    public void SetGaugeRangeChangesTheFirstScalesOnlyWhenMinIsBelowMax()
    {
        Load(Layout);
        // A minimum of 90 is above the maximum of 10, so nothing changes: the first circular scale
        // keeps 100 and the linear scale keeps 5.
        Module1.SetGaugeRange(container, 90, 10);
        Assert.Equal(100, Scale(gauge.CircularGauges, 0, 0).Maximum);
        Assert.Equal(5, Scale(gauge.LinearGauges, 0, 0).Minimum);

        // The range 10 to 90 reaches only the first scale of the first circular gauge and of the
        // first linear gauge; the second scale (50) and the second circular gauge (10) keep their
        // maxima.
        Module1.SetGaugeRange(container, 10, 90);
        Assert.Equal(new[] { 10.0, 90 }, new[] { Scale(gauge.CircularGauges, 0, 0).Minimum, Scale(gauge.CircularGauges, 0, 0).Maximum });
        Assert.Equal(new[] { 10.0, 90 }, new[] { Scale(gauge.LinearGauges, 0, 0).Minimum, Scale(gauge.LinearGauges, 0, 0).Maximum });
        Assert.Equal(50, Scale(gauge.CircularGauges, 0, 1).Maximum);
        Assert.Equal(10, Scale(gauge.CircularGauges, 1, 0).Maximum);
    }

    [Fact]
    public void SetGaugeValueReachesTheFirstOfEachKindAndSkipsEmptyCollections()
    {
        Load(Layout);
        // The value 42 reaches the first pointer of the first circular gauge, the linear gauge's
        // pointer, the first numeric indicator and the state indicator; the second pointer (2),
        // the second circular gauge (3) and the second numeric indicator (7) keep their values.
        Module1.SetGaugeValue(container, 42);
        Assert.Equal(new[] { 42.0, 2, 3, 42 }, new[] { PointerValue(gauge.CircularGauges, 0, 0), PointerValue(gauge.CircularGauges, 0, 1), PointerValue(gauge.CircularGauges, 1, 0), PointerValue(gauge.LinearGauges, 0, 0) });
        Assert.Equal(new[] { 42.0, 7, 42 }, new[] { ((NumericIndicator)gauge.NumericIndicators.GetByIndex(0)).Value, ((NumericIndicator)gauge.NumericIndicators.GetByIndex(1)).Value, ((StateIndicator)gauge.StateIndicators.GetByIndex(0)).Value });

        // This layout has gauges without pointers or scales and no indicators; the test passes as
        // long as neither call throws.
        Load("<GaugeContainer><CircularGauge/><LinearGauge/></GaugeContainer>");
        Module1.SetGaugeValue(container, 1);
        Module1.SetGaugeRange(container, 1, 2);
    }

    [Fact]
    public void SetGaugeParentPutsTheGaugeInTheHostWindow()
    {
        using (Form host = new Form())
        {
            // The form's handle is passed as the native window, and the gauge's Parent becomes
            // that form.
            Module1.SetGaugeParent(container, (HWND__*)host.Handle);
            Assert.Same(host, gauge.Parent);
        }
    }

    /// <summary>Shows a dialog and, from a timer, clicks its button as a person would.</summary>
    private static bool Click(Func<bool> show, string button, Action<Form> whileOpen)
    {
        // A failure in whileOpen is caught here instead of leaving the timer handler, so the
        // button is still clicked, the dialog closes and show returns; Assert.Null then reports
        // it.
        Exception failure = null;
        // A Windows Forms timer ticks on the UI thread, and the modal dialog's message loop keeps
        // pumping those ticks while show blocks.
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            // The first modal open form is taken as the dialog; ticks that come before show has
            // opened it find none and do nothing.
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
            if (dialog != null)
            {
                // Stopping first makes the handler act only once per dialog.
                timer.Stop();
                try
                {
                    whileOpen(dialog);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                // Single throws unless exactly one button carries the given text.
                dialog.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
            }
        };
        timer.Start();
        bool result = show();
        Assert.Null(failure);
        return result;
    }

    [Theory]
    [InlineData("OK", true)]
    [InlineData("Cancel", false)]
    public void GaugeDialogsAreModalOverTheHostAndTellWhetherOkWasClicked(string button, bool result)
    {
        using (Form host = new Form())
        {
            host.Show();
            Form shown = null;
            // Runs inside each dialog: the host owns it and the gauge is visible while it is open.
            // The dialog is kept so its disposal can be checked afterwards.
            Action<Form> whileOpen = dialog =>
            {
                shown = dialog;
                Assert.Same(host, dialog.Owner);
                Assert.True(gauge.Visible);
            };
            // ShowGaugeWizard returns true for OK and false for Cancel; afterwards the gauge is
            // hidden again and the dialog is disposed.
            Assert.Equal(result, Click(() => Module1.ShowGaugeWizard(container, (HWND__*)host.Handle), button, whileOpen));
            Assert.False(gauge.Visible);
            Assert.True(shown.IsDisposed);

            // The properties dialog also holds a single PropertyGrid whose selected object is the
            // gauge; whileOpen overwrites shown, so the later checks concern this dialog.
            Assert.Equal(result, Click(() => Module1.ShowGaugeProperties(container, (HWND__*)host.Handle), button,
                dialog => { whileOpen(dialog); Assert.Same(gauge, dialog.Controls.OfType<PropertyGrid>().Single().SelectedObject); }));
            Assert.False(gauge.Visible);
            Assert.True(shown.IsDisposed);
            // Closing and disposing the dialogs leaves the gauge itself undisposed.
            Assert.False(gauge.IsDisposed);
        }
    }
}
