/*
 * Fills UI Text components with localized strings from LocalizationManager and swaps in the font
 * set for the current language. TargetText and TargetKeys are paired by index. With SelfTarget,
 * the component's own Text is the single target. The component subscribes in Awake, unsubscribes
 * in OnDestroy and refreshes on each enable.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TextLocalizer : MonoBehaviour, ILocalizable
{
    public UnityEngine.UI.Text[]    TargetText;
    public string[]                 TargetKeys = new string[1];
    public bool                     SelfTarget = true;
    public CustomFont[]             Fonts = new CustomFont[0];

    public string                   TargetID {
        set {
            // Outside SelfTarget mode the setter does nothing; inside it, it replaces key 0,
            // retargets the component's own Text and refreshes at once.
            if(SelfTarget) {
                TargetKeys[0] = value;
                TargetText    = new UnityEngine.UI.Text[1];
                TargetText[0] = this.GetComponent<UnityEngine.UI.Text>();

                this.Refresh();
            }
        }
    }

    void Awake()
    {
        LocalizationManager.Instance.Subscribe(this);

        if(this.SelfTarget)
        {
            this.TargetText    = new UnityEngine.UI.Text[1];
            this.TargetText[0] = this.GetComponent<UnityEngine.UI.Text>();
        }
    }

    void OnEnable()
    {
        this.Refresh();
    }

    void OnDestroy()
    {
        LocalizationManager.Instance.UnSubscribe(this);
    }

    public void Refresh()
    {
        // Mismatched lengths stop the refresh before any font or text changes.
        if(this.TargetText.Length != this.TargetKeys.Length)
        {
            Debug.LogError("Number of targets and keys should be the same...");
            return ;
        }

        // Searching fonts to find any for the current language and update text
        if(this.Fonts.Length > 0)
        {
            for(int fontindex=0; fontindex < this.Fonts.Length; fontindex++)
            {
                // The first entry for the language wins; the break keeps later entries from
                // overriding it.
                if(LocalizationManager.Instance.GetCurrentLanguage() == this.Fonts[fontindex].Language)
                {
                    for(int j=0; j < this.TargetText.Length; j++)
                    {
                        this.TargetText[j].font = this.Fonts[fontindex].TargetFont;

                        // Sizes apply only when both bounds are nonzero, so a zero leaves the
                        // Text's own best-fit range.
                        if(this.Fonts[fontindex].FontSizeMax != 0 && this.Fonts[fontindex].FontSizeMin != 0)
                        {
                            this.TargetText[j].resizeTextMaxSize = this.Fonts[fontindex].FontSizeMax;
                            this.TargetText[j].resizeTextMinSize = this.Fonts[fontindex].FontSizeMin;
                        }
                    }

                    break;
                }
            }
        }

        // Searching and updating the text
        if(this.TargetKeys[0] != String.Empty)
        {
            for(int i=0; i < this.TargetText.Length; i++)
            {
                this.TargetText[i].text = LocalizationManager.Instance.GetText(this.TargetKeys[i]);
            }
        }
    }
}
