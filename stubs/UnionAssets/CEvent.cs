// Stand-in for UnionAssets' event library (FLE): only the event object that listeners receive.
namespace UnionAssets.FLE
{
    public class CEvent
    {
        public string name;

        public CEvent(string name) { this.name = name; }
    }
}
