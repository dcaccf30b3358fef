// Replacement for NGUI: UIFont, a bitmap font a label refers to. The game only loads fonts and
// hands them to labels, so here a font is plain art: an asset that Resources answers as a
// blank placeholder, holding nothing.
public class UIFont : UnityEngine.Object
{
}
