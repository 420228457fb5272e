// Stand-in for the TextMeshPro plug-in: the UI text component.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
