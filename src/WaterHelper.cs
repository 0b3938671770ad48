/*
 * Before this camera renders, and only if a water renderer is visible, a disabled second camera
 * takes on its pose and lens. That camera renders the culling-mask layers into a reduced-size
 * texture, published as the global _ScreenTex. The REFRACTION_ON and REFRACTION_OFF keywords
 * follow the enable state.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class WaterHelper : MonoBehaviour {

    public int rtDivider = 2;
    public LayerMask cullingMask = -1;
	public Camera refractionCamera;
	public Renderer[] waterRenderers;
	public RenderTextureFormat textureFormat;
	
	private Camera mainCamera;
	private RenderTexture rtScreen;
	private Transform refrCamTransform;
	
	void Start () {
		mainCamera = GetComponent<Camera>();
		// Missing either camera disables the component for good.
		if(mainCamera == null || refractionCamera == null) {
			enabled = false;
			return;
		}
		
		//create new render target for capturing refracted image
		//half resolution is enough for our plane (big distortion)
		refractionCamera.CopyFrom(mainCamera);
		refractionCamera.clearFlags = CameraClearFlags.SolidColor;
		refractionCamera.cullingMask = cullingMask;
		// While disabled, the camera renders only through the explicit Render call.
		refractionCamera.enabled = false;
		// Sits one below the main camera's depth.
		refractionCamera.depth = mainCamera.depth-1;
		
		// With divider 2 at 1920×1080 this is 960×540, with a 16-bit depth buffer.
		rtScreen = new RenderTexture(Screen.width/rtDivider, Screen.height/rtDivider, 16, textureFormat);
		rtScreen.generateMips = false;
		rtScreen.Create();
		
		refractionCamera.targetTexture = rtScreen;
		refrCamTransform = refractionCamera.transform;
        EnableRefraction();
	}
	
	void OnEnable () {
		// OnEnable runs before Start on the first enable, so this returns early then and Start
		// enables refraction itself.
		if(mainCamera == null || refractionCamera == null) {return;}
        EnableRefraction();
	}
	void OnDisable () {
        DisableRefraction();
		if(rtScreen != null) {
			// The texture is released whenever the component is disabled.
			rtScreen.Release();
		}
	}
		
	void OnPreRender () {
		// Skips the extra render when no water is visible.
		if(!IsAnyPlaneVisible()) {return;}	
				
		// Copies the main camera's pose, clip planes and field of view each frame, so the two
		// views line up.
		UpdateTransform( transform.position, transform.rotation );
		refractionCamera.Render();
		// Binds the texture to the global _ScreenTex name for the water shaders.
		rtScreen.SetGlobalShaderProperty("_ScreenTex");
	}
		
	void UpdateTransform (Vector3 position, Quaternion rotation) {
		refrCamTransform.position = position;
		refrCamTransform.rotation = rotation;
		refractionCamera.nearClipPlane = mainCamera.nearClipPlane;
		refractionCamera.farClipPlane = mainCamera.farClipPlane;
		refractionCamera.fieldOfView = mainCamera.fieldOfView;
	}
		
	bool IsAnyPlaneVisible () {
		for(int i = 0; i < waterRenderers.Length; i++) {
			// isVisible is true if any camera sees the renderer.
			if(waterRenderers[i].isVisible) {return true;}
		}
		return false;
	}
		
	void EnableRefraction () {
        Shader.EnableKeyword("REFRACTION_ON");
        Shader.DisableKeyword("REFRACTION_OFF");
	}
		
	void DisableRefraction () {
        Shader.EnableKeyword("REFRACTION_OFF");
        Shader.DisableKeyword("REFRACTION_ON");		
	}
	
	void OnDestroy () {
		if(rtScreen != null) {
			rtScreen.Release();
			rtScreen = null;		
		}
        // Leaves the refraction-off keyword set after destruction.
        DisableRefraction();
	}
}
