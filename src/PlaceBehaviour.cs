/*
 * Trigger zone for a place. It records in canRedirectToScene whether an object tagged Player is
 * inside, and also holds a target scene name and data that can be replaced.
 */
using UnityEngine;

public class PlaceBehaviour : MonoBehaviour, IConfigurable<PlaceDTO>
{
    public string targetScene;
    public bool canRedirectToScene { get; private set; }
    public PlaceDTO data = new PlaceDTO();

    // Use this for initialization
    private void Start ()
    {
        // The flag starts false until a Player-tagged collider enters.
        this.canRedirectToScene = false;
	}
	
	// Update is called once per frame
	private void Update ()
    {
		
	}

    public void Reconfigure(PlaceDTO newData)
    {
        data = newData;
    }

    public PlaceDTO GetData()
    {
        return data;
    }

    /// <summary>
    /// Unity calls this only when the collider is a trigger.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    { 
        if (other.gameObject.tag == "Player")
        {
            this.canRedirectToScene = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Leaving clears the flag.
            this.canRedirectToScene = false;
        }
    }
}
