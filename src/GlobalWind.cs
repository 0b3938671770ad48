/*
 * At Start, writes per-vertex data into uv3 on every FoliageObject found, groups them by shared
 * material and statically batches each group under this object. It keeps only the list of
 * materials. After that, Update pushes wind speed, direction and the global SIMPLE/DYNAMIC keyword
 * to those materials whenever any field differs from the last values pushed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalWind : MonoBehaviour {

    public enum WIND_TYPE {SIMPLE, DYNAMIC};
	public WIND_TYPE windType = WIND_TYPE.SIMPLE;

	public float windSpeed = 5f;
	public Vector2 windDirection = new Vector2(0f, 1f);	
	
	private FoliageObject[] foliageAffectedByWind;
	
	private float oldWindSpeed;
	private Vector2 oldWindDirection = Vector2.zero;
	private WIND_TYPE oldWindType;
	
	private Material[] batchedMaterials;
	private Dictionary<Material, List<GameObject>> batchGroups = new Dictionary<Material, List<GameObject>>();

	void Start () {
		// Foliage created after Start is not included.
		foliageAffectedByWind = GameObject.FindObjectsOfType<FoliageObject>();
		
		SetBasicParams();
		BatchAll();
	}
	
	void Update () {
		// The old values start at zero, zero and SIMPLE, so the first frame pushes unless the
		// fields equal those values.
		if(windSpeed == oldWindSpeed && windDirection == oldWindDirection && windType == oldWindType) {return;}		
		
		UpdateShaderProperties();
	}
	
	void SetShaderType () {
		switch (windType) {
		case WIND_TYPE.SIMPLE:
	        Shader.EnableKeyword("SIMPLE_WIND");
	        Shader.DisableKeyword("DYNAMIC_WIND");
			break;
		case WIND_TYPE.DYNAMIC:
	        Shader.EnableKeyword("DYNAMIC_WIND");
	        Shader.DisableKeyword("SIMPLE_WIND");
			break;
		}
		
		oldWindType = windType;
		
	}
	
	void SetBasicParams () {
        for (int i = 0; i < foliageAffectedByWind.Length; i++) {
            FoliageObject fo = foliageAffectedByWind[i];
            Renderer r = fo.GetRenderer();

            if (r == null) continue;

            Vector3 position = fo.transform.position;

            //average position between x & z axis. 
            //world position originated from object
            Mesh mesh = fo.GetComponent<MeshFilter>().mesh;
            // Writing through MeshFilter.mesh changes this object's own mesh instance.
            Vector3[] vertices = mesh.vertices;
            Vector2[] worldPosAverage = new Vector2[vertices.Length];

            if (fo.isBending) {
                for (int j = 0; j < worldPosAverage.Length; j++) {
                    float val = vertices[j].y;
                    // Each vertex gets its local height and the object's X plus Z; at (3,0,4) with
                    // height 0.5 this gives (0.5, 7).
                    worldPosAverage[j] = new Vector2(val, position.x + position.z);
                }
            }

            // Non-bending objects get an all-zero uv3.
            mesh.uv3 = worldPosAverage;

            //updated dictionary holding GameObjects in batch groups
            if (batchGroups.ContainsKey(r.sharedMaterial)) {
                batchGroups[r.sharedMaterial].Add(fo.gameObject);
            }
            else {
                List<GameObject> tmp = new List<GameObject>();
                tmp.Add(fo.gameObject);
                batchGroups.Add(r.sharedMaterial, tmp);
            }
        }

        //store shared materials used for updating
        batchedMaterials = new Material[batchGroups.Keys.Count];
        // The materials are saved here because BatchAll then clears the dictionary.
        batchGroups.Keys.CopyTo(batchedMaterials, 0);
	}
	
	void BatchAll () {
		foreach (KeyValuePair<Material, List<GameObject>> batch in batchGroups) {

			// Combined objects should not move afterwards.
			StaticBatchingUtility.Combine(batch.Value.ToArray(), gameObject);
			
		}
		
		batchGroups.Clear();
		// After this, SetBasicParams cannot run again, so it must run before BatchAll.
		batchGroups = null;		
	}
	
	void UpdateShaderProperties () {
		
		// The keywords are set on every change, even when only speed changed.
		SetShaderType();
				
		//update properties
		Color dir = new Color(windDirection.x, 0, windDirection.y);
        
        for (int i = 0; i < batchedMaterials.Length; i++) {
		    Material m = batchedMaterials[i];
		    m.SetFloat("_WindSpeed", windSpeed);
            m.SetColor("_WindDir", dir);
        }
		
		// The type is recorded in SetShaderType.
		oldWindSpeed = windSpeed;
		oldWindDirection = windDirection;
		
	}
	
}
