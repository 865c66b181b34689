/*
 * A read-only eight-word chip. HardReset fills it with fixed words, and reads inside its range
 * return them. Any other address reads 0, and writes are ignored.
 */
using System;

namespace Brararex.Hardware
{
	public class Chip_ROM : Chip
	{
		private const UInt16 SIZE  = 8;
        private UInt16[] memory = new UInt16[SIZE];

		public Chip_ROM(UInt16 value)
		{
			BaseAddress = value;
			HardReset();
		}

		public override UInt16 Size
		{
			get
			{
				return SIZE;
			}
		}

		public override UInt16 Read(UInt16 address)
		{
			UInt16 value = 0;

			if ((address >= BaseAddress) && (address < BaseAddress + SIZE))
			{
				address -= BaseAddress;
				value = memory[address];
			}
			return value;
		}

		public override void Write(UInt16 address, UInt16 value)
		{
		}

		public override void HardReset()
		{
			for (int i = 0; i < SIZE; i ++)
				memory[i] = 0x100;
			// Word 0 gets its own value; the other seven all hold 0x100.
			memory[0] = 0x700;
		}

		public override void SoftReset()
		{
			HardReset();
		}
	}
}
