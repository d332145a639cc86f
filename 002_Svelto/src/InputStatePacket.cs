/*
 * Two-byte wire form of an input state: one byte for Mode and one byte of flags packed from
 * CubeOptions and FlagHolder. Serialize and Deserialize undo each other only for what is kept: the
 * booleans survive, the distances keep only their sign, and Mode keeps its low 8 bits.
 */
using System.IO;

internal sealed class InputStatePacket : ByteSerializable {
    public int Mode;
    public CubeOptions Inputs;
    public FlagHolder Modifiers;
    public InputStatePacket(byte[] data) : base(data) {
    }
    public InputStatePacket(int mode, CubeOptions inputs, FlagHolder modifiers) {
        Mode = mode;
        Inputs = inputs;
        Modifiers = modifiers;
    }
    /// <summary>
    /// Leaves Mode at its default of 0.
    /// </summary>
    public InputStatePacket(CubeOptions inputs, FlagHolder modifiers) {
        Inputs = inputs;
        Modifiers = modifiers;
    }
    public override byte[] Serialize() {
        using (MemoryStream a = new MemoryStream()) {
            using (BinaryWriter b = new BinaryWriter(a)) {
                // Truncated to a byte, so a Mode of 300 is sent as 44.
                b.Write((byte)Mode);
                b.Write(PackFlags());
                return a.ToArray();
            }
        }
    }
    public override void Deserialize(byte[] data) {
        using (MemoryStream memoryStream = new MemoryStream(data)) {
            using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
                Mode = binaryReader.ReadByte();
                UnpackFlags(binaryReader.ReadByte());
            }
        }
    }
    private byte PackFlags() {
        byte b = 0;
        if (Inputs.IsEnabled) {
            b |= 0x1;
        }
        if (Inputs.IsLocked) {
            b |= 0x2;
        }
        if (Modifiers.Flag) {
            b |= 0x4;
        }
        if (Inputs.IsVisible) {
            b |= 0x8;
        }
        // Only the sign is encoded, and zero sets neither bit. Example: MinDistance 3.5 and
        // MaxDistance -2 set 0x10 and 0x80, which read back as 1 and -1.
        if (Inputs.MinDistance > 0f) {
            b |= 0x10;
        } else if (Inputs.MinDistance < 0f) {
            b |= 0x20;
        }
        if (Inputs.MaxDistance > 0f) {
            b |= 0x40;
        } else if (Inputs.MaxDistance < 0f) {
            b |= 0x80;
        }
        return b;
    }
    private void UnpackFlags(byte flags) {
        // Fresh objects are created so fields whose bits are clear keep the defaults of a new
        // instance rather than earlier values.
        Inputs = new CubeOptions();
        Modifiers = new FlagHolder();
        if ((flags & 0x1) != 0) {
            Inputs.IsEnabled = true;
        }
        if ((flags & 0x2) != 0) {
            Inputs.IsLocked = true;
        }
        if ((flags & 0x4) != 0) {
            Modifiers.Flag = true;
        }
        if ((flags & 0x8) != 0) {
            Inputs.IsVisible = true;
        }
        if ((flags & 0x10) != 0) {
            Inputs.MinDistance = 1f;
        } else if ((flags & 0x20) != 0) {
            Inputs.MinDistance = -1f;
        }
        if ((flags & 0x40) != 0) {
            Inputs.MaxDistance = 1f;
        } else if ((flags & 0x80) != 0) {
            Inputs.MaxDistance = -1f;
        }
    }
}
