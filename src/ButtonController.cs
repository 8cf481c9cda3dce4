/*
 * Handles menu buttons and keeps settings and progress in PlayerPrefs: "music" toggles between 0
 * (music object on) and 1 (off), "FlyScore" is a currency spent at 50 per skin, each skin has an
 * "<index>unlocked" flag, and "CharSpriteIndex" holds the chosen skin. Start applies the stored
 * music setting, reports "bestScore" to the leaderboard when signed in, unlocks skin 0 and tries
 * one automatic sign-in. Every frame, Update refreshes twelve shop buttons through
 * ShowUnlockedSkin, so buyButton and skin need at least twelve entries. Most other methods play
 * the click sound, then load a scene or fire a trigger on the menu animator.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using GooglePlayGames;

public class ButtonController : MonoBehaviour {
	public bool unlocked;
	public Button[] buyButton;
	public Sprite[] skin;
	public Animator menu;
	public AudioClip click;
	public GameObject music;


	private void Start()
	{
		// An unset "music" key reads as 0, so music is on by default.
		if(PlayerPrefs.GetInt("music") == 0)
		{
			music.SetActive(true);
		}

		if(PlayerPrefs.GetInt("music") == 1)
		{
			music.SetActive(false);
		}

		if(Social.localUser.authenticated)
		{
			Social.ReportScore(PlayerPrefs.GetInt("bestScore"), "YOUR_LEADERBOARD_ID", (bool success) => {});
		}

		// Skin 0 is unlocked on every start, so BuySkin and ShowUnlockedSkin treat it as owned
		// without a purchase.
		PlayerPrefs.SetInt("0unlocked", 1);

		GooglePlayGames.PlayGamesPlatform.Activate();

		// "login" is set before authenticating, so only the first launch prompts for sign-in
		// automatically; after that Ranking starts sign-in.
		if(PlayerPrefs.GetInt("login") == 0 && !Social.localUser.authenticated)
		{
			PlayerPrefs.SetInt("login", 1);
			Social.localUser.Authenticate((bool success) => {});
		}
	}

	private void Update()
	{
		ShowUnlockedSkin(0);
		ShowUnlockedSkin(1);
		ShowUnlockedSkin(2);
		ShowUnlockedSkin(3);
		ShowUnlockedSkin(4);
		ShowUnlockedSkin(5);
		ShowUnlockedSkin(6);
		ShowUnlockedSkin(7);
		ShowUnlockedSkin(8);
		ShowUnlockedSkin(9);
		ShowUnlockedSkin(10);
		ShowUnlockedSkin(11);
	}

	public void Ranking()
	{
		AudioSource.PlayClipAtPoint(click, transform.position);

		if(!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate((bool success) =>
			{

			});
		}
			
		if(Social.localUser.authenticated)
		{
			Social.ReportScore(PlayerPrefs.GetInt("bestScore"), "YOUR_LEADERBOARD_ID", (bool success) =>
			{

			});

			GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
		}
	}



	public void Rate()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.JaldeLin.JumpyFrogs");
	}

	public void Replay()
	{
		AudioSource.PlayClipAtPoint(click, transform.position);
		// Replay and Menu both reload scene 0; PlayerBehaviour.Start in the reloaded scene reads
		// "Reset" and hides the menu when it is 1.
		Application.LoadLevel(0);
		PlayerPrefs.SetInt("Reset", 1);
	}

	public void Menu()
	{
		AudioSource.PlayClipAtPoint(click, transform.position);
		Application.LoadLevel(0);
		PlayerPrefs.SetInt("Reset", 0);
	}

	public void Shop()
	{
		AudioSource.PlayClipAtPoint(click, transform.position);
		menu.SetTrigger("ShowShop");
	}

	public void HideShop()
	{
		AudioSource.PlayClipAtPoint(click, transform.position);

		// PlayerBehaviour keeps "alive" at 1 while playing and sets it to 0 on death, so closing
		// the shop returns to the matching screen.
		if(PlayerPrefs.GetInt("alive") == 1)
		{
			menu.SetTrigger("ShowMain");
		}

		if(PlayerPrefs.GetInt("alive") == 0)
		{
			menu.SetTrigger("ShowDead");
		}
	}



	public void BuySkin(int i)
	{
		AudioSource.PlayClipAtPoint(click, transform.position);

		string s;
		s = i.ToString() + "unlocked";

		// Example: with FlyScore 73 and skin 3 locked, the flag becomes 1 and FlyScore 23, and the
		// next check selects the skin. An owned skin is selected at no cost. A locked skin with
		// fewer than 50 flies is ignored.
		if (PlayerPrefs.GetInt(s) == 0 && PlayerPrefs.GetInt("FlyScore") >= 50)
		{
			PlayerPrefs.SetInt(s, 1);
			PlayerPrefs.SetInt("FlyScore", PlayerPrefs.GetInt("FlyScore") - 50);
		}
			
		if (PlayerPrefs.GetInt(s) == 1)
		{
			PlayerPrefs.SetInt ("CharSpriteIndex", i);
			ShowUnlockedSkin(i);
		} 
	}
		
	public void ShowUnlockedSkin(int i)
	{
		string s;
		s = i.ToString() + "unlocked";

		if (PlayerPrefs.GetInt(s) == 1)
		{
			// The selected skin's button is fully opaque, and other owned skins are drawn at alpha
			// 100 of 255.
			if(PlayerPrefs.GetInt ("CharSpriteIndex") == i)
			{
				buyButton [i].image.color = new Color32(140,170,199,255);
			}

			if(PlayerPrefs.GetInt ("CharSpriteIndex") != i)
			{
				buyButton [i].image.color = new Color32(140,170,199,100);
			}


			buyButton[i].transform.FindChild("skin").GetComponent<SpriteRenderer>().sprite = skin[i];

			// The price "Text" and "FlyMenu" children are destroyed only while the button still
			// has more than one child, so the removal stops once they are gone.
			if(buyButton[i].transform.childCount > 1)
			{
				Destroy(buyButton [i].transform.FindChild ("Text").gameObject);
				Destroy(buyButton [i].transform.FindChild ("FlyMenu").gameObject);
			}
		}
	}

	public void Music()
	{
		// Cycles 0 to 1 to 0: adding 1 to 1 gives 2, which wraps back to 0.
		PlayerPrefs.SetInt("music", PlayerPrefs.GetInt("music") + 1);

		if(PlayerPrefs.GetInt("music") >= 2)
		{
			PlayerPrefs.SetInt("music", 0);
		}

		if(PlayerPrefs.GetInt("music") == 0)
		{
			music.SetActive(true);
		}

		if(PlayerPrefs.GetInt("music") == 1)
		{
			music.SetActive(false);
		}
	}
}
