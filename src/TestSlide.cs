/*
 * Toggles the button list on each click: the first click slides it out, the next slides it back
 * in, and so on.
 */
using UnityEngine;

public sealed class TestSlide : MonoBehaviour
{
    public ButtonList buttonList;
    private bool slideOut = true;

    void OnClick()
    {
        if (slideOut)
        {
            buttonList.SlideOut();
        }
        else
        {
            buttonList.SlideIn();
        }
        slideOut = !slideOut;
    }
}
