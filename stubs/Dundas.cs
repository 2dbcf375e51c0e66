// Stand-in for the Dundas gauge library for Windows Forms, which no registry serves: a gauge
// container control that loads a small XML layout of this stand-in's own, with circular and
// linear gauges (pointers and scales), numeric and state indicators and a back frame, and the
// gauge wizard as a dialog with OK and Cancel. It draws nothing.
//
// <GaugeContainer>
//   <CircularGauge><Pointer Value="0"/><Scale Minimum="0" Maximum="100"/></CircularGauge>
//   <LinearGauge><Pointer Value="0"/><Scale Minimum="0" Maximum="100"/></LinearGauge>
//   <NumericIndicator Value="0"/>
//   <StateIndicator Value="0"/>
// </GaugeContainer>
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Dundas.Gauges.WinControl
{
    internal class GaugeContainer : Control
    {
        internal GaugeContainer()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Serializer = new GaugeSerializer(this);
        }

        public GaugeSerializer Serializer { get; }

        public BackFrame BackFrame { get; } = new BackFrame();

        public GaugeCollection CircularGauges { get; } = new GaugeCollection();

        public GaugeCollection LinearGauges { get; } = new GaugeCollection();

        public GaugeCollection NumericIndicators { get; } = new GaugeCollection();

        public GaugeCollection StateIndicators { get; } = new GaugeCollection();
    }

    internal class GaugeSerializer
    {
        private readonly GaugeContainer gauge;

        internal GaugeSerializer(GaugeContainer gauge) => this.gauge = gauge;

        /// <summary>Replaces the gauge's parts with those of the layout.</summary>
        public void Load(TextReader reader)
        {
            XmlDocument layout = new XmlDocument();
            layout.Load(reader);
            gauge.CircularGauges.Clear();
            gauge.LinearGauges.Clear();
            gauge.NumericIndicators.Clear();
            gauge.StateIndicators.Clear();
            foreach (XmlNode node in layout.DocumentElement.ChildNodes)
            {
                switch (node.Name)
                {
                case "CircularGauge":
                    gauge.CircularGauges.Add(Parts(new CircularGauge(), node, () => new CircularPointer(), () => new CircularScale()));
                    break;
                case "LinearGauge":
                    gauge.LinearGauges.Add(Parts(new LinearGauge(), node, () => new LinearPointer(), () => new LinearScale()));
                    break;
                case "NumericIndicator":
                    gauge.NumericIndicators.Add(new NumericIndicator { Value = Number(node, "Value", 0) });
                    break;
                case "StateIndicator":
                    gauge.StateIndicators.Add(new StateIndicator { Value = Number(node, "Value", 0) });
                    break;
                }
            }
        }

        private static GaugeBase Parts(GaugeBase g, XmlNode node, Func<PointerBase> pointer, Func<ScaleBase> scale)
        {
            foreach (XmlNode part in node.ChildNodes)
            {
                if (part.Name == "Pointer")
                {
                    PointerBase p = pointer();
                    p.Value = Number(part, "Value", 0);
                    g.Pointers.Add(p);
                }
                else if (part.Name == "Scale")
                {
                    ScaleBase s = scale();
                    s.Minimum = Number(part, "Minimum", 0);
                    s.Maximum = Number(part, "Maximum", 100);
                    g.Scales.Add(s);
                }
            }
            return g;
        }

        private static double Number(XmlNode node, string name, double missing)
        {
            XmlAttribute a = node.Attributes[name];
            return a == null ? missing : double.Parse(a.Value, CultureInfo.InvariantCulture);
        }
    }

    internal class BackFrame
    {
        public Color BackColor { get; set; }

        public Color FrameColor { get; set; }
    }

    internal class GaugeCollection : CollectionBase
    {
        public object GetByIndex(int index) => List[index];

        internal void Add(object item) => List.Add(item);
    }

    internal class GaugeBase
    {
        public GaugeCollection Pointers { get; } = new GaugeCollection();

        public GaugeCollection Scales { get; } = new GaugeCollection();
    }

    internal class CircularGauge : GaugeBase { }

    internal class LinearGauge : GaugeBase { }

    internal class PointerBase
    {
        public double Value { get; set; }
    }

    internal class CircularPointer : PointerBase { }

    internal class LinearPointer : PointerBase { }

    internal class ScaleBase
    {
        public double Minimum { get; set; }

        public double Maximum { get; set; }
    }

    internal class CircularScale : ScaleBase { }

    internal class LinearScale : ScaleBase { }

    internal class NumericIndicator
    {
        public double Value { get; set; }
    }

    internal class StateIndicator
    {
        public double Value { get; set; }
    }

    internal class PointerPositionChangeArg : EventArgs { }
}

namespace Dundas.Gauges.Wizard
{
    using Dundas.Gauges.WinControl;

    internal class DundasGaugeWizardForm : Form
    {
        internal DundasGaugeWizardForm()
        {
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private GaugeContainer gaugeControl;

        /// <summary>The gauge that the wizard edits.</summary>
        internal void SetGaugeControl(GaugeContainer gauge, bool option) => gaugeControl = gauge;
    }
}
