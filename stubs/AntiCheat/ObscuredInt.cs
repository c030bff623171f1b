// Stand-in for Anti-Cheat Toolkit's ObscuredInt: an int kept in memory XOR a random key of its own.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        int key;
        int hidden;

        public ObscuredInt(int value)
        {
            key = System.Random.Shared.Next();
            hidden = value ^ key;
        }

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt o) => o.hidden ^ o.key;

        public override bool Equals(object obj) => obj is ObscuredInt o && o == this;
        public override int GetHashCode() => ((int)this).GetHashCode();
        public override string ToString() => ((int)this).ToString();
    }
}
