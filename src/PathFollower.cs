/*
 * An empty behaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class PathFollower : MonoBehaviour 
{
	
	void Start () 
	{
	
	}
	

	void Update () 
	{
	
	}
}
