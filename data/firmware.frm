* Brararex instruction set, V0.1
* Every instruction is two words: the opcode word, then the operand word.
* Opcode word: opcode in the high byte, first register in bits 7-4,
* second register in bits 3-0 (D0-D7 = 0-7, USP = 8, SSP = 9).
* Only arithmetic, logic and shift instructions change V, N, Z and C.

opcode fetch
mnemonic "FETCH"
description "Fetch the opcode word and the operand word, PC advanced by two"
mar<-[pc]             * address of the opcode word
mdr<-[m[mar]]
ir(cmd)<-[mdr]
inc<-[pc]
pc<-[inc]
mar<-[pc]             * address of the operand word
mdr<-[m[mar]]
ir(operand)<-[mdr]
inc<-[pc]
pc<-[inc]
cu<-[ir(opcode)]

opcode interrupt
mnemonic "INTERRUPT"
description "Clear I, push PSR then PC on the SSP stack, PC <- M[InterruptBase + vector]"
psr(i)=0
aluy<-[psr]           * ALUy keeps PSR while the stack pointer moves
alux<-[ssp]
alur=[alux]-1
ssp<-[alur]
mar<-[ssp]
mdr<-[aluy]
m[mar]<-[mdr]         * PSR pushed
alux<-[ssp]
alur=[alux]-1
ssp<-[alur]
mar<-[ssp]
mdr<-[pc]
m[mar]<-[mdr]         * PC pushed
mdr<-[aluy]           * MDR keeps PSR while the vector address is made
alux<-[jumpers(intbase)]
aluy<-[psr(intvec)]
alur=[alux]+[aluy]
mar<-[alur]
psr<-[mdr]            * flags as they were
mdr<-[m[mar]]
pc<-[mdr]

opcode $00
mnemonic "HALT"
description "Stop the processor"
halt

opcode $01
mnemonic "NOP"
description "Do nothing"
nop

opcode $02
mnemonic "MOVE #data,R"
description "R <- data"
ir(r0)<-[ir(operand)]

opcode $03
mnemonic "MOVE addr,R"
description "R <- M[addr]"
mar<-[ir(operand)]
mdr<-[m[mar]]
ir(r0)<-[mdr]

opcode $04
mnemonic "MOVE R,addr"
description "M[addr] <- R"
mar<-[ir(operand)]
mdr<-[ir(r0)]
m[mar]<-[mdr]

opcode $05
mnemonic "MOVE R,R"
description "Second R <- first R"
ir(r1)<-[ir(r0)]

opcode $06
mnemonic "MOVE (R),R"
description "Second R <- M[first R]"
mar<-[ir(r0)]
mdr<-[m[mar]]
ir(r1)<-[mdr]

opcode $07
mnemonic "JMP addr"
description "PC <- addr"
pc<-[ir(operand)]

opcode $08
mnemonic "MOVE R,(R)"
description "M[second R] <- first R"
mar<-[ir(r1)]
mdr<-[ir(r0)]
m[mar]<-[mdr]

opcode $09
mnemonic "JSR addr"
description "USP <- USP-1, M[USP] <- PC, PC <- addr"
mdr<-[psr]            * MDR keeps PSR while USP moves
alux<-[usp]
alur=[alux]-1
usp<-[alur]
psr<-[mdr]
mar<-[usp]
mdr<-[pc]
m[mar]<-[mdr]
pc<-[ir(operand)]

opcode $0A
mnemonic "RTS"
description "PC <- M[USP], USP <- USP+1"
mar<-[usp]
mdr<-[m[mar]]
pc<-[mdr]
mdr<-[psr]            * MDR keeps PSR while USP moves
alux<-[usp]
alur=[alux]+1
usp<-[alur]
psr<-[mdr]

opcode $0B
mnemonic "RTI"
description "PC <- M[SSP], SSP+1, PSR <- M[SSP], SSP+1"
mar<-[ssp]
mdr<-[m[mar]]
pc<-[mdr]
alux<-[ssp]
alur=[alux]+1
ssp<-[alur]
mar<-[ssp]
alux<-[ssp]
alur=[alux]+1
ssp<-[alur]
mdr<-[m[mar]]
psr<-[mdr]            * PSR last, as the interrupt cycle pushed it

opcode $0C
mnemonic "EI"
description "E <- 1, clock interrupts allowed"
psr(e)=1

opcode $0D
mnemonic "DI"
description "E <- 0, clock interrupts refused"
psr(e)=0

opcode $10
mnemonic "ADD R,R"
description "Second R <- second R + first R"
alux<-[ir(r1)]
aluy<-[ir(r0)]
alur=[alux]+[aluy]
ir(r1)<-[alur]

opcode $11
mnemonic "ADD #data,R"
description "R <- R + data"
alux<-[ir(r0)]
aluy<-[ir(operand)]
alur=[alux]+[aluy]
ir(r0)<-[alur]

opcode $12
mnemonic "ADDC R,R"
description "Second R <- second R + first R + C"
alux<-[ir(r1)]
aluy<-[ir(r0)]
alur=[alux]+[aluy]+[psr(c)]
ir(r1)<-[alur]

opcode $13
mnemonic "SUB R,R"
description "Second R <- second R - first R"
alux<-[ir(r1)]
aluy<-[ir(r0)]
alur=[alux]-[aluy]
ir(r1)<-[alur]

opcode $14
mnemonic "SUB #data,R"
description "R <- R - data"
alux<-[ir(r0)]
aluy<-[ir(operand)]
alur=[alux]-[aluy]
ir(r0)<-[alur]

opcode $15
mnemonic "CMP R,R"
description "Flags of second R - first R"
alux<-[ir(r1)]
aluy<-[ir(r0)]
alur=[alux]-[aluy]

