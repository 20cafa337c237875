using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 라디오버튼인 토글 이미지에 배경 이미지를 넣기 위함.
/// 부모 객체 밑에 배경 이미지가 들어간 (원래 자체 이미지가 있어서 같은 객체에는 넣을 수 없으므로)
/// 자식객체를 만들고 스크립트를 넣어주어야 한다.
/// </summary>
public class dmShopToggleMain : MonoBehaviour
{
    public Toggle targetToggle; //! To which toggle should we react?
    public Sprite selectedSprite;
    public bool isOnlyAlphaChange;
    public CanvasGroup canvasGroup;


    // Use this for initialization
    void Start ()
    {
        // Turns off the toggle's own fade, so the swap below takes effect instantly.
        targetToggle.toggleTransition = Toggle.ToggleTransition.None;//! By default ignore transition!
        targetToggle.onValueChanged.AddListener(OnTargetToggleValueChanged); //! Register at event to change appearance     
        // Replaces any assigned canvasGroup; alpha-only mode needs a CanvasGroup on this object.
        canvasGroup = GetComponent<CanvasGroup>();
        // Applies the current state once, so the look matches before any change.
        OnTargetToggleValueChanged(targetToggle.isOn);
    }   
    // Update is called once per frame
    void Update ()
    {

    }
    void OnTargetToggleValueChanged(bool newValue)
    {

        Image image = targetToggle.targetGraphic as Image;
        // Nothing changes when targetGraphic isn't an Image, even in alpha-only mode.
        if (image != null)//! If toggle has image to switch
        {
            if (newValue)
            {
                //! Change to sprite
                if (isOnlyAlphaChange)
                {
                    canvasGroup.alpha = 1f;
                }
                else
                {
                    image.overrideSprite = selectedSprite;
                }

            }
            else
            {
                //! Change to original color
                if (isOnlyAlphaChange)
                {
                    canvasGroup.alpha = 0.5f;
                }
                else
                {
                    // Clearing overrideSprite shows the Image's own sprite again.
                    image.overrideSprite = null;
                }

            }
        }


    }
}
