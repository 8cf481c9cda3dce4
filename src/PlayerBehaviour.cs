/*
 * Drives the frog: pressing the on-screen button charges a jump, and releasing it fires the jump.
 * CanAddForceON and CanAddForceOFF are the press and release callbacks. Update grows jumpForce and
 * squashes the sprite while canAddForce is set, then applies the force once on release. State is
 * shared through PlayerPrefs: "alive" gates input and movement here and in the platform scripts,
 * platforms raise "score", flies collected here raise "FlyScore", and "CharSpriteIndex" picks the
 * sprite set. Touching a "Spike" ends the run.
 */
using UnityEngine.SocialPlatforms;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

public class PlayerBehaviour : MonoBehaviour {
	public AudioClip deadSound;
	public AudioClip scoreSound;
	public AudioClip newBestSound;
	public AudioClip jumpSound;
	public AudioClip addForceSound;

	public float jumpForce;
	public bool canAddForce;
	public bool canJump;
	public Transform frogScale;

	Rigidbody2D frogChar;
	ForceMode2D forceMode;

	public bool collidingUp;
	public Transform lineStart;
	public Transform lineEnd;
	public BoxCollider2D boxCollider;

	public Text score;
	public Text bestScore;
	public Text flyScore;
	public Text deadMenuScore;
	public GameObject button;

	public SpriteRenderer frogSprite;
	public Sprite[] idle;
	public Sprite[] jump;
	public Sprite[] die;

	public Animator menu;

	public Animator camAnimator;

	public bool canSoundNewBest;
	public bool canSoundAddForce;

	public AudioSource music;

	public GameObject admobInst;

	// Use this for initialization
	void Start () {
		music.volume = 1f;
		music.pitch = 1f;

		// Setting "alive" to 1 restarts platform spawning and movement for the new run.
		PlayerPrefs.SetInt("alive", 1);
		jumpForce = 0;
		frogChar = gameObject.GetComponent<Rigidbody2D>();
		boxCollider = gameObject.GetComponent<BoxCollider2D>();
		forceMode = ForceMode2D.Force;
		frogChar.isKinematic = false;
		frogChar.gravityScale = 5;
		PlayerPrefs.SetInt("score", 0);
		button.SetActive(true);
		canSoundNewBest = true;
		canSoundAddForce = true;

		// Replay sets "Reset" to 1 so play starts with the menu hidden. Clearing it here means a
		// later reload from Menu shows the menu again.
		if(PlayerPrefs.GetInt("Reset") == 1)
		{
			PlayerPrefs.SetInt("Reset", 0);
			menu.SetTrigger("HideEverything");
		}
	}

	// Update is called once per frame
	void Update () {
		score.text = PlayerPrefs.GetInt("score").ToString();
		deadMenuScore.text = PlayerPrefs.GetInt("score").ToString();
		bestScore.text = "BEST " + PlayerPrefs.GetInt("bestScore").ToString();
		flyScore.text = PlayerPrefs.GetInt("FlyScore").ToString();


		// The best score follows the current score live. The new-best sound plays at most once per
		// run, because canSoundNewBest is reset only in Start.
		if(PlayerPrefs.GetInt("score") > PlayerPrefs.GetInt("bestScore"))
		{
			
			PlayerPrefs.SetInt ("bestScore", PlayerPrefs.GetInt ("score"));

			if(canSoundNewBest)
			{
				canSoundNewBest = false;
				AudioSource.PlayClipAtPoint(newBestSound, transform.position);
			}
		}



		if(PlayerPrefs.GetInt("alive") == 1)
		{
			button.GetComponent<Image>().enabled = true;

			// The linecast checks only the "Platform" layer. While a platform lies between
			// lineStart and lineEnd, the frog's box collider is disabled; otherwise it is enabled.
			collidingUp = Physics2D.Linecast(lineStart.position, lineEnd.position, 1 << LayerMask.NameToLayer("Platform"));

			if(collidingUp)
			{
				boxCollider.enabled = false;
			}

			if(!collidingUp)
			{
				boxCollider.enabled = true;
			}
			if(frogChar.velocity.y > 1)
			{
				frogSprite.sprite = jump[PlayerPrefs.GetInt("CharSpriteIndex")];
			}

			else
			{
				frogSprite.sprite = idle[PlayerPrefs.GetInt("CharSpriteIndex")];
			}

			if(canAddForce)
			{
				if(canSoundAddForce)
				{
					gameObject.GetComponent<AudioSource>().clip = addForceSound;
					gameObject.GetComponent<AudioSource>().Play();
					canSoundAddForce = false;
				}

				canJump = true;
				// The charge grows by 2000 per second held. For example, holding for 0.5 s gives
				// jumpForce 1000, which is applied as one Force-mode push on release.
				jumpForce = jumpForce + 20 * 100 * Time.deltaTime;

				// The squash widens and flattens the sprite by 0.5 per second until its height
				// reaches 0.6. The scale returns to 1,1,1 on release.
				if(frogScale.localScale.y > 0.6f)
				{
					frogScale.localScale = new Vector3(frogScale.localScale.x + 0.5f * Time.deltaTime, frogScale.localScale.y - 0.5f * Time.deltaTime, 1);
				}
			}

			// canJump is set only while charging, so each press fires exactly one jump and then
			// clears jumpForce.
			if(!canAddForce && canJump)
			{
				gameObject.GetComponent<AudioSource>().clip = jumpSound;
				gameObject.GetComponent<AudioSource>().Play();

				frogChar.AddForce(new Vector2(0, jumpForce), forceMode);
				canJump = false;
				canSoundAddForce = true;
				jumpForce = 0;
				frogScale.localScale = new Vector3(1, 1, 1);
			}
		}

		if(PlayerPrefs.GetInt("alive") == 0)
		{
			// After death, the music fades and drops in pitch every frame. Start restores both to
			// 1 when the scene loads again.
			music.volume -= 0.4f * Time.deltaTime;
			music.pitch -= 0.7f * Time.deltaTime;

			frogSprite.sprite = die[PlayerPrefs.GetInt("CharSpriteIndex")];
		}
	}

	public void CanAddForceON()
	{
		if(PlayerPrefs.GetInt("alive") == 1)
		{
			canAddForce = true;
			menu.SetTrigger("HideEverything");
		}
	}

	public void CanAddForceOFF()
	{
		if(PlayerPrefs.GetInt("alive") == 1)
		{
			canAddForce = false;
		}
	}

	private void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.tag == "Spike")
		{
			frogChar.isKinematic = true;
			frogChar.gravityScale = 0;
			PlayerPrefs.SetInt("alive", 0);
			camAnimator.SetTrigger("Shake");
			menu.SetTrigger("ShowDead");
			Destroy(button);
			AudioSource.PlayClipAtPoint(deadSound, transform.position);

			// "ShowAd" counts deaths across runs. Every second death resets it and instantiates
			// admobInst.
			PlayerPrefs.SetInt("ShowAd", PlayerPrefs.GetInt("ShowAd") + 1);

			if(PlayerPrefs.GetInt("ShowAd") >= 2)
			{
				PlayerPrefs.SetInt("ShowAd", 0);
				Instantiate(admobInst, transform.position, transform.rotation);
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if(col.gameObject.tag == "Fly")
		{
			AudioSource.PlayClipAtPoint(scoreSound, transform.position);
			PlayerPrefs.SetInt("FlyScore", PlayerPrefs.GetInt ("FlyScore") + 1);
			Destroy(col.gameObject);
		}
	}
}
