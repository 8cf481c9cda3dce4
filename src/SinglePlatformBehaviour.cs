/*
 * A spawned platform with a random cloud sprite falls at 5 units per second until it reaches a
 * random height posToGo between 0 and 2.6, then becomes a child of "Scenario". The first landing
 * from above adds one to "score" and sets "CanInstPlat" so PlatformController spawns the next
 * platform. After that landing, the platform sinks at 10 units per second whenever the frog rises.
 */
using UnityEngine;

public class SinglePlatformBehaviour : MonoBehaviour {
	public float posToGo;
	Transform frogChar;
	bool canAddScore;
	public SpriteRenderer platformSprite;
	public Sprite[] clouds;
	public Transform scenario;
	public AudioClip scoreSound;
	// Use this for initialization
	void Start () {
		posToGo = Random.Range(0f,2.6f);
		canAddScore = true;
		int cloudIndex;
		// Integer Random.Range(0,5) yields 0 to 4, so clouds needs at least five sprites.
		cloudIndex = Random.Range(0,5);
		platformSprite.sprite = clouds[cloudIndex];
	}
	
	// Update is called once per frame
	void Update () {
		if(PlayerPrefs.GetInt("alive") == 1)
		{
			if(frogChar == null)
			{
				frogChar = GameObject.FindWithTag ("Player").transform;
			}

			if(scenario == null)
			{
				scenario = GameObject.Find("Scenario").transform;
			}
			
			if(transform.position.y > posToGo)
			{
				transform.Translate(0,-5 * Time.deltaTime,0);
			}
			else
			{
				transform.SetParent(scenario);
			}

			if(!canAddScore)
			{
				if(frogChar.gameObject.GetComponent<Rigidbody2D>().velocity.y > 0.1f)
				{
					transform.Translate(0, -10 * Time.deltaTime, 0);
				}
			}
		}
	}

	private void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.tag == "Player")
		{
			if(col.transform.position.y > transform.position.y)
			{
				if(col.gameObject.GetComponent<Rigidbody2D>().velocity.y < 0.1f && canAddScore)
				{
					canAddScore = false;
					AudioSource.PlayClipAtPoint(scoreSound, transform.position);
					PlayerPrefs.SetInt("CanInstPlat", 1);
					PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score") + 1);
					Debug.Log(PlayerPrefs.GetInt("score"));
				}
			}
		}
	}

	private void OnCollisionStay2D(Collision2D cols)
	{
		if(cols.gameObject.tag == "Player")
		{
			transform.Translate(0,-2 * Time.deltaTime,0);
		}
	}
}
