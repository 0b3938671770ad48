/*
 * Shows a preview camera's render texture in a RawImage. When its toggle is switched on, it makes
 * that character, its texture, gender and default initializer the current selection in the
 * character creator.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterFrameRenderer : MonoBehaviour 
{
    public RawImage image;
    public new Camera camera;

    public GENDER gender;

    public GameObject character;

	void Start ()
    {
        if(camera == null)
        {
            camera = GetComponent<Camera>();
        }   

        // Without a camera there is no texture to show, so the component disables itself.
        if(camera == null)
        {
            this.enabled = false;
            return;
        }

        image.texture = camera.targetTexture;
	}

    public void OnToggle(bool active)
    {
        // Toggles report both on and off; only switching on selects this character.
        if(!active)
        {
            return;
        }

        if(CharacterCreateManager.Instance != null)
        {
            CharacterCreateManager.Instance.SetCharacter(character);
            CharacterCreateManager.Instance.SetCharacterRT(image.texture);
            CharacterCreateManager.Instance.SetGender(gender);
            CharacterCreateManager.Instance.SetDefaultInitializer(character.GetComponent<DefaultInitializerEx>());
        }
    }

    void OnDestroy()
    {
        image = null;

        if(camera != null && camera.targetTexture != null)
        {
            camera.targetTexture.DiscardContents();
        }
    }
}
