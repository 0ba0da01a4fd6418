using System.Configuration;

namespace BellaRex.Properties {
    
    internal sealed partial class Settings {
        
        public Settings() {
            // Mono's settings provider saves a value that still stands at its default as empty,
            // so each loaded value is assigned once and is saved as it is.
            this.SettingsLoaded += (sender, e) => {
                foreach (SettingsPropertyValue value in this.PropertyValues) {
                    value.PropertyValue = value.PropertyValue;
                }
            };
        }
    }
}
