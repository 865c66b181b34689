/*
 * Models the graphics memory as one chip, and groups the memory chips into a single Memory unit
 * that routes each read and write by address. Memory builds six chips at fixed base addresses and
 * resets them together. For every access it asks each chip in a fixed order whether it owns the
 * address, and the first chip that does serves the access, so where ranges overlap the earlier
 * chip wins. Chip_Graphics keeps its words in a private array and bounds every access to its own
 * window.
 */
using System;

namespace Brararex.Hardware
{
    /*****************************************************
    * Class: Graphics
    * Summary:
    * 
    * Holds the graphics memory mapped at the chip's
    * base address.
    * 
    *****************************************************/
    public class Chip_Graphics : Chip
    {
        /// <summary>
        /// One 16-bit word per address in the window, allocated once at full SIZE and afterwards
        /// only zeroed or overwritten.
        /// </summary>
        private ushort[] memory = new ushort[SIZE];

        public Chip_Graphics(ushort value)
        {
            // The base must be set before HardReset and before any access, because every bounds
            // check is relative to it.
            BaseAddress = value;
            HardReset();
        }

        private const ushort SIZE = 40960;

        public override ushort Size
        {
            get { return (SIZE); }
        }

        public override ushort Read(ushort address)
        {
            ushort ret = 0;

            // The sum is computed as int, so with base 0x6000 the end is 0x6000 + 40960 = 65536
            // and the window reaches 0xFFFF without wrapping. Addresses outside the window read as
            // 0.
            if (address >= this.BaseAddress && address < (this.BaseAddress + SIZE))
            {
                // Turns the bus address into an array index; for example 0x6005 becomes index 5.
                address -= this.BaseAddress;
                ret = memory[address];
            }

            return ret;
        }

        public override void Write(ushort address, ushort value)
        {
            // Writes outside the window are dropped without any error.
            if (address >= this.BaseAddress && address < (this.BaseAddress + SIZE))
            {
                address -= this.BaseAddress;
                memory[address] = value;
            }
        }

        public override void HardReset()
        {
            for (int i = 0; i < SIZE; i++)
                memory[i] = 0;
        }

        /// <summary>
        /// A soft reset leaves the graphics contents in place; only HardReset clears them.
        /// </summary>
        public override void SoftReset()
        {
        }
    }
    /*****************************************************
    * Class: Memory
    * Summary:
    * 
    * Encapsulates all memory chips as if one unit.
    * 
    *****************************************************/
    public class Memory
    {
        private Chip_RAM64K memoryChip1 = new Chip_RAM64K(0x0000);
        private Chip_RAM64K memoryChip2 = new Chip_RAM64K(0x8000);

        public Chip_ROM romChip = new Chip_ROM(0x0000);
        public Chip_IO ioChip = new Chip_IO(0x0010);
        public Chip_Clock clockChip = new Chip_Clock(0x0020);
        public Chip_Graphics graphicsChip = new Chip_Graphics(0x6000);

        public Memory()
        {
            HardReset();
        }

        public void HardReset()
        {
            ioChip.HardReset();
            graphicsChip.HardReset();
            memoryChip1.HardReset();
            memoryChip2.HardReset();
            romChip.HardReset();
            clockChip.HardReset();
        }

        public void SoftReset()
        {
            ioChip.SoftReset();
            graphicsChip.SoftReset();
            memoryChip1.SoftReset();
            memoryChip2.SoftReset();
            romChip.SoftReset();
            clockChip.SoftReset();
        }

        public ushort Read(ushort address)
        {
            // Stays 0 when no chip claims the address.
            ushort ret = 0;

            // First check for Real-Time Clock
            if (clockChip.Contains(address))
                ret = clockChip.Read(address);
            // Check for I/O chip
            else if (ioChip.Contains(address))
                ret = ioChip.Read(address);
            // Check for Graphics chip
            else if (graphicsChip.Contains(address))
                ret = graphicsChip.Read(address);
            // Check for ROM chip
            else if (romChip.Contains(address))
                ret = romChip.Read(address);
            // Check for RAM chip 1
            else if (memoryChip1.Contains(address))
                ret = memoryChip1.Read(address);
            // Check for RAM chip 2
            else if (memoryChip2.Contains(address))
                ret = memoryChip2.Read(address);

            return (ret);
        }

        /// <summary>
        /// Uses the same priority order as Read, so a given address always reaches the same chip.
        /// When the ROM claims an address the write is discarded before the RAM chips are checked,
        /// so any RAM sharing that address is not written either.
        /// </summary>
        public void Write(ushort address, ushort value)
        {
            // First check for Real-Time Clock
            if (clockChip.Contains(address))
                clockChip.Write(address, value);
            // Check for I/O chip
            else if (ioChip.Contains(address))
                ioChip.Write(address, value);
            // Check for Graphics chip
            else if (graphicsChip.Contains(address))
                graphicsChip.Write(address, value);
            // Check for ROM chip
            else if (romChip.Contains(address))
                return; // ROM can not be written
            // Check for RAM chip 1
            else if (memoryChip1.Contains(address))
                memoryChip1.Write(address, value);
            // Check for RAM chip 2
            else if (memoryChip2.Contains(address))
                memoryChip2.Write(address, value);
        }

        public string OutputBuffer()
        {
            return ioChip.OutputBuffer();
        }
    }
}
