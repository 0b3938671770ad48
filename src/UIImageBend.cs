/*
 * Rewrites the UI mesh, putting the object's world x position and 1 into the second UV channel of
 * vertices 1 to 3 of its vertex stream.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIImageBend : BaseMeshEffect 
{
	
	public override void ModifyMesh (VertexHelper helper)
	{
		List<UIVertex> verts = new List<UIVertex>();
		helper.GetUIVertexStream(verts);

		Vector2 curPos = new Vector2(transform.position.x, 1f);

		// The stream must hold at least four vertices.
		UIVertex vert1 = verts[1];
		UIVertex vert2 = verts[2];
		UIVertex vert3 = verts[3];
		
		vert1.uv1 = curPos;
		vert2.uv1 = curPos;
		vert3.uv1 = curPos;
		
		verts[1] = vert1;
		verts[2] = vert2;
		verts[3] = vert3;
		
		helper.Clear();
		helper.AddUIVertexTriangleStream(verts);

	}

	
}
