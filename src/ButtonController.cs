/*
 * Groups one on-screen ETCButton with its cooldown slider and dark overlay image, so Enabled shows
 * or hides all three together.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ButtonController
{
    public ETCButton btn;
    public Slider cooltime_slider;
    public Image btnDisableBlack;

    public void Enabled(bool b)
    {
        btn.gameObject.SetActive(b);
        cooltime_slider.gameObject.SetActive(b);
        btnDisableBlack.gameObject.SetActive(b);
    }
}
