// Stand-in for the types of the OpenHardwareMonitor.Hardware library that the program uses,
// with only the members it calls.
using System;

namespace OpenHardwareMonitor.Hardware
{
    public enum HardwareType
    {
        CPU,
        GpuNvidia,
        GpuAti
    }

    public enum SensorType
    {
        Temperature,
        Load,
        Clock
    }

    public interface IHardware
    {
        HardwareType HardwareType { get; }
        String Identifier { get; }
        String Name { get; }
        ISensor[] Sensors { get; }
        IHardware[] SubHardware { get; }
        void Update();
        void Accept(IVisitor visitor);
    }

    public interface ISensor
    {
        String Name { get; }
        SensorType SensorType { get; }
        float? Value { get; }
        float? Max { get; }
    }

    public interface IVisitor
    {
        void VisitComputer(Computer computer);
        void VisitHardware(IHardware hardware);
    }

    /// <summary>
    /// The settings that Computer is handed. This stand-in stores nothing in them, so the
    /// interface has no members.
    /// </summary>
    public interface ISettings
    {
    }

    internal class Sensor : ISensor
    {
        private float? value;

        public Sensor(String name, SensorType sensorType)
        {
            Name = name;
            SensorType = sensorType;
        }

        public String Name { get; private set; }
        public SensorType SensorType { get; private set; }
        public float? Max { get; private set; }

        public float? Value
        {
            get { return value; }
            set
            {
                this.value = value;
                if (!Max.HasValue || value > Max) Max = value;
            }
        }
    }
}
