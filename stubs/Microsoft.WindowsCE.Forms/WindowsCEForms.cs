// Stand-in for the Windows Mobile device's Microsoft.WindowsCE.Forms assembly: only the members
// that FormTE and WidgetList use. The device's hardware buttons are keys of this machine's
// keyboard, and the soft keyboard is a rectangle at the bottom of the primary screen.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    // Application buttons 2 and 3 are the keys F2 and F3 here; with KeyPreview the form's KeyDown
    // gets them.
    public enum HardwareKeys
    {
        ApplicationKey2 = Keys.F2,
        ApplicationKey3 = Keys.F3
    }

    public class HardwareButton : Component
    {
        public Control AssociatedControl { get; set; }
        public HardwareKeys HardwareKey { get; set; }
    }

    public class InputPanel : Component
    {
        // Height of the soft keyboard, as on the device's portrait screen.
        private const int KeyboardHeight = 80;
        private bool enabled;

        public event EventHandler EnabledChanged;

        public InputPanel(IContainer container)
        {
            container.Add(this);
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled == value) return;
                enabled = value;
                if (EnabledChanged != null) EnabledChanged(this, EventArgs.Empty);
            }
        }

        public Rectangle Bounds
        {
            get
            {
                Rectangle scr = Screen.PrimaryScreen.Bounds;
                return new Rectangle(0, scr.Height - KeyboardHeight, scr.Width, KeyboardHeight);
            }
        }
    }
}