opcode $16
mnemonic "CMP #data,R"
description "Flags of R - data"
alux<-[ir(r0)]
aluy<-[ir(operand)]
alur=[alux]-[aluy]

opcode $17
mnemonic "AND R,R"
description "Second R <- second R AND first R"
alux<-[ir(r1)]
aluy<-[ir(r0)]
alur=[alux]&[aluy]
ir(r1)<-[alur]

opcode $18
mnemonic "AND #data,R"
description "R <- R AND data"
alux<-[ir(r0)]
aluy<-[ir(operand)]
alur=[alux]&[aluy]
ir(r0)<-[alur]

opcode $19
mnemonic "OR R,R"
description "Second R <- second R OR first R"
alux<-[ir(r1)]
aluy<-[ir(r0)]
alur=[alux]|[aluy]
ir(r1)<-[alur]

opcode $1A
mnemonic "OR #data,R"
description "R <- R OR data"
alux<-[ir(r0)]
aluy<-[ir(operand)]
alur=[alux]|[aluy]
ir(r0)<-[alur]

opcode $1B
mnemonic "NOT R"
description "R <- NOT R"
alux<-[ir(r0)]
alur=~[alux]
ir(r0)<-[alur]

opcode $1C
mnemonic "INC R"
description "R <- R + 1"
alux<-[ir(r0)]
alur=[alux]+1
ir(r0)<-[alur]

opcode $1D
mnemonic "DEC R"
description "R <- R - 1"
alux<-[ir(r0)]
alur=[alux]-1
ir(r0)<-[alur]

opcode $1E
mnemonic "ASL R"
description "Arithmetic shift left, bit 15 to C"
alux<-[ir(r0)]
alur=[alux]<<1
ir(r0)<-[alur]

opcode $1F
mnemonic "LSL R"
description "Logical shift left, bit 15 to C"
alux<-[ir(r0)]
alur=[alux]<<<1
ir(r0)<-[alur]

opcode $20
mnemonic "ASR R"
description "Arithmetic shift right, sign kept, bit 0 to C"
alux<-[ir(r0)]
alur=[alux]>>1
ir(r0)<-[alur]

opcode $21
mnemonic "LSR R"
description "Logical shift right, 0 in, bit 0 to C"
alux<-[ir(r0)]
alur=[alux]>>>1
ir(r0)<-[alur]

opcode $22
mnemonic "ROL R"
description "Rotate left, bit 15 to C and bit 0"
alux<-[ir(r0)]
alur=[alux]<<=1
ir(r0)<-[alur]

opcode $23
mnemonic "ROR R"
description "Rotate right, bit 0 to C and bit 15"
alux<-[ir(r0)]
alur=[alux]=>>1
ir(r0)<-[alur]

opcode $30
mnemonic "BRA dis"
description "Branch always, PC <- PC + dis"
mdr<-[psr]            * MDR keeps PSR while PC moves
alux<-[pc]
aluy<-[ir(operand)]
alur=[alux]+[aluy]
pc<-[alur]
psr<-[mdr]

opcode $31
mnemonic "BEQ dis"
description "Branch if Z = 1, PC <- PC + dis"
if(psr(z)==1)
mdr<-[psr]            * MDR keeps PSR while PC moves
alux<-[pc]
aluy<-[ir(operand)]
alur=[alux]+[aluy]
pc<-[alur]
psr<-[mdr]

opcode $32
mnemonic "BNE dis"
description "Branch if Z = 0, PC <- PC + dis"
if(psr(z)==0)
mdr<-[psr]            * MDR keeps PSR while PC moves
alux<-[pc]
aluy<-[ir(operand)]
alur=[alux]+[aluy]
pc<-[alur]
psr<-[mdr]

opcode $33
mnemonic "BCS dis"
description "Branch if C = 1, PC <- PC + dis"
if(psr(c)==1)
mdr<-[psr]            * MDR keeps PSR while PC moves
alux<-[pc]
aluy<-[ir(operand)]
alur=[alux]+[aluy]
pc<-[alur]
psr<-[mdr]

opcode $34
mnemonic "BCC dis"
description "Branch if C = 0, PC <- PC + dis"
if(psr(c)==0)
mdr<-[psr]            * MDR keeps PSR while PC moves
alux<-[pc]
aluy<-[ir(operand)]
alur=[alux]+[aluy]
pc<-[alur]
psr<-[mdr]

opcode $35
mnemonic "BMI dis"
description "Branch if N = 1, PC <- PC + dis"
if(psr(n)==1)
mdr<-[psr]            * MDR keeps PSR while PC moves
alux<-[pc]
aluy<-[ir(operand)]
alur=[alux]+[aluy]
pc<-[alur]
psr<-[mdr]

opcode $36
mnemonic "BPL dis"
description "Branch if N = 0, PC <- PC + dis"
if(psr(n)==0)
mdr<-[psr]            * MDR keeps PSR while PC moves
alux<-[pc]
aluy<-[ir(operand)]
alur=[alux]+[aluy]
pc<-[alur]
psr<-[mdr]

opcode $37
mnemonic "BVS dis"
description "Branch if V = 1, PC <- PC + dis"
if(psr(v)==1)
mdr<-[psr]            * MDR keeps PSR while PC moves
alux<-[pc]
aluy<-[ir(operand)]
alur=[alux]+[aluy]
pc<-[alur]
psr<-[mdr]

opcode $38
mnemonic "BVC dis"
description "Branch if V = 0, PC <- PC + dis"
if(psr(v)==0)
mdr<-[psr]            * MDR keeps PSR while PC moves
alux<-[pc]
aluy<-[ir(operand)]
alur=[alux]+[aluy]
pc<-[alur]
psr<-[mdr]
