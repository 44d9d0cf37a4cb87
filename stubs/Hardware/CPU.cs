// Stand-in for the CPU of the OpenHardwareMonitor.Hardware library: one CPU whose "CPU Total"
// load is worked out from /proc/stat between two updates.
using System;
using System.IO;
using System.Linq;

namespace OpenHardwareMonitor.Hardware
{
    internal class CPU : IHardware
    {
        private Sensor totalLoad = new Sensor("CPU Total", SensorType.Load);
        private long lastIdle;
        private long lastTotal;

        public CPU()
        {
            ReadTimes(out lastIdle, out lastTotal);
            totalLoad.Value = 0;
        }

        public HardwareType HardwareType { get { return HardwareType.CPU; } }
        public String Identifier { get { return "/cpu/0"; } }
        public String Name { get { return "CPU"; } }
        public ISensor[] Sensors { get { return new ISensor[] { totalLoad }; } }
        public IHardware[] SubHardware { get { return new IHardware[0]; } }

        /// <summary>
        /// The load is the share of the time since the last update that was not idle. Two
        /// updates within the same clock tick leave it as it was.
        /// </summary>
        public void Update()
        {
            long idle, total;
            ReadTimes(out idle, out total);
            if (total > lastTotal)
            {
                totalLoad.Value = 100f * (1 - (float)(idle - lastIdle) / (total - lastTotal));
                lastIdle = idle;
                lastTotal = total;
            }
        }

        public void Accept(IVisitor visitor)
        {
            visitor.VisitHardware(this);
        }

        /// <summary>
        /// The first line of /proc/stat holds user, nice, system, idle, iowait, irq, softirq and
        /// steal time; idle and iowait count as idle.
        /// </summary>
        private static void ReadTimes(out long idle, out long total)
        {
            long[] times = File.ReadLines("/proc/stat").First()
                .Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Skip(1).Take(8).Select(long.Parse).ToArray();
            idle = times[3] + times[4];
            total = times.Sum();
        }
    }
}
