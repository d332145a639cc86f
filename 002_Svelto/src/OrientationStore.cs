/*
 * Keeps one state per int key and packs the states into a compact binary form. StoreOrientation
 * copies fields from an InputStatePacket into an OrientationState under packet.Mode; Serialize
 * writes a count byte, then one key byte and one flag byte per entry, and Deserialize reads the
 * same layout back. Each state fits in one byte: four booleans as bits and only the sign of each
 * rotation, so magnitudes are lost, e.g. a rotationX of 0.3 comes back as 1.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class OrientationStore : ByteSerializable
{
    public Dictionary<int, OrientationStore.OrientationState> Orientations = new Dictionary<int, OrientationStore.OrientationState>();

    public OrientationStore()
    {
    }

    public OrientationStore(byte[] data)
      : base(data)
    {
    }

    public void StoreOrientation(InputStatePacket packet)
    {
        // The constructor is positional: MinDistance, MaxDistance, IsEnabled, IsLocked, IsVisible
        // and Flag land in rotationX, rotationY, isVisible, isActive, isSelected and isMirrored in
        // that order. An existing entry for the same Mode is replaced.
        this.Orientations[packet.Mode] = new OrientationStore.OrientationState(packet.Inputs.MinDistance, packet.Inputs.MaxDistance, packet.Inputs.IsEnabled, packet.Inputs.IsLocked, packet.Inputs.IsVisible, packet.Modifiers.Flag);
    }

    public override byte[] Serialize()
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter binaryWriter = new BinaryWriter((Stream)memoryStream))
            {
                // Count and keys are written as single bytes, so they round-trip only for up to
                // 255 entries and keys 0 to 255; larger values keep just their low 8 bits.
                binaryWriter.Write((byte)this.Orientations.Count);
                foreach (KeyValuePair<int, OrientationStore.OrientationState> keyValuePair in this.Orientations)
                {
                    binaryWriter.Write((byte)keyValuePair.Key);
                    binaryWriter.Write(this.EncodeFlags(keyValuePair.Value));
                }
                return memoryStream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            using (BinaryReader binaryReader = new BinaryReader((Stream)memoryStream))
            {
                // Entries are merged into the current dictionary without clearing it, and a
                // repeated key overwrites the earlier one.
                int count = (int)binaryReader.ReadByte();
                for (int index = 0; index < count; ++index)
                {
                    int key = (int)binaryReader.ReadByte();
                    this.Orientations[key] = this.DecodeFlags(binaryReader.ReadByte(), key);
                }
            }
        }
    }

    /// <summary>
    /// Bits: 1 visible, 2 active, 4 mirrored, 8 selected, 16/32 rotationX positive/negative, 64/128
    /// rotationY positive/negative; a zero rotation sets neither bit. Example: visible, selected
    /// and rotationY -2 give 1 + 8 + 128 = 137.
    /// </summary>
    private byte EncodeFlags(OrientationStore.OrientationState state)
    {
        byte flags = 0;
        if (state.isVisible)
            flags |= (byte)1;
        if (state.isActive)
            flags |= (byte)2;
        if (state.isMirrored)
            flags |= (byte)4;
        if (state.isSelected)
            flags |= (byte)8;
        if ((double)state.rotationX > 0.0)
            flags |= (byte)16;
        else if ((double)state.rotationX < 0.0)
            flags |= (byte)32;
        if ((double)state.rotationY > 0.0)
            flags |= (byte)64;
        else if ((double)state.rotationY < 0.0)
            flags |= (byte)128;
        return flags;
    }

    private OrientationStore.OrientationState DecodeFlags(byte flags, int id)
    {
        OrientationStore.OrientationState state = new OrientationStore.OrientationState();
        if (((int)flags & 1) != 0)
            state.isVisible = true;
        if (((int)flags & 2) != 0)
            state.isActive = true;
        if (((int)flags & 4) != 0)
            state.isMirrored = true;
        if (((int)flags & 8) != 0)
            state.isSelected = true;
        // If both sign bits were set, the positive one would win; the encoder never sets both.
        if (((int)flags & 16) != 0)
            state.rotationX = 1f;
        else if (((int)flags & 32) != 0)
            state.rotationX = -1f;
        if (((int)flags & 64) != 0)
            state.rotationY = 1f;
        else if (((int)flags & 128) != 0)
            state.rotationY = -1f;
        return state;
    }

    public sealed class OrientationState
    {
        public float rotationX;

        public float rotationY;

        public bool isVisible;

        public bool isActive;

        public bool isSelected;

        public bool isMirrored;

        public OrientationState()
        {
        }

        public OrientationState(float rotationX, float rotationY, bool isVisible, bool isActive, bool isSelected, bool isMirrored)
        {
            this.rotationX = rotationX;
            this.rotationY = rotationY;
            this.isVisible = isVisible;
            this.isActive = isActive;
            this.isSelected = isSelected;
            this.isMirrored = isMirrored;
        }
    }
}
