/*
 * Holds the chosen temperature unit and writes each change at once to the settings under
 * TemperatureUnit, stored as the enum's integer, so 1 means Fahrenheit. A static helper converts
 * readings from Celsius.
 */
using System;

namespace OpenHardwareMonitor.GUI
{
    public enum TemperatureUnit
    {
        Celsius = 0,
        Fahrenheit = 1
    }

    /// <summary>
    /// The temperature unit, kept in the settings; Celsius when none is kept.
    /// </summary>
    public class UnitManager
    {
        private PersistentSettings settings;
        private TemperatureUnit temperatureUnit;

        public UnitManager(PersistentSettings settings)
        {
            this.settings = settings;
            temperatureUnit = (TemperatureUnit)settings.GetValue("TemperatureUnit", (int)TemperatureUnit.Celsius);
        }

        public TemperatureUnit TemperatureUnit
        {
            get { return temperatureUnit; }
            set
            {
                temperatureUnit = value;
                settings.SetValue("TemperatureUnit", (int)value);
            }
        }

        public static float CelsiusToFahrenheit(float valueInCelsius)
        {
            // For example 65 °C gives 65 * 9 / 5 + 32 = 149 °F, and 58 °C gives 136.4 °F.
            return valueInCelsius * 9 / 5 + 32;
        }
    }
}
