/*
 * Stands in for CodeStage Anti-Cheat's ObscuredInt: holds a plain int and converts to and from int
 * implicitly, so arithmetic and comparisons run on int.
 */
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        private int value;

        private ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }

        public override string ToString() { return value.ToString(); }
    }
}
