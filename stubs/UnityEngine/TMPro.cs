// Stand-in for the TextMeshPro text of the Unity engine API (nothing is drawn): the text and its settings as plain data that the game's scripts and the host read back.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
        public bool enableWordWrapping = true;
        public bool enableAutoSizing;
    }
}
