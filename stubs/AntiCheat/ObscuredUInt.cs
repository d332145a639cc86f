/*
 * Stands in for CodeStage Anti-Cheat's ObscuredUInt: holds a plain uint and converts to and from
 * uint implicitly, so arithmetic and comparisons run on uint.
 */
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredUInt
    {
        private uint value;

        private ObscuredUInt(uint value) { this.value = value; }

        public static implicit operator ObscuredUInt(uint value) { return new ObscuredUInt(value); }
        public static implicit operator uint(ObscuredUInt value) { return value.value; }

        public override string ToString() { return value.ToString(); }
    }
}
