/*
 * Emulates a 16-bit processor whose instructions run as sequences of text micro-instructions held
 * by a Firmware object. RunFetchExecuteCycle runs the fetch sequence, then the sequence for the
 * opcode in CU, then checks the PSR interrupt bits and the clock chip to decide whether to run the
 * interrupt sequence. Each micro-instruction is matched against fixed ALU, flag and memory forms,
 * or else parsed as a register transfer "dest<-[src]". All registers live in one ushort array
 * indexed by the constants below. The condition codes, control bits and three-bit interrupt vector
 * are packed into its PSR entry.
 */
using System;
using System.Collections;
namespace Brararex.Hardware
{
	public class CPU
	{
		private const string CPU_VER = "0.1.0";

		// MASKS
		private const ushort maskS      = 0x8000; // 1000 0000 0000 0000
		private const ushort maskI      = 0x2000; // 0010 0000 0000 0000
		private const ushort maskE      = 0x1000; // 0001 0000 0000 0000
		private const ushort maskV      = 0x0008; // 0000 0000 0000 1000
		private const ushort maskN      = 0x0004; // 0000 0000 0000 0100
		private const ushort maskZ      = 0x0002; // 0000 0000 0000 0010
		private const ushort maskC      = 0x0001; // 0000 0000 0000 0001
		private const ushort maskv3     = 0x0400; // 0000 0100 0000 0000
		private const ushort maskv2     = 0x0200; // 0000 0010 0000 0000
		private const ushort maskv1     = 0x0100; // 0000 0001 0000 0000
		/// <summary>
		/// FETCH and INTERRUPT are the firmware keys for the fetch and interrupt sequences. They
		/// lie above 0xFF, so no opcode taken from CU, which is 0 to 255, can select them.
		/// </summary>
		private const ushort FETCH      = 0x0100; // 0000 0001 0000 0000
		private const ushort INTERRUPT  = 0x0101; // 0000 0001 0000 0001
		/// <summary>
		/// Register has one slot for each index constant below, 0 through PSR at 20.
		/// </summary>
		private const int REGISTERSIZE  = 21;     // 0001 0101 decimal 21
		private const int FLAGSIZE      = 7;      // 0000 0111 decimal 7

		// register indices
		private const int D0            = 0;
		private const int D1            = 1;
		private const int D2            = 2;
		private const int D3            = 3;
		private const int D4            = 4;
		private const int D5            = 5;
		private const int D6            = 6;
		private const int D7            = 7;
		private const int USP           = 8;
		private const int SSP           = 9;
		private const int PC            = 10;
		private const int MAR           = 11;
		private const int MDR           = 12;
		private const int ALUX          = 13;
		private const int ALUY          = 14;
		private const int ALUR          = 15;
		private const int IR_OPERAND    = 16;
		private const int IR_CMD        = 17;
		/// <summary>
		/// INC holds PC+1 between "inc&lt;-[pc]" and "pc&lt;-[inc]".
		/// </summary>
		private const int INC           = 18;
		private const int CU            = 19;
		private const int PSR           = 20;

		// Class CPU private members
		private ulong machinecycles;   // machine cycle counter
		private bool running = false;  // CPU run state

		/// <summary>
		/// Shared with the caller through the constructor; every error this class reports is added
		/// here.
		/// </summary>
		private Messages messageList; 

		private ushort[] Register = new ushort[REGISTERSIZE];
		private ushort[] Flag = new ushort[FLAGSIZE];

		/// <summary>
		/// Holds the micro-instruction sequences, mnemonics and descriptions keyed by opcode;
		/// loading, Wipe and the detail methods all go through it.
		/// </summary>
		public Firmware firmware = new Firmware();

		/// <summary>
		/// Returned by the "jumpers(intbase)" source; settable through InterruptBase and left
		/// untouched by HardReset.
		/// </summary>
		private ushort interruptBase = 48;

		// base constructor
		public CPU(ref Messages m)
		{
			messageList = m;
		}

		public void LoadFirmware(String filename)
		{
			firmware.LoadFirmware(filename);
		}

		public void LoadFirmware2(String filename)  //used for legacy format
		{
			firmware.LoadFirmwareOldFormat(filename);
		}

