/*
 * Spawns a random cloud prefab near spawn_point every spawnSpeed seconds through a
 * self-rescheduling Invoke, rejecting positions within minWayDist of any waypoint. Clouds more
 * than 50 units from the spawner are destroyed on later spawns, and InitGame destroys every
 * tracked cloud on restart.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudSpawner : MonoBehaviour {

    public Object[] cloudsPref ;
    public Transform spawn_point ;
    public float spawn_dist = 2 ;
    List<GameObject> clouds = new List<GameObject>();
    public float minWayDist = 10f;
    public float spawnSpeed = 1f;

	// Use this for initialization
	void Start () {
		Invoke("InstantiateCloud",spawnSpeed);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
	
	//czyszcNZenie
	public void InitGame()
	{
		foreach(GameObject g in clouds)
		{
			Destroy(g);
		}
		clouds.Clear();
	}
	
	void InstantiateCloud()
	{
		if(MiniSceneManager.Instance.IsPlayingTutorial || MiniSceneManager.Instance.IsPlayingIntro)
		{
			// Rescheduling here keeps the spawn chain alive through tutorial and intro.
			Invoke("InstantiateCloud",spawnSpeed);
			return ;
		}
 		Vector3 cloud_pos = spawn_point.transform.position ;
		cloud_pos.x = Random.Range(cloud_pos.x-spawn_dist,cloud_pos.x+spawn_dist);
		cloud_pos.y = Random.Range(cloud_pos.y-spawn_dist,cloud_pos.y+spawn_dist);
		
		for( int i=0; i< MiniGameBase.instance.waypoints.Length; i++ )
		{
			if(Vector3.Distance(MiniGameBase.instance.waypoints[i].transform.position , cloud_pos) < minWayDist )
			{
				// Retries at once, in the same frame, with a new random position.
				InstantiateCloud();
				return ;
			}
		}
		
		int rand_int = Random.Range(0,cloudsPref.Length);
		GameObject newCloud = Instantiate(cloudsPref[rand_int],cloud_pos,Quaternion.Euler(new Vector3(0,0,Random.Range(0,360)))) as GameObject;
		// Integer Range excludes 3, so each component is one of -75, -50, -25, 0, 25 or 50.
		if(newCloud.rigidbody != null) newCloud.rigidbody.AddForce(Random.Range(-3,3)*25 ,  Random.Range(-3,3)*25, 0) ;
		clouds.Add ( newCloud );
		
		// The newest cloud is skipped; i-- after RemoveAt keeps the next entry from being missed.
		for(int i=0;i<clouds.Count-1 ;i++)
		{
			if(Vector3.Distance(clouds[i].transform.position,transform.position) > 50)
			{
				GameObject farCloud = clouds[i].gameObject ;
				clouds.RemoveAt(i);
				i-- ;
				Destroy(farCloud) ;
			}
		}
		
		Invoke("InstantiateCloud",spawnSpeed);
	}
}
