/*
 * Changes a toggle's look when its value changes. It either fades a CanvasGroup between full and
 * half alpha or swaps the graphic's sprite, and it raises OnClickEvent only when the toggle turns
 * on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class toggle_image : MonoBehaviour
{
    public Toggle targetToggle;
    public Sprite selectedSprite;

    public bool isOnlyAlphaChange;
    public UnityEvent OnClickEvent;
    public CanvasGroup canvasGroup;

    private void Start()
    {
        // With the built-in transition off, the toggle's own fade doesn't mix with the looks set
        // here.
        targetToggle.toggleTransition = Toggle.ToggleTransition.None;
        targetToggle.onValueChanged.AddListener(OnTargetToggleValueChanged);
        // Replaces any CanvasGroup set in the Inspector with the one on this object.
        canvasGroup = GetComponent<CanvasGroup>();
    }

    private void OnTargetToggleValueChanged(bool newValue)
    {
        Image targetGraphic = targetToggle.targetGraphic as Image;
        // Nothing changes unless the toggle's target graphic is an Image, even in alpha-only mode.
        if (targetGraphic != null)
        {
            if (newValue)
            {
                if(isOnlyAlphaChange)
                {
                    canvasGroup.alpha = 1.0f;
                }
                else
                {
                    targetGraphic.overrideSprite = selectedSprite;
                }
                

                if (OnClickEvent != null)
                {
                    OnClickEvent.Invoke();
                }

            }
            else
            {
                if (isOnlyAlphaChange)
                {
                    canvasGroup.alpha = 0.5f;
                }
                else
                {
                    // Clearing the override shows the Image's own sprite again.
                    targetGraphic.overrideSprite = null;
                }

                
            }
        }
        
    }
}