		/// <summary>
		/// Matches the lowercased text and returns 1 only when a conditional test fails, which
		/// makes RunMicroInstructionSet skip the rest of the sequence; every other form returns 0.
		/// Unknown or malformed text is reported through messageList and writes no register.
		/// </summary>
		public int RunSingleMicroInstruction(String microinstruction, ref Memory mem)
		{
			machinecycles++;
			Int32 result    = 0;
			UInt16 uresult  = 0;
			Int32 outcome   = 0;
			Int32 reg       = 0;
			String message  = "";

			// for each instruction, increment machine cycles
			// represents the cost in cycles of the instruction

			String[] separator;
			String[] src;
			String[] dest;

			src = new String[0];
			dest = new String[0];

			String fromget = "";
			String todest = "";

			Boolean rejectiongetreg = false;
			Boolean rejectiondestreg = false;

			// get register receives values directly from the register table
			UInt16 getregister = 0;

			String sended = microinstruction.ToLower();

			switch(sended)
			{
				case "illegal":
					message = "Illegal microinstruction encountered";
					messageList.AddError(message);
					running = false;
					break;

				// Each test yields 1 when its condition does not hold. So "if(psr(c)==1)" with C
				// clear ends the sequence here, while with C set the following micro-instructions
				// run.
				case "if(psr(c)==1)":
					if ((Register[PSR] & maskC) != maskC)
						outcome = 1;
					break;

				case "if(psr(c)==0)":
					if ((Register[PSR] & maskC) == maskC)
						outcome = 1;
					break;

				case "if(psr(n)==1)":
					if ((Register[PSR] & maskN) != maskN)
						outcome = 1;
					break;

				case "if(psr(n)==0)":
					if ((Register[PSR] & maskN) == maskN)
						outcome = 1;
					break;

				case "if(psr(z)==1)":
					if ((Register[PSR] & maskZ) != maskZ)
						outcome = 1;
					break;

				case "if(psr(z)==0)":
					if ((Register[PSR] & maskZ) == maskZ)
						outcome = 1;
					break;

				case "if(psr(v)==1)":
					if ((Register[PSR] & maskV) != maskV)
						outcome = 1;
					break;

				case "if(psr(v)==0)":
					if ((Register[PSR] & maskV) == maskV)
						outcome = 1;
					break;

				// C comes from bit 16 of the int sum. V is set when both operands share a sign and
				// ALUR's sign differs: 0x7FFF + 0x0001 gives 0x8000 with V=1, C=0, N=1.
				case "alur=[alux]+[aluy]":
					// alur<-[alux]+[aluy](v, c, n, z)
					// perform addition
					result = Register[ALUX] + Register[ALUY];
					Register[ALUR] = (UInt16)result;

					UpdateFlagC(result);
					UpdateFlagZ();
					UpdateFlagN();

					if (      ((Register[ALUX] & maskS) == maskS) &&
					          ((Register[ALUY] & maskS) == maskS) &&
					          ((Register[ALUR] & maskS) == 0)      ||
					          ((Register[ALUX] & maskS) == 0) && 
					          ((Register[ALUY] & maskS) == 0) && 
					          ((Register[ALUR] & maskS) == maskS) )
						SetFlag(PSRflag.V, 1);
					else
						SetFlag(PSRflag.V, 0);
					
					break;

				case "alur=[alux]+[aluy]+[psr(c)]":
					// The carry-in is the C bit itself, 0 or 1, because maskC is bit 0; flags are
					// then derived as for plain addition.
					result = Register[PSR] & maskC;
					result = Register[ALUX] + Register[ALUY] + result;
					Register[ALUR] = (UInt16)result;

					UpdateFlagC(result);
					UpdateFlagZ();
					UpdateFlagN();

					if (      ((Register[ALUX] & maskS) == maskS) &&
					          ((Register[ALUY] & maskS) == maskS) &&
					          ((Register[ALUR] & maskS) == 0)      ||
					          ((Register[ALUX] & maskS) == 0) && 
					          ((Register[ALUY] & maskS) == 0) && 
					          ((Register[ALUR] & maskS) == maskS) )
						SetFlag(PSRflag.V, 1);
					else
						SetFlag(PSRflag.V, 0);
					
					break;

				case "alur=[alux]-[aluy]":
					// alur<-[alux]-[aluy](v, c, n, z)
					// perform subtraction
					uresult = (UInt16)(~Register[ALUY] + 1); 
					result = Register[ALUX] + (UInt16)~Register[ALUY] + 1;
					Register[ALUR] = (UInt16)result;

					UpdateFlagC(result);
					UpdateFlagZ();
					UpdateFlagN();

					if (      ((Register[ALUX] & maskS) == maskS) &&
					          ((uresult & maskS) == maskS) &&
					          ((Register[ALUR] & maskS) == 0)      ||
					          ((Register[ALUX] & maskS) == 0) && 
					          ((uresult & maskS) == 0) && 
					          ((Register[ALUR] & maskS) == maskS) )
						SetFlag(PSRflag.V, 1);
					else
						SetFlag(PSRflag.V, 0);
					
					break;

				case "alur=[alux]<<<1":
					// alur<-[alux]<<<1(n, z, c)
					// left shift with carry
					result = Register[ALUX] * 2;
					Register[ALUR] = (UInt16)result;
				
					// Doubling shifts left: the old bit 15 goes into C and is dropped from ALUR by
					// the cast, so 0x8001 gives ALUR=0x0002 and C=1.
					if ((Register[ALUX] & maskS) == maskS)
						SetFlag(PSRflag.C, 1);
					else
						SetFlag(PSRflag.C, 0);
					
					UpdateFlagZ();
					UpdateFlagN();
					SetFlag(PSRflag.V, 0);
					break;

				case "alur=[alux]<<1":
					// alur<-[alux]<<1(n, z, c, v)
					// left shift without carry
					result = Register[ALUX] * 2;
					Register[ALUR] = (UInt16)result;
				
					// Result and C match the <<<1 form; only the V rule differs.
					if ((Register[ALUX] & maskS) == maskS)
						SetFlag(PSRflag.C, 1);
					else
						SetFlag(PSRflag.C, 0);
					
					UpdateFlagZ();
					UpdateFlagN();
				
					// signed arithmetic overflow occurs if and only if 
					// we're shifting a positive into a negative
					// sign bit of ALUX is positive && sign bit of ALUR is negative
					if (((Register[ALUX] & maskS) == 0) && ((Register[ALUR] & maskS) == maskS))
						SetFlag(PSRflag.V, 1);
					else
						SetFlag(PSRflag.V, 0);
					
					break;

				case "alur=[alux]>>>1":
					// alur<-[alux]>>>1(n, z, c)
					// right shift with carry
					Register[ALUR] = (UInt16)(Register[ALUX]/2);
				
					// Halving drops bit 0 into C and leaves bit 15 zero, so 0x8003 gives
					// ALUR=0x4001 and C=1.
					if ((Register[ALUX] & maskC) == maskC)
						SetFlag(PSRflag.C, 1);
					else
						SetFlag(PSRflag.C, 0);
					
					UpdateFlagZ();
					UpdateFlagN();
					SetFlag(PSRflag.V, 0);
					break;

				case "alur=[alux]>>1":
					// alur<-[alux]>>1(n, z, c)
					// right shift keeping the sign bit
					Register[ALUR] = (UInt16)(Register[ALUX]/2);
					// Adding maskS restores the sign bit that halving cleared, so 0x8003 gives
					// 0xC001 with C=1.
					if ((Register[ALUX] & maskS) == maskS)
						Register[ALUR] += maskS;
				
					if ((Register[ALUX] & maskC) == maskC)
						SetFlag(PSRflag.C, 1);
					else
						SetFlag(PSRflag.C, 0);
					
					UpdateFlagZ();
					UpdateFlagN();
					SetFlag(PSRflag.V, 0);
					break;

				case "alur=[alux]<<=1":
					// alur<-[alux]<<=1(n, z, c)
					// left rotate through carry
					result = Register[ALUX] * 2;
					Register[ALUR] = (UInt16)result;
				
					// The old bit 15 goes both into C and into bit 0 of ALUR, so 0x8001 becomes
					// 0x0003 with C=1.
					if ((Register[ALUX] & maskS) == maskS)
					{
						SetFlag(PSRflag.C, 1);
						Register[ALUR] ++;
					}
					else
						SetFlag(PSRflag.C, 0);
				
					UpdateFlagZ();
					UpdateFlagN();
					SetFlag(PSRflag.V, 0);
					break;

				case "alur=[alux]=>>1":
					// alur<-[alux]=>>1(n, z, c)
					// right rotate through carry
					Register[ALUR] = (UInt16)(Register[ALUX]/2);
				
					// The old bit 0 goes both into C and into bit 15 of ALUR, so 0x0003 becomes
					// 0x8001 with C=1.
					if ((Register[ALUX] & maskC) == maskC)
					{
						SetFlag(PSRflag.C, 1);
						Register[ALUR] += maskS;
					}
					else
						SetFlag(PSRflag.C, 0);
				
					UpdateFlagZ();
					UpdateFlagN();
					SetFlag(PSRflag.V, 0);
					break;

				// The logical forms clear V and C and derive only Z and N from ALUR.
				case "alur=[alux]&[aluy]":
					Register[ALUR] = (UInt16)(Register[ALUX] & Register[ALUY]);
					UpdateFlagZ();
					UpdateFlagN();
					SetFlag(PSRflag.V, 0);
					SetFlag(PSRflag.C, 0);
					break;

				case "alur=[alux]|[aluy]":
					Register[ALUR] = (UInt16)(Register[ALUX] | Register[ALUY]);
					UpdateFlagZ();
					UpdateFlagN();
					SetFlag(PSRflag.V, 0);
					SetFlag(PSRflag.C, 0);
					break;

				case "alur=~[alux]":
					Register[ALUR] = (UInt16)(~Register[ALUX]);
					UpdateFlagZ();
					UpdateFlagN();
					SetFlag(PSRflag.V, 0);
					SetFlag(PSRflag.C, 0);
					break;

				case "alur=[alux]+1":
					result = Register[ALUX] + 1;
					Register[ALUR] = (UInt16)result;
				
					// The only carry out is from 0xFFFF, which wraps to 0 with C=1 and Z=1. V is
					// set only for 0x7FFF becoming 0x8000.
					UpdateFlagC(result);
					UpdateFlagZ();
					UpdateFlagN();
					if (((Register[ALUX] & maskS) != maskS) && ((Register[ALUR] & maskS) == maskS))
						SetFlag(PSRflag.V, 1);
					else
						SetFlag(PSRflag.V, 0);
					
					break;

				case "alur=[alux]-1":
					// Adding 0xFFFF subtracts 1 in 16 bits, so C=1 for every ALUX except 0, which
					// gives 0xFFFF with C=0. V is set only for 0x8000 becoming 0x7FFF.
					result = Register[ALUX] + 0xFFFF;
					Register[ALUR] = (UInt16)result;
				
					UpdateFlagC(result);
					UpdateFlagZ();
					UpdateFlagN();
					if (((Register[ALUX] & maskS) == maskS) && ((Register[ALUR] & maskS) != maskS))
						SetFlag(PSRflag.V, 1);
					else
						SetFlag(PSRflag.V, 0);
					
					break;

				case "halt":
					running = false;
					break;

				case "psr(i)=1":
					SetFlag(PSRflag.I, 1);
					break;

				case "psr(i)=0":
					SetFlag(PSRflag.I, 0);
					break;

				case "psr(e)=1":
					SetFlag(PSRflag.E, 1);
					break;

				case "psr(e)=0":
					SetFlag(PSRflag.E, 0);
					break;

				case "psr(s)=1":
					SetFlag(PSRflag.S, 1);
					break;

				case "psr(s)=0":
					SetFlag(PSRflag.S, 0);
					break;

					// move constant into CU
				case "cu<-[ir(opcode)]":
					// CU takes the high byte of IR_CMD: 0x1234 gives 0x12, which RunExecuteCycle
					// then uses as the opcode.
					Register[CU] = (UInt16)(Register[IR_CMD] / 256);
					break;

					// main memory
				case "m[mar]<-[mdr]":
					// MAR supplies the address for both memory forms, so it must be loaded before
					// either runs.
					mem.Write(Register[MAR], Register[MDR]);
					break;

				case "mdr<-[m[mar]]":
					Register[MDR] =  mem.Read(Register[MAR]);
					break;

				case "pc<-[inc]":
					Register[PC] = Register[INC];
					break;

				case "inc<-[pc]":
					// The cast wraps 0xFFFF to 0; PC changes only when a later "pc<-[inc]" copies
					// INC back.
					Register[INC] = (UInt16)(Register[PC] + 1);
					break;

				case "nop":
					// do nothing at all
					break;

				default:

					// these instructions require parsing when they
					// don't match any of the previous item
					separator = new String[] {"<-"};
					// Any other text must read "dest<-[src]". Splitting on "<-", then "[", then
					// "]" yields the two names, so "d3<-[mdr]" gives todest "d3" and fromget
					// "mdr". Text that does not split this way leaves fromget empty, and that is
					// rejected as an illegal source.
					src = sended.Split(separator, System.StringSplitOptions.None);

					if (src.Length == 2)
					{
						todest = src[0];

						separator = new String[] {"["};
						dest = src[1].Split(separator, System.StringSplitOptions.None);

						if (dest.Length == 2)
						{
							separator = new String[] {"]"};
							dest = dest[1].Split(separator, System.StringSplitOptions.None);

							if (dest.Length == 2)
								fromget = dest[0];
						}
					}

					switch (fromget)
					{
						case "d0":
							getregister = Register[D0];
							break;

						case "d1":
							getregister = Register[D1];
							break;

						case "d2":
							getregister = Register[D2];
							break;

						case "d3":
							getregister = Register[D3];
							break;

						case "d4":
							getregister = Register[D4];
							break;

						case "d5":
							getregister = Register[D5];
							break;

						case "d6":
							getregister = Register[D6];
							break;

						case "d7":
							getregister = Register[D7];
							break;

						case "mar":
							getregister = Register[MAR];
							break;

						case "mdr":
							getregister = Register[MDR];
							break;

						case "alux":
							getregister = Register[ALUX];
							break;

						case "aluy":
							getregister = Register[ALUY];
							break;

						case "alur":
							getregister = Register[ALUR];
							break;

						case "usp":
							getregister = Register[USP];
							break;

						case "ssp":
							getregister = Register[SSP];
							break;

						case "ir(operand)":
							getregister = Register[IR_OPERAND];
							break;

						case "pc":
							getregister = Register[PC];
							break;

						case "psr":
							getregister = Register[PSR];
							break;

						case "ir(cmd)":
							getregister = Register[IR_CMD];
							break;

						case "ir(r1)":
							// ir(r1) picks the register indexed by IR_CMD's low nibble, and ir(r0)
							// the register indexed by the next nibble. So IR_CMD 0x0123 gives D2
							// for r0 and D3 for r1; a nibble can reach any index from 0 to 15.
							reg = (Register[IR_CMD] & 0x0F);
							getregister = Register[reg];
							break;

						case "ir(r0)":
							reg = (Register[IR_CMD] & 0xF0);
							reg /= 16;
							getregister = Register[reg];
							break;

						case "jumpers(intbase)":
							getregister = interruptBase;
							break;

						case "psr(intvec)":
							// psr(intvec) reads or writes the three vector bits of PSR through the
							// Vector property.
							getregister = Vector;
							break;

						default:
							rejectiongetreg = true;
							break;
					}

					// This break leaves the outer switch, so no destination is written after an
					// unknown source.
					if (rejectiongetreg)
					{
						messageList.AddError("illegal src [" + fromget + "]");
						break;
					}

					switch (todest)
					{
						case "d0":
							Register[D0] = getregister;
							break;

						case "d1":
							Register[D1] = getregister;
							break;

						case "d2":
							Register[D2] = getregister;
							break;

						case "d3":
							Register[D3] = getregister;
							break;

						case "d4":
							Register[D4] = getregister;
							break;

						case "d5":
							Register[D5] = getregister;
							break;

						case "d6":
							Register[D6] = getregister;
							break;

						case "d7":
							Register[D7] = getregister;
							break;

						case "mar":
							Register[MAR] = getregister;
							break;

						case "mdr":
							Register[MDR] = getregister;
							break;

						case "alux":
							Register[ALUX] = getregister;
							break;

						case "aluy":
							Register[ALUY] = getregister;
							break;

						case "alur":
							Register[ALUR] = getregister;
							break;

						case "usp":
							Register[USP] = getregister;
							break;

						case "ssp":
							Register[SSP] = getregister;
							break;

						case "ir(operand)":
							Register[IR_OPERAND] = getregister;
							break;

						case "pc":
							Register[PC] = getregister;
							break;

						case "psr":
							Register[PSR] = getregister;
							break;

						case "ir(cmd)":
							Register[IR_CMD] = getregister;
							break;

						case "ir(r1)":
							reg = (Register[IR_CMD] & 0x0F);
							Register[reg] = getregister;
							break;       

						case "ir(r0)":
							reg = (Register[IR_CMD] & 0xF0);
							reg /= 16;
							Register[reg] = getregister;
							break;       

						case "psr(intvec)":
							Vector = getregister;
							break;

						default:
							rejectiondestreg = true;
							break;
					}

					if (rejectiondestreg)
						messageList.AddError("illegal dest [" + todest + "]");
					break;
			}
			return outcome;
		}

