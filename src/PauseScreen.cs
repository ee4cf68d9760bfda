using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Pause screen which shows paused text and handles some navigation when paused
/// </summary>
public class PauseScreen : MonoBehaviour
{
    public GameObject options;
    public GameObject mobileOptions;
    //Buttons for the Resume and Quit game options, converted to xbox controls
    public SpriteRenderer resumeSprite;
    public SpriteRenderer quitSprite;
    public Sprite resumeCon;
    public Sprite quitCon;

    // Start is called before the first frame update
    void Start()
    {
        // Mobile uses its own option layout; otherwise the standard options are shown.
        if (GM.isMobile)
        {
            options.SetActive(false);
            mobileOptions.SetActive(true);
        }
        else
        {
            options.SetActive(true);
            mobileOptions.SetActive(false);
            // Controller play swaps the resume and quit icons for controller button sprites;
            // keyboard play keeps the defaults.
            if (!GM.isKeyboardGame)
            {
                resumeSprite.sprite = resumeCon;
                quitSprite.sprite = quitCon;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
