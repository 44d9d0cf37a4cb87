/*
 * Walks the hardware tree depth first, and each hardware updates itself before its sub-hardware
 * are visited. Accept hands control back to VisitHardware, so the visitor holds no state between
 * calls.
 */
using System;
using OpenHardwareMonitor.Hardware;

namespace OpenHardwareMonitor.GUI
{
    /// <summary>
    /// Updates each hardware of the computer and its sub-hardware.
    /// </summary>
    public class UpdateVisitor : IVisitor
    {
        public void VisitComputer(Computer computer)
        {
            foreach (IHardware hardware in computer.Hardware)
                hardware.Accept(this);
        }

        public void VisitHardware(IHardware hardware)
        {
            hardware.Update();
            foreach (IHardware subHardware in hardware.SubHardware)
                subHardware.Accept(this);
        }
    }
}