		/// <summary>
		/// Runs the firmware's sequence for the opcode in order and stops early when a step returns
		/// 1; an empty sequence does nothing.
		/// </summary>
		public void RunMicroInstructionSet(UInt16 opcode, ref Memory Memory)
		{
			ArrayList instructionset  = new ArrayList();
			Int32 outcome             = 0;

			instructionset = firmware.getMicroInstructions(opcode);
			
			if (instructionset.Count > 0)
			{
				foreach(String code in instructionset)
				{
					outcome = RunSingleMicroInstruction(code, ref Memory);
					if (outcome == 1)
						break;
				}
			}
		}

		public void RunInterruptCycle(ref Memory Memory)
		{
			RunMicroInstructionSet(INTERRUPT, ref Memory);
		}

		public void RunFetchCycle(ref Memory Memory)
		{
			// run a fetch cycle
			RunMicroInstructionSet(FETCH, ref Memory);
		}

		/// <summary>
		/// Uses CU modulo 256 as the opcode key, so execution never selects the FETCH or INTERRUPT
		/// sequences above 0xFF.
		/// </summary>
		public void RunExecuteCycle(ref Memory Memory)
		{
			// run an execute cycle
			UInt16 opcode = (UInt16)(Register[CU] % 256);
			RunMicroInstructionSet(opcode, ref Memory);
		}

