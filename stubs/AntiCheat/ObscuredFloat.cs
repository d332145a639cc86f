/*
 * Stands in for CodeStage Anti-Cheat's ObscuredFloat: holds a plain float and converts to and from
 * float implicitly, so arithmetic and comparisons run on float. Encrypt/Decrypt (used by the
 * project's ObscuredVector3) turn a float into an int and back: its bits XOR the key.
 */
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat
    {
        private float value;

        private ObscuredFloat(float value) { this.value = value; }

        public static int Encrypt(float value, int key) { return BitConverter.SingleToInt32Bits(value) ^ key; }

        public static float Decrypt(int value, int key) { return BitConverter.Int32BitsToSingle(value ^ key); }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }

        public override string ToString() { return value.ToString(); }
    }
}
