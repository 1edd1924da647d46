// Stand-in for NGUI's UILabel: a component holding the text it shows and its bottom anchor.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
    public AnchorPoint bottomAnchor = new AnchorPoint();

    public class AnchorPoint
    {
        public int absolute;
    }
}