		public void RunFetchExecuteCycle(ref Memory Memory)
		{
            UInt16 newVector = 0;

			RunFetchCycle(ref Memory);
			RunExecuteCycle(ref Memory);
			
			// if interrupts are enabled and
			// vector is 7, run an interrupt cycle
			if (GetFlag(PSRflag.I) == 1 && Vector == 7)
			{
				RunInterruptCycle(ref Memory);
			}
			else
			
				// the check interrupt will now be at the
				// end of each fetch/execute cycle
			
				// if interrupts are enabled and the machine
				// allows external interrupts, run an interrupt cycle
				if (GetFlag(PSRflag.I) == 1 && GetFlag(PSRflag.E) == 1)
				{
					RunInterruptCycle(ref Memory);
				}
				else
				
					// if external interrupts aren't allowed, do nothing
					// if no interrupt raised, do nothing
				
					if (GetFlag(PSRflag.E) == 1 && Memory.ioChip.Installed && Memory.clockChip.InterruptRaised(ref newVector))
					{
						this.Vector = newVector;
						this.SetFlag(PSRflag.I, 1);
					}
		}

		/// <summary>
		/// Returns a header line, then one line for each opcode 0 to 255 that has a non-empty
		/// mnemonic: two lowercase hex digits, the mnemonic padded to 20 columns, then the
		/// description. The 257 slots fit the header plus all 256 opcodes. With no mnemonics an
		/// error is logged and only the header is returned.
		/// </summary>
		public String[] GetInstructionSetDetails()
		{
			String[] messages = new String[257];
			int messagecount  = 0;
			Boolean valid     = false;
			String message    = "";
			String mess       = "";

			message = "Loaded microcodes";
			messages[messagecount] = message;
			messagecount ++;

			UInt16 i;
			for (i = 0; i < 256; i ++)
			{
				if (!firmware.getMnemonic(i).Equals("", StringComparison.CurrentCultureIgnoreCase))
				{
					valid = true;
					message = i.ToString("X").PadLeft(2, '0').ToLower() + " " + firmware.getMnemonic(i).PadRight(20, ' ');
					message += firmware.getDescription(i);
					messages[messagecount] = message;
					messagecount ++;
				}
			}

			if (!valid)
			{
				mess = "No instruction set loaded";
				messageList.AddError(mess);
			}

			// and return the contents
			String[] messlist = new String[messagecount];
			for (i = 0; i < messagecount; i ++)
				messlist[i] = messages[i];
			return messlist;
		}

