// Stand-in for Unity's UnityEngine.UI.Text: a UI label.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }
}
