/*
 * Base for memory-mapped devices. Each chip has a base address, a Size in words, Read and Write,
 * and an installed switch. Both constructors call HardReset.
 */
using System;
namespace Brararex.Hardware
{
	public abstract class Chip
	{
		public abstract UInt16 Size
		{
			get;
		}

		public abstract UInt16 Read(UInt16 address);
		public abstract void Write(UInt16 address, UInt16 value);
		public abstract void SoftReset();
		public abstract void HardReset();

		private UInt16 baseAddress = 0x0;
		private Boolean installed = true;

		public Chip(UInt16 address)
		{
			baseAddress = address;
			HardReset();
		}

		public Chip()
		{
			baseAddress = 0x0;
			HardReset();
		}

		public Boolean Installed
		{
			get
			{
				return installed;
			}
			set
			{
				installed = value;
			}
		}

		public UInt16 BaseAddress
		{
			get
			{
				return baseAddress;
			}
			set
			{
				baseAddress = value;
			}
		}

		/// <summary>
		/// True only for an installed chip and an address from BaseAddress up to, but not
		/// including, BaseAddress + Size, summed as int so it cannot wrap. Base 0x10 with size 4
		/// matches 0x10 to 0x13.
		/// </summary>
		public Boolean Contains(UInt16 address)
		{
			Boolean answer = false;

			if ((Installed) &&
					(address >= BaseAddress) &&
					(address <  BaseAddress + Size))
			{
				answer = true;
			}
			return answer;
		}
	}
}
