/*
 * Simulates a four-word character device with input data and status registers and output data and
 * status registers. A character written to IDR is held back until ISR has been polled, returning
 * 0, a random two to four times; then ISR reads 1 and IDR holds the character. Reading IDR clears
 * ISR. Output runs the same way: OSR reads 1 after a delay, and a write to ODR while OSR is 1
 * appends the character to a buffer that OutputBuffer empties.
 */
using System;

namespace Brararex.Hardware
{
	public class Chip_IO : Chip
	{
		private Boolean charinIDR = false;
		private UInt16 IDRchar = 0;
		private UInt16 ODRchar = 0;

		private const UInt16 SIZE  = 4;

		public const UInt16 IDR    = 0;
		public const UInt16 ISR    = 1;
		public const UInt16 ODR    = 2;
		public const UInt16 OSR    = 3;

		private UInt16[] memory    = new UInt16[SIZE];
		private String outputbuffer = "";
		private semaphore InputSemaphore = new semaphore();
		private semaphore OutputSemaphore = new semaphore();

		public Chip_IO(UInt16 value)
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
			address -= BaseAddress;
			switch (address)
			{
				case IDR:
					value = memory[address];
					memory[ISR] = 0;
					break;

				case ISR:
					if (charinIDR && InputSemaphore.Release())
					{
						memory[ISR] = 1;
						charinIDR = false;
						memory[IDR] = IDRchar;
					}
					value = memory[address];
					break;

				case ODR:
					value = memory[address];
					break;

				case OSR:
					value = memory[address];
					if ((value == 0) && OutputSemaphore.Release())
					{
						value = 1;
						memory[OSR] = 1;
					}
					break;
			}
			return value;
		}

		public override void Write(UInt16 address, UInt16 value)
		{
			address -= BaseAddress;
			switch (address)
			{
				case IDR:
					charinIDR = true;
					InputSemaphore.Seed();
					// Only the low 7 bits are kept, so 0xC1 becomes 0x41.
					value &= 0x7F;
					IDRchar = value;
					break;

				case ISR: case OSR:
					break;

				case ODR:
					value &= 0x7F;
					memory[address] = value;
					OutputSemaphore.Seed();
					// If OSR is still 0, the new ODR value is stored but not appended, and the
					// delay has restarted.
					if (memory[OSR] == 1)
					{
						memory[OSR] = 0;
						ODRchar = memory[ODR];
						outputbuffer += (char)(memory[address]);
					}
					break;
			}
		}

		public override void HardReset()
		{
			for (int i = 0; i < SIZE; i ++)
				memory[i] = 0;
			// Output starts ready, so the first ODR write after a reset is appended at once.
			memory[OSR] = 1;
			memory[ISR] = 0;
			OutputSemaphore.Seed();
			InputSemaphore.Seed();
		}

		public override void SoftReset()
		{
			HardReset();
		}

		public String OutputBuffer()
		{
			String answer = outputbuffer;
			outputbuffer = "";
			return answer;
		}
		
		/// <summary>
		/// Release returns false for the number of calls chosen by Seed, 2 to 4 since Next's upper
		/// bound is exclusive, then true until seeded again.
		/// </summary>
		private class semaphore
		{
			private Random randomseed = new Random();
			private int seed;

			public void Seed()
			{
				seed = randomseed.Next(2, 5);
			}

			public Boolean Release()
			{
				if (seed == 0)
					return true;
				else
				{
					seed --;
					return false;
				}
			}
		};
	}
}