		public String[] OpcodeDetails(UInt16 opcode)
		{
			int i             = 0;
			// Three header lines come before the micro-instructions, so the array size is their
			// count plus 3.
			int mpc           = (firmware.getMicroInstructions(opcode).Count + 3);
			String[] lines    = new String[mpc];

			lines[i] = "Opcode " + opcode.ToString("X").PadLeft(2, '0').ToLower();
			i++;

			lines[i] = "Mnemonic \"" + firmware.getMnemonic(opcode) + "\"";
			i++;

			lines[i] = "Description \"" + firmware.getDescription(opcode) + "\"";
			i++;

			foreach(String deets in firmware.getMicroInstructions(opcode))
			{
				lines[i] = deets;
				i ++;
			}
			return lines;
		}

		/// <summary>
		/// Same layout as OpcodeDetails, but lists the firmware's raw micro-instruction strings.
		/// </summary>
		public String[] OpcodeRawDetails(UInt16 opcode)
		{
			int i             = 0;
			int mpc           = (firmware.getRawMicroInstructions(opcode).Count + 3);
			String[] lines    = new String[mpc];

			lines[i] = "Opcode " + opcode.ToString("X").PadLeft(2, '0').ToLower();
			i++;

			lines[i] = "Mnemonic \"" + firmware.getMnemonic(opcode) + "\"";
			i++;

			lines[i] = "Description \"" + firmware.getDescription(opcode) + "\"";
			i++;

			foreach(String deets in firmware.getRawMicroInstructions(opcode))
			{
				lines[i] = deets;
				i ++;
			}
			return lines;
		}

