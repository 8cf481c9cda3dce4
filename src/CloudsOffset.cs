/*
 * Scrolls this object's texture sideways by factor per second of game time. When i is 0, it also
 * shifts the texture vertically by the "Player" object's height divided by 200, so the clouds
 * follow the frog.
 */
using UnityEngine;

public class CloudsOffset : MonoBehaviour {
	public float factor;
	Transform frog;
	public int i;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(frog == null)
		{
			frog = GameObject.FindWithTag ("Player").transform;
		}

		var offset = factor * Time.time;

		if(i == 0)
		{
			gameObject.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset, frog.transform.position.y/200);
		}

		if(i == 1)
		{
			gameObject.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset, 0);
		}


	}
}
