/*
 * While "alive" is 1, spawns a platform at spawners[0] whenever "CanInstPlat" is 1 and then clears
 * that flag. SinglePlatformBehaviour sets the flag again when the frog lands. The spawner also
 * slides down while the frog is above -2 and has no vertical velocity.
 */
using UnityEngine;

public class PlatformController : MonoBehaviour {
	public Transform frogChar;
	public bool nextLevel;
	public GameObject platform;
	public Transform[] spawners;
	public GameObject fly;
	// Use this for initialization
	void Start () {
		nextLevel = false;
		PlayerPrefs.SetInt("CanInstPlat", 1);
	}
	
	// Update is called once per frame
	void Update () {
		if(PlayerPrefs.GetInt("alive") == 1)
		{
			if(frogChar == null)
			{
				frogChar = GameObject.FindWithTag ("Player").transform;
			}

			if(PlayerPrefs.GetInt("CanInstPlat") == 1)
			{
				Instantiate(platform, spawners[0].position, transform.rotation);

				int isFly;
				// Integer Random.Range excludes 5, so isFly is 3 or 4 and every platform gets a
				// fly.
				isFly = Random.Range(3, 5);

				if(isFly == 4 || isFly == 3)
				{
					GameObject go = Instantiate(fly, spawners[0].position, transform.rotation) as GameObject;
					go.transform.SetParent(this.gameObject.transform);
				}
				PlayerPrefs.SetInt("CanInstPlat", 0);
			}

			if(frogChar.position.y > -2f)
			{
				if(frogChar.GetComponent<Rigidbody2D>().velocity.y == 0)
				{
					transform.Translate(0,-5 * Time.deltaTime,0);
				}
			}
		}

	}
}