		public ArrayList OpcodeMicroInstructions(UInt16 i)
		{
			return firmware.getMicroInstructions(i);
		}

		public UInt16 MicromemoryLimit
		{
			get
			{
				return firmware.Limit;
			}
		}

		public void Wipe()
		{
			firmware.clearAllOpcodes();
		}

		// set register to 0
		public void HardReset()
		{
			// Zeroing PSR also clears every flag and the interrupt vector; firmware contents and
			// interruptBase are kept.
			for(int i = 0; i < REGISTERSIZE; i ++)
				Register[i] = 0;
			machinecycles = 0;
			running = false;
		}

		// turn CPU off
		public void SoftReset()
		{
			running = false;
		}

		/// <summary>
		/// The CPURegister value is cast and used directly as the Register index. A CU value above
		/// 0xFF is reported and not stored.
		/// </summary>
		public void SetRegister(CPURegister r, UInt16 value)
		{
			String message = "";
			// get the CU band and set an error if it is out of bounds
			if (r == CPURegister.CU&& value > 0xFF)
			{
				message = "Number format invalid";
				messageList.AddError(message);
				return;
			}
			Register[(int)r] = value;
		}

		public UInt16 GetRegister(CPURegister r)
		{
			return Register[(int)r];
		}

		public String GetRegister(CPURegister r, Base b)
		{
			String s = "";
			// CU is only a byte value, others are UInt16
			if (r == CPURegister.CU)
				s = supportMethods.FormatUshort(Register[(int)r], b, 2);
			else
				s = supportMethods.FormatUshort(Register[(int)r], b);
			return s;
		}

