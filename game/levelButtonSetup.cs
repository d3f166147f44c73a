/*
 * Sets a level-select button's clickability, lock icon, star sprites, label colour and panel
 * sprite from its unlocked flag, earned star count and level number, all through UpdateState.
 */
using UnityEngine;

public class levelButtonSetup : MonoBehaviour 
{
    public UISprite buttonBackGround;
    public UISprite[] stars;
    public Renderer lockSprite; 
    public UILabel levelNumberLabel;

	// Use this for initialization
	void Start ()
    {

	}
	
    public void UpdateState(bool unlocked, int starCount, int levelNumber)
    { 
        if (unlocked == true)
        {
            // The collider lives on the background's parent, so this switches clicks for the whole
            // button.
            buttonBackGround.transform.parent.collider.enabled = true; 
            //unlock.
            lockSprite.enabled = false; 
            

            print("Unlock " + levelNumber);
            // Star numbers 1 to 3 map to indices 0 to 2. With starCount 2, stars 0 and 1 get the
            // earned sprite and star 2 is hidden.
            for (int star = 1; star <= 3; star++) 
            { 
                stars[star - 1].enabled = true; 
                if (star <= starCount) 
                { 
                    stars[star - 1].spriteName = "LEVEL-STAR-N"; 
                } 
                else 
                {
                    stars[star - 1].enabled = false; 
                } 
            } 
            levelNumberLabel.color = Color.white; 
            buttonBackGround.spriteName = "LEVEL-PANEL-N"; 
        } 
        else 
        {
            print("Lock " + levelNumber); 
            buttonBackGround.transform.parent.collider.enabled = false; 
            //lock.
            lockSprite.enabled = true;
            stars[0].enabled = false; 
            stars[1].enabled = false; 
            stars[2].enabled = false;
            levelNumberLabel.color = Color.gray;
            buttonBackGround.spriteName = "LEVEL-PANEL-D";
        }
        // Runs in both branches, so locked buttons still show their number.
        levelNumberLabel.text = levelNumber.ToString();
    }
}
