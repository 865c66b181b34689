using System;

namespace Brararex.Hardware
{
	public class Chip_Clock : Chip
	{
		/// <summary>
		/// Static, so every clock instance shares one pending tick target. 0 means no target is
		/// scheduled yet.
		/// </summary>
		private static UInt16 internalTimer;

		private const UInt16 SIZE   = 8;
		private const UInt16 SEC    = 0;
		private const UInt16 MIN    = 1;
		private const UInt16 HR     = 2;
		private const UInt16 DAY    = 3;
		private const UInt16 MON    = 4;
		private const UInt16 YR     = 5;
		private const UInt16 TIMER  = 6;

        private UInt16[] memory = new UInt16[SIZE];

		public Chip_Clock(UInt16 value)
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
            System.DateTime dateTime;
			UInt16 value = 0;
			address -= BaseAddress;
			
			// Every register except TIMER reflects the host's current local time at each read.
			dateTime = DateTime.Now;

			switch (address)
			{
				case SEC:
					value = (UInt16)dateTime.Second;
					break;

				case MIN:
					value = (UInt16)dateTime.Minute;
					break;

				case HR:
					value = (UInt16)dateTime.Hour;
					break;

				case DAY:
					value = (UInt16)dateTime.Day;
					break;

				case MON:
					value = (UInt16)dateTime.Month;
					break;

				case YR:
					value = (UInt16)dateTime.Year;
					break;

				case TIMER:
					value = memory[address];
					break;
			}
			return value;
		}

		public override void Write(UInt16 address, UInt16 value)
		{
			address -= BaseAddress;

			if (address == TIMER)
			{
				// The period is kept to a byte, and writing it clears the schedule so the next
				// poll re-arms from the current time.
				value &= 0xFF;
				memory[address] = value;
				internalTimer = 0;
			}
		}

		public override void HardReset()
		{
			for (int i = 0; i < SIZE; i ++)
				memory[i] = 0;
            internalTimer = 0;
		}

		public override void SoftReset()
		{
			HardReset();
		}

		public Boolean InterruptRaised(ref UInt16 vector)
		{
			Boolean answer = false;
			System.DateTime dateTime;
			UInt16 calcMinutes = 0;
			UInt16 calcSeconds = 0;
			UInt16 sinceBeginning = 0;

			if (memory[TIMER] != 0)
			{
				// convert the current minute and second to a tick count
                dateTime = System.DateTime.Now;
				calcMinutes = (UInt16)dateTime.Minute;
				calcSeconds = (UInt16)dateTime.Second;
				// Minute and second are folded into ticks 1..360, so 0 can mean "unset". For
				// example, at 12:34 this gives (720+34)%360+1 = 35.
				sinceBeginning = (UInt16)((calcMinutes * 60 + calcSeconds) % 360 + 1);

				// if the time has reached our stored request, counting round the 360 ticks, so a
				// poll that comes late still raises the tick
				if (internalTimer != 0 && (sinceBeginning + 360 - internalTimer) % 360 < 360 - memory[TIMER])
				{
					// raise a tick interrupt
					vector = 0x06;
					answer = true;
					
					// store the next interrupt time by adding
					// our request plus the current time
					// subtract one and mod 360 to eliminate super long wraparounds
					internalTimer = (UInt16)((sinceBeginning + memory[TIMER] - 1) % 360 + 1);
				}
				else
					if (internalTimer == 0)
						internalTimer = (UInt16)((sinceBeginning + memory[TIMER] - 1) % 360 + 1);
			}
			return answer;
		}

	}
}
