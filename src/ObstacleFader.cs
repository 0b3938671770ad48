/*
 * Each physics step casts eight rays of length minObstacleDistance from this object and collects
 * hit objects tagged FadeObstacle. It then passes this position to each collected FadingObstacle
 * and drops any that report being out of range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleFader : UnityEngine.MonoBehaviour {

	[Range(0.1f, 5.0f)]
	public float minObstacleDistance = 2.0f;
	
	/// <summary>
	/// The two lists are parallel: index i in both refers to the same obstacle.
	/// </summary>
	private List<GameObject> nearObjects;
	private List<FadingObstacle> nearObstacles;
	
	private List<Ray> rays;
	
	void Start () {
		
		nearObjects = new List<GameObject>();
		nearObstacles = new List<FadingObstacle>();
		
		rays = new List<Ray>();
	}
	
	void FixedUpdate () {
		
		// Guards the steps that run before Start has built the lists.
		if( rays == null ) {
			
			return;
		}		

		rays.Clear();
		
		Ray ray0 = new Ray( transform.position, transform.forward );
		Ray ray1 = new Ray( transform.position, -transform.forward );
		Ray ray2 = new Ray( transform.position, -transform.right );
		Ray ray3 = new Ray( transform.position, transform.right );
		Ray ray4 = new Ray( transform.position, -transform.up );
		Ray ray5 = new Ray( transform.position, transform.up );
		// The Ray constructor normalizes the diagonal directions, so they reach the same distance
		// as the axis rays.
		Ray ray6 = new Ray( transform.position, transform.right + transform.forward );
		Ray ray7 = new Ray( transform.position, -transform.right + transform.forward );
		
		rays.Add( ray0 );
		rays.Add( ray1 );
		rays.Add( ray2 );
		rays.Add( ray3 );
		rays.Add( ray4 );
		rays.Add( ray5 );
		rays.Add( ray6 );
		rays.Add( ray7 );
		
		foreach( Ray ray in rays ) {
			
			RaycastHit hitInfo;
			
			// Each tagged object needs a FadingObstacle component, because the stored GetComponent
			// result is called in UpdateFadingObstacles.
			if( Physics.Raycast( ray, out hitInfo, minObstacleDistance ) && hitInfo.collider.gameObject.tag == "FadeObstacle"
				&& !nearObjects.Contains( hitInfo.collider.gameObject )) {
					
				nearObjects.Add( hitInfo.collider.gameObject );
				nearObstacles.Add( hitInfo.collider.gameObject.GetComponent<FadingObstacle>());
			}
		}
		
		UpdateFadingObstacles();
	}
	
	void UpdateFadingObstacles() {
		
		List<GameObject> removeObjects = new List<GameObject>();
		List<FadingObstacle> removeObstacles = new List<FadingObstacle>();
		
		for( int i = 0; i < nearObjects.Count; i++ ) {
			
			// False means the obstacle lies beyond its maxCameraDistance. Its own FixedUpdate then
			// restores its material, and removal is deferred to the next loop so indices stay
			// valid.
			if( !nearObstacles[ i ].UpdateFadingObstacle( transform.position )) {
				
				removeObjects.Add( nearObjects[ i ]);
				removeObstacles.Add( nearObstacles[ i ]);
			}
		}

		for( int i = 0; i < removeObjects.Count; i++ ) {

			nearObjects.Remove( removeObjects[ i ]);
			nearObstacles.Remove( removeObstacles[ i ]);
		}
	}
	
	void OnDrawGizmos() {
	}
}
