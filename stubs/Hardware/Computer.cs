// Stand-in for the Computer of the OpenHardwareMonitor.Hardware library: it holds the hardware
// of the enabled groups, a real CPU and the GPUs of the file named by GPU_SENSORS_FILE.
using System;
using System.Collections.Generic;

namespace OpenHardwareMonitor.Hardware
{
    public class Computer
    {
        private List<IHardware> hardware = new List<IHardware>();
        private Boolean open = false;
        private Boolean cpuEnabled = false;
        private Boolean gpuEnabled = false;

        public Computer(ISettings settings)
        {
        }

        public IHardware[] Hardware
        {
            get { return hardware.ToArray(); }
        }

        // This stand-in has no mainboard, network, memory or disk hardware, so these flags
        // only keep their value.
        public Boolean MainboardEnabled { get; set; }
        public Boolean NetworkEnabled { get; set; }
        public Boolean RAMEnabled { get; set; }
        public Boolean HDDEnabled { get; set; }

        public Boolean CPUEnabled
        {
            get { return cpuEnabled; }
            set
            {
                cpuEnabled = value;
                Rebuild();
            }
        }

        public Boolean GPUEnabled
        {
            get { return gpuEnabled; }
            set
            {
                gpuEnabled = value;
                Rebuild();
            }
        }

        public void Open()
        {
            open = true;
            Rebuild();
        }

        public void Close()
        {
            open = false;
            Rebuild();
        }

        public void Accept(IVisitor visitor)
        {
            visitor.VisitComputer(this);
        }

        /// <summary>
        /// An open Computer holds the hardware of each enabled group, a closed one none.
        /// </summary>
        private void Rebuild()
        {
            List<IHardware> list = new List<IHardware>();
            if (open && cpuEnabled)
                list.Add(new CPU());
            if (open && gpuEnabled)
                list.AddRange(GPU.Load(Environment.GetEnvironmentVariable("GPU_SENSORS_FILE")));
            hardware = list;
        }
    }
}