		/// <summary>
		/// Returns 1 if the masked PSR bit is set, else 0. A flag value not listed leaves the mask
		/// 0 and so yields 0.
		/// </summary>
		public UInt16 GetFlag(PSRflag f)
		{
			UInt16 state = 0;
			UInt16 flag = 0;
			// call the PSR by name
			switch (f)
			{
				case PSRflag.V:
					flag = maskV;
					break;

				case PSRflag.N:
					flag = maskN;
					break;

				case PSRflag.Z:
					flag = maskZ;
					break;

				case PSRflag.C:
					flag = maskC;
					break;

				case PSRflag.I:
					flag = maskI;
					break;

				case PSRflag.E:
					flag = maskE;
					break;

				case PSRflag.S:
					flag = maskS;
					break;
			}
			if ((Register[PSR] & flag) == 0)
				state = 0;
			else
				state = 1;

			return state;
		}

		/// <summary>
		/// Values other than 0 or 1 are reported, and PSR is left unchanged. Clearing ANDs with the
		/// inverted mask and setting ORs the mask in, so only that one bit changes.
		/// </summary>
		public void SetFlag(PSRflag f, UInt16 value)
		{
			String message = "";
			// allow only (0, 1)
			if ((value != 0) && (value != 1))
			{
				message = "Number format invalid";
				messageList.AddError(message);
				return;
			}

			UInt16 bit = 0;
			// check if we're talking possible PSR flags
			// or control bits
			// set the PSR
			switch (f)
			{
				case PSRflag.V:
					bit = maskV;
					break;

				case PSRflag.N:
					bit = maskN;
					break;

				case PSRflag.Z:
					bit = maskZ;
					break;

				case PSRflag.C:
					bit = maskC;
					break;

				case PSRflag.I:
					bit = maskI;
					break;

				case PSRflag.E:
					bit = maskE;
					break;
				
				case PSRflag.S:
					bit = maskS;
					break;
			}

			if (value == 0)
				Register[PSR] &= (UInt16)~bit;
			else
				Register[PSR] |= bit;
		}

