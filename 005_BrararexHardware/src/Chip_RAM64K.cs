/*
 * Emulates a block of 32768 sixteen-bit words mapped at a base address: reads and writes turn the
 * bus address into an offset into the array, and a hard reset zeroes the whole block.
 */
namespace Brararex.Hardware {
    public class Chip_RAM64K : Chip {
        const ushort SIZE = 32768;
        ushort[] memory = new ushort[SIZE];

        public Chip_RAM64K(ushort value) {
            BaseAddress = value;
            HardReset();
        }
        public override ushort Size {
            get { return SIZE; }
        }

        public override ushort Read(ushort address) {
            ushort value = 0;
            // Addresses outside BaseAddress to BaseAddress+32767 read as 0. For example, with base
            // 0x8000, address 0x8005 maps to cell 5.
            if (address >= BaseAddress && address < (BaseAddress + SIZE)) {
                address = (ushort)(address - BaseAddress);
                value = memory[address];
             }
            return value;
        }

        public override void Write(ushort address, ushort value) {
            // Writes outside the window are dropped without notice.
            if (address >= BaseAddress && address < (BaseAddress + SIZE)) {
                address = (ushort)(address - BaseAddress);
                memory[address] = value;
            }
        }
        public override void HardReset() {
            for (int i = 0; i < SIZE; i ++) {
                memory[i] = 0x0000;
            }
       }
        /// <summary>
        /// Contents survive a soft reset, and only HardReset clears them.
        /// </summary>
        public override void SoftReset() {
            // Do nothing
        }

    }
}
