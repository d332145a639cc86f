/*
 * Stands in for CodeStage Anti-Cheat's ObscuredString: holds a plain string and converts to and
 * from string implicitly.
 */
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString
    {
        private readonly string value;

        private ObscuredString(string value) { this.value = value; }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value == null ? null : value.value; }

        public override string ToString() { return value; }
    }
}