		public Boolean IsRunning
		{
			get
			{
				return running;
			}
		}

		/// <summary>
		/// Only sets running; HardReset, SoftReset and the "halt" and "illegal" micro-instructions
		/// clear it.
		/// </summary>
		public void Start()
		{
			running = true;
		}

		/// <summary>
		/// The vector is PSR bits 10, 9 and 8 read as a three-bit number. The setter takes 0 to 7
		/// and sets each bit by repeated division: 5 sets bit 10 (5/4=1), clears bit 9 ((5%4)/2=0)
		/// and sets bit 8. Other values are reported, and PSR stays as it was.
		/// </summary>
		public UInt16 Vector
		{
			get
			{
				UInt16 vector = 0;
				UInt16 v1 = 0;
				UInt16 v2 = 0;
				UInt16 v3 = 0;
				if ((Register[PSR] & maskv3) == maskv3)
					v3 = 1;
				if ((Register[PSR] & maskv2) == maskv2)
					v2 = 1;
				if ((Register[PSR] & maskv1) == maskv1)
					v1 = 1;
				vector = (UInt16)(4*v3 + 2*v2 + 1*v1);
				return vector;
			}
			set
			{
				String message = "";
				UInt16 vnum    = value;
				int intermed   = 0;
				int newControlBits = 0;
				if ((vnum >= 0) && (vnum <= 7))
				{
					intermed = vnum/4;
					if (intermed == 1)
						newControlBits = Register[PSR] | maskv3;
					else
						newControlBits = Register[PSR] & ~maskv3;
					Register[PSR] = (UInt16)newControlBits;

					intermed = vnum%4;
					vnum = (UInt16)intermed;
					intermed = vnum/2;
					if (intermed == 1)
						newControlBits = Register[PSR] | maskv2;
					else
						newControlBits = Register[PSR] & ~maskv2;
					Register[PSR] = (UInt16)newControlBits;

					intermed = vnum%2;
					vnum = (UInt16)intermed;
					intermed = vnum/1;
					if (intermed == 1)
						newControlBits = Register[PSR] | maskv1;
					else
						newControlBits = Register[PSR] & ~maskv1;
					Register[PSR] = (UInt16)newControlBits;
				}
				else
				{
					message = "Number format invalid";
					messageList.AddError(message);
				}
			}
		}
        
		public String Version
		{
			get
			{
				return CPU_VER;
			}
		}

		public UInt64 MachineCycles
		{
			get
			{
				return machinecycles;
			}
			set
			{
				machinecycles = value;
			}
		}

		public UInt16 InterruptBase
		{
			get
			{
				return interruptBase;
			}
			set
			{
				interruptBase = value;
			}
		}

		/// <summary>
		/// Z and N read ALUR, so each ALU case must write ALUR before calling them.
		/// </summary>
		private void UpdateFlagZ()
		{
			if (Register[ALUR] == 0x0)
				SetFlag(PSRflag.Z, 1);
			else
				SetFlag(PSRflag.Z, 0);
		}

		private void UpdateFlagN()
		{
			if ((Register[ALUR] & maskS) == maskS)
				SetFlag(PSRflag.N, 1);
			else
				SetFlag(PSRflag.N, 0);
		}

		/// <summary>
		/// C takes bit 16 of the unmasked int result, which is the carry out of a 16-bit sum:
		/// 0xFFFF + 1 = 0x10000 gives C=1.
		/// </summary>
		private void UpdateFlagC(Int32 i)
		{
			if ((i & 0x10000) == 0x10000)
				SetFlag(PSRflag.C, 1);
			else
				SetFlag(PSRflag.C, 0);
		}
	}
}
