using System;
using System.ComponentModel;
using System.Linq;

namespace AlvaVio
{
    /// <summary>
    /// Shows a ControllerSetup in the property grid. Edited values land on the setup itself.
    /// </summary>
    public class ControllerSetupTypeDescriptor : CustomTypeDescriptor
    {
        // ! Written to the cabinet XML for Wemos boards only, as the "Wemos" category
        private static readonly string[] WemosOnlyProperties = { nameof(ControllerSetup.BaudRate), nameof(ControllerSetup.OpenWaitMs), nameof(ControllerSetup.HandShakeStartMs), nameof(ControllerSetup.HandShakeEndMs) };

        private readonly ControllerSetup Setup;
        private readonly bool HideNotExported;

        public ControllerSetupTypeDescriptor(ControllerSetup setup, bool hideNotExported) : base(TypeDescriptor.GetProvider(setup).GetTypeDescriptor(setup))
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
            // Read at each call, so the grid shows what the current card type uses.
            bool hide = HideNotExported && Setup.CardType == ControllerSetup.CardTypeEnum.Teensy;
            return new PropertyDescriptorCollection(base.GetProperties(attributes).Cast<PropertyDescriptor>()
                .Where(P => !hide || !(WemosOnlyProperties.Contains(P.Name) || P.Category == "Wemos")).ToArray());
        }
    }
}
