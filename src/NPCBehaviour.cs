/*
 * Component holding an NPC's data object, which can be replaced through Reconfigure and read
 * through GetData. Its Start, Update, Reinitialize and pointer callbacks have empty bodies.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NPCBehaviour : MonoBehaviour, IPointerEventSimple, IConfigurable<NpcDTO>
{
    public NpcDTO data = new NpcDTO();

    // Use this for initialization
    private void Start ()
    {
	}
	
	// Update is called once per frame
	private void Update ()
    {
		
	}

    public void Reconfigure(NpcDTO newData)
    {
        // Swaps in the new data reference, then calls Reinitialize.
        data = newData;
        Reinitialize();
    }

    public NpcDTO GetData()
    {
        return data;
    }

    private void Reinitialize()
    {

    }

    public void OnPointerDownSimple(PointerData eventData)
    {
    }

    public void OnPointerUpSimple(PointerData eventData)
    {
    }

    public void OnPointerClickSimple(PointerData eventData)
    {
    }
}
