/*
 * Grants a one-off bonus after an ad: FreeSkills and FreeMoney both call ShowAds, which finds the
 * scene's AdsBehaviour and checks that a campaign is ready. It then plays the ad and credits
 * either one skill point or 100 money, reporting the reward in the main menu message box. When no
 * campaign is ready the player sees a localized warning instead. When there is no AdsBehaviour at
 * all, only an error is logged.
 */
using UnityEngine;

public class BonusTab : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void FreeSkills()
    {
           ShowAds();

      
    }

     public void FreeMoney()
    {
           ShowAds(false);

      
    }

    public void ShowAds( bool skills = true)
    {
        AdsBehaviour ads = GameObject.FindObjectOfType<AdsBehaviour>();
        if(ads !=null)
        {
            if(ads.AnyCampingIsReady())
            {
                // The reward below is credited in this same call, right after ads.ShowAds returns,
                // so nothing here waits for the ad to finish.
                ads.ShowAds(true, true);
                
                if(skills)
                {
                   SkillSystemPointsCollector col = GameObject.FindObjectOfType<SkillSystemPointsCollector>();
                   if(col !=null)
                   {
                       col.SkillPoints++;
                   }

                   GameObject.FindObjectOfType<MainMenuUiMessageBox>().ShowMessageBox(I2.Loc.ScriptLocalization.Get("Warning"), I2.Loc.ScriptLocalization.Get("YouGotSkillPoint") + ": <b><color=yellow>" + 1 + "</color></b>", MainMenuUiMessageBoxType.Message);
                  
                }
                else
                {
                     // Writing through Money.MoneyValue stores the new sum and refreshes every
                     // MoneyLabel; a balance of 40 becomes 140.
                     int count = 100;
                    Money.MoneyValue += count;

                     GameObject.FindObjectOfType<MainMenuUiMessageBox>().ShowMessageBox(I2.Loc.ScriptLocalization.Get("Warning"), I2.Loc.ScriptLocalization.Get("YouGotMoney") + ": <b><color=green>" + count + "</color></b>", MainMenuUiMessageBoxType.Message);
                  
                }

                
            }
            else
            {
                Debug.LogError("Not ready campings..");
                GameObject.FindObjectOfType<MainMenuUiMessageBox>().ShowMessageBox(I2.Loc.ScriptLocalization.Get("Warning"), I2.Loc.ScriptLocalization.Get("CampingIsNotReady"), MainMenuUiMessageBoxType.Message);
                  
                 
            }
        }
        else
        {
            Debug.LogError("No ads");
        }
    }

}
