// Stands in for CodeStage Anti-Cheat Toolkit: obscured values keep their value masked in memory with
// a key of their own, and ObscuredPrefs keeps a masked int in PlayerPrefs.
using System.Linq;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        static readonly System.Random keys = new System.Random();
        int key, hidden;

        public static implicit operator ObscuredInt(int value)
        {
            int key = keys.Next();
            return new ObscuredInt { key = key, hidden = value ^ key };
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.hidden ^ value.key;
        }

        public override string ToString()
        {
            return ((int)this).ToString();
        }
    }

    public struct ObscuredBool
    {
        ObscuredInt hidden;

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool { hidden = value ? 1 : 0 };
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.hidden != 0;
        }

        public override string ToString()
        {
            return ((bool)this).ToString();
        }
    }

    public struct ObscuredString
    {
        ObscuredInt[] hidden;

        public static implicit operator ObscuredString(string value)
        {
            return new ObscuredString { hidden = value == null ? null : value.Select(c => (ObscuredInt)c).ToArray() };
        }

        public static implicit operator string(ObscuredString value)
        {
            return value.hidden == null ? null : new string(value.hidden.Select(c => (char)(int)c).ToArray());
        }

        public override string ToString()
        {
            return this;
        }
    }
}

namespace CodeStage.AntiCheat.Storage
{
    public static class ObscuredPrefs
    {
        const int Mask = 0x3A5C96E1;

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static int GetInt(string key)
        {
            return HasKey(key) ? PlayerPrefs.GetInt(key) ^ Mask : 0;
        }

        public static void SetInt(string key, int value)
        {
            // The int is stored under the key exactly as given, XORed with the fixed mask; the
            // real ObscuredPrefs encrypts both the key and the value and stores them as strings.
            PlayerPrefs.SetInt(key, value ^ Mask);
        }
    }
}
