/*
 * Mirrors the hardware tree into WMI under the root/OpenHardwareMonitor namespace. Update walks
 * the tree from the top. The first time it meets a hardware, it publishes one Hardware instance
 * and one Sensor instance for each of its sensors. It then copies the current readings into the
 * published Sensor instances. Finally it revokes the instances of any hardware that the walk did
 * not meet. The dictionary, keyed by the hardware object, is the only record of what has been
 * published.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Instrumentation;
using OpenHardwareMonitor.Hardware;

[assembly: Instrumented("root/OpenHardwareMonitor")]

namespace OpenHardwareMonitor.WMI
{
    /// <summary>
    /// Publishes the computer's hardware and sensors as WMI instances (Windows only).
    /// </summary>
    public class WmiProvider
    {
        private Computer computer;
        /// <summary>
        /// The published instances of each hardware: its Hardware first, then its Sensors.
        /// </summary>
        private Dictionary<IHardware, List<object>> published = new Dictionary<IHardware, List<object>>();

        public WmiProvider(Computer computer)
        {
            this.computer = computer;
            Update();
        }

        /// <summary>
        /// Publishes the hardware that has appeared since the last call, revokes what has gone,
        /// and refreshes the values of the sensors.
        /// </summary>
        public void Update()
        {
            // seen collects every hardware met at any depth during this walk; a published key that
            // is not in it has gone.
            List<IHardware> seen = new List<IHardware>();
            foreach (IHardware hardware in computer.Hardware)
                Update(hardware, "/", seen);
            // ToArray copies the keys first, because removing entries from the dictionary while
            // enumerating its keys would throw.
            foreach (IHardware gone in published.Keys.Except(seen).ToArray())
            {
                foreach (object instance in published[gone])
                    Instrumentation.Revoke(instance);
                published.Remove(gone);
            }
        }

        private void Update(IHardware hardware, String parent, List<IHardware> seen)
        {
            seen.Add(hardware);
            List<object> instances;
            // The sensor set is fixed when a hardware is first published; sensors it gains later
            // are not published while it stays present.
            if (!published.TryGetValue(hardware, out instances))
            {
                instances = new List<object>();
                instances.Add(new Hardware(hardware, parent));
                foreach (ISensor sensor in hardware.Sensors)
                    instances.Add(new Sensor(sensor, hardware.Identifier));
                foreach (object instance in instances)
                    Instrumentation.Publish(instance);
                published.Add(hardware, instances);
            }
            // Only Sensor instances get new values, since the Hardware entry carries none.
            foreach (Sensor sensor in instances.OfType<Sensor>())
                sensor.Update();
            foreach (IHardware subHardware in hardware.SubHardware)
                Update(subHardware, hardware.Identifier, seen);
        }
    }

    [InstrumentationClass(InstrumentationType.Instance)]
    public class Hardware
    {
        public String Name;
        public String Identifier;
        public String HardwareType;
        public String Parent;

        public Hardware(IHardware hardware, String parent)
        {
            Name = hardware.Name;
            Identifier = hardware.Identifier;
            HardwareType = hardware.HardwareType.ToString();
            Parent = parent;
        }
    }

    [InstrumentationClass(InstrumentationType.Instance)]
    public class Sensor
    {
        private ISensor sensor;
        public String Name;
        public String SensorType;
        public String Parent;
        public float Value;
        public float Max;

        public Sensor(ISensor sensor, String parent)
        {
            this.sensor = sensor;
            Name = sensor.Name;
            SensorType = sensor.SensorType.ToString();
            Parent = parent;
        }

        /// <summary>
        /// A reading that has no value yet is published as 0.
        /// </summary>
        public void Update()
        {
            Value = sensor.Value ?? 0;
            Max = sensor.Max ?? 0;
        }
    }
}
