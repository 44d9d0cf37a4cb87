// Stand-in for the NVIDIA and AMD GPUs of the OpenHardwareMonitor.Hardware library, which this
// machine lacks. Each GPU is one line of the text file named by GPU_SENSORS_FILE:
// "nvidia|ati;name;temperature in °C;core load in %;core clock in MHz;memory clock in MHz".
// The file is read again at every update, so it can be edited while the program runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace OpenHardwareMonitor.Hardware
{
    internal class GPU : IHardware
    {
        private String fileName;
        private int line;
        private Sensor temperature = new Sensor("GPU Core", SensorType.Temperature);
        private Sensor coreLoad = new Sensor("GPU Core", SensorType.Load);
        private Sensor coreClock = new Sensor("GPU Core", SensorType.Clock);
        private Sensor memoryClock = new Sensor("GPU Memory", SensorType.Clock);

        private GPU(String fileName, int line, HardwareType hardwareType, String identifier)
        {
            this.fileName = fileName;
            this.line = line;
            HardwareType = hardwareType;
            Identifier = identifier;
        }

        public HardwareType HardwareType { get; private set; }
        public String Identifier { get; private set; }
        public String Name { get; private set; }
        public ISensor[] Sensors { get { return new ISensor[] { temperature, coreLoad, coreClock, memoryClock }; } }
        public IHardware[] SubHardware { get { return new IHardware[0]; } }

        /// <summary>
        /// One GPU for each well-formed line; none when the file is not named or not there.
        /// </summary>
        public static List<GPU> Load(String fileName)
        {
            List<GPU> gpus = new List<GPU>();
            if (fileName == null || !File.Exists(fileName)) return gpus;
            String[] lines = File.ReadAllLines(fileName);
            for (int i = 0; i < lines.Length; i++)
            {
                String vendor = lines[i].Split(';')[0];
                if (vendor != "nvidia" && vendor != "ati") continue;
                HardwareType type = (vendor == "nvidia") ? HardwareType.GpuNvidia : HardwareType.GpuAti;
                GPU gpu = new GPU(fileName, i, type, "/" + vendor + "gpu/" + gpus.Count(x => x.HardwareType == type));
                if (gpu.Read(lines[i])) gpus.Add(gpu);
            }
            return gpus;
        }

        /// <summary>
        /// A line that is gone or not well-formed, or a file that is being replaced, leaves the
        /// last readings.
        /// </summary>
        public void Update()
        {
            try
            {
                String[] lines = File.ReadAllLines(fileName);
                if (line < lines.Length) Read(lines[line]);
            }
            catch (IOException) { }
        }

        public void Accept(IVisitor visitor)
        {
            visitor.VisitHardware(this);
        }

        private Boolean Read(String text)
        {
            String[] fields = text.Split(';');
            float[] values = new float[4];
            if (fields.Length != 6) return false;
            for (int i = 0; i < values.Length; i++)
            {
                if (!float.TryParse(fields[i + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                    return false;
            }
            Name = fields[1];
            temperature.Value = values[0];
            coreLoad.Value = values[1];
            coreClock.Value = values[2];
            memoryClock.Value = values[3];
            return true;
        }
    }
}
