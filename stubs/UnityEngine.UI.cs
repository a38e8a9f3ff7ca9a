// Stand-in for Unity's UI module (UnityEngine.UI): not the module, no drawing. Its components keep
// the state the scripts set.
namespace UnityEngine.UI
{
    public class Button : Behaviour { }

    public class Image : Behaviour { }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
