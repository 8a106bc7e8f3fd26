// Stand-in for Unity's UI MaskableGraphic (UnityEngine.UI).
namespace UnityEngine.UI
{
    public class MaskableGraphic : Graphic
    {
    }
}
