using System;
using System.ComponentModel;
using System.Linq;

namespace AlvaVio
{
    /// <summary>
    /// Shows a LedStripSetup in the property grid. Edited values land on the setup itself.
    /// </summary>
    public class LedStripSetupTypeDescriptor : CustomTypeDescriptor
    {
        // ! The export keeps these from the first piece of a split strip
        private static readonly string[] FirstPieceProperties = { nameof(LedStripSetup.ColorOrder), nameof(LedStripSetup.FadingCurve), nameof(LedStripSetup.Brightness) };

        private readonly LedStripSetup Setup;
        private readonly bool HideNotExported;

        public LedStripSetupTypeDescriptor(LedStripSetup setup, bool hideNotExported) : base(TypeDescriptor.GetProvider(setup).GetTypeDescriptor(setup))
        {
            Setup = setup;
            HideNotExported = hideNotExported;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Read at each call, so the grid shows what the current Split uses.
            bool hide = HideNotExported && Setup.Split > 1;
            return new PropertyDescriptorCollection(base.GetProperties(attributes).Cast<PropertyDescriptor>()
                .Where(P => !hide || !FirstPieceProperties.Contains(P.Name)).ToArray());
        }
    }
}
