/*
 * Builds a textured, tinted cube mesh for one block and renders it with the material of the
 * block's top surface. SelectBlock runs at Start and can also be sent as a message; it stores the
 * block, rebuilds the mesh and picks the material by index. makeCube writes 24 vertices, four per
 * face, so each face has its own UV rectangle and vertex colour. OnDisable destroys the filter's
 * mesh only while blur is enabled.
 */
using UnityEngine;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.renderer;

public class HandBlock : MonoBehaviour {
	
	Vector2 baseuvs;

	Block block;
	
	public Material[] materials=new Material[0];

	public string selected;
	
	/// <summary>
	/// Fills the cubeMesh object itself rather than a new mesh, so each call overwrites the same
	/// mesh.
	/// </summary>
	Mesh makeCube(BlockType type, byte data)
	{
		Mesh mesh=cubeMesh;
		
		Vector3[] vertices=new Vector3[]
		{
			new Vector3(0,1,0), new Vector3(0,1,1), new Vector3(1,1,1), new Vector3(1,1,0),//ymax
			new Vector3(0,0,0), new Vector3(1,0,0), new Vector3(1,0,1), new Vector3(0,0,1),//ymin
			new Vector3(0,0,0), new Vector3(0,1,0), new Vector3(1,1,0), new Vector3(1,0,0),//zmin
			new Vector3(0,0,1), new Vector3(1,0,1), new Vector3(1,1,1), new Vector3(0,1,1),//zmax
			new Vector3(0,0,0), new Vector3(0,0,1), new Vector3(0,1,1), new Vector3(0,1,0),//xmin
			new Vector3(1,0,0), new Vector3(1,1,0), new Vector3(1,1,1), new Vector3(1,0,1),//xmax
		};
		
		Color32[] colors=new Color32[vertices.Length];
		
		mesh.vertices=vertices;
		
		// Two triangles per face, with the quad 4k to 4k+3 split as (4k, 4k+1, 4k+2) and (4k,
		// 4k+2, 4k+3).
		mesh.triangles=new int[]{
			0,1,2, 0,2,3,
			4,5,6, 4,6,7,
			8,9,10, 8,10,11,
			12,13,14, 12,14,15,
			16,17,18, 16,18,19,
			20,21,22, 20,22,23
		};
		
		Vector2[] uvs=new Vector2[vertices.Length];
		
		Surface topSurface=type.GetSurface(Side.Top,data);
		Surface bottomSurface=type.GetSurface(Side.Bottom,data);
		Surface westSurface=type.GetSurface(Side.West,data);
		Surface eastSurface=type.GetSurface(Side.East,data);
		Surface southSurface=type.GetSurface(Side.South,data);
		Surface northSurface=type.GetSurface(Side.North,data);
		
		Rect rectTop=MeshBuilder.textureUv[topSurface.Texture];		
		Rect rectBottom=MeshBuilder.textureUv[bottomSurface.Texture];
		Rect rectWest;
		Rect rectEast;
		Rect rectSouth;
		Rect rectNorth;
		
		// These two block names use fixed atlas entries 1 and 16 on all four side faces instead of
		// the surfaces' own textures.
		if(selected=="Grass"){
			rectWest=MeshBuilder.textureUv[1];
			rectEast=MeshBuilder.textureUv[1];
			rectSouth=MeshBuilder.textureUv[1];
			rectNorth=MeshBuilder.textureUv[1];
		}else if(selected=="Forgotten Grass"){
			rectWest=MeshBuilder.textureUv[16];
			rectEast=MeshBuilder.textureUv[16];
			rectSouth=MeshBuilder.textureUv[16];
			rectNorth=MeshBuilder.textureUv[16];
		}else{
			rectWest=MeshBuilder.textureUv[westSurface.Texture];
			rectEast=MeshBuilder.textureUv[eastSurface.Texture];
			rectSouth=MeshBuilder.textureUv[southSurface.Texture];
			rectNorth=MeshBuilder.textureUv[northSurface.Texture];
		}
		
		//ymax
		uvs[0]=new Vector2(rectTop.xMin,rectTop.yMin); 
		uvs[1]=new Vector2(rectTop.xMin,rectTop.yMax);
		uvs[2]=new Vector2(rectTop.xMax,rectTop.yMax); 
		uvs[3]=new Vector2(rectTop.xMax,rectTop.yMin);
		
		colors[0]=colors[1]=colors[2]=colors[3]=RYBUtil.ToRGB32(topSurface.Hue);
		
		//ymin
		uvs[4]=new Vector2(rectBottom.xMin,rectBottom.yMin); 
		uvs[5]=new Vector2(rectBottom.xMin,rectBottom.yMax);
		uvs[6]=new Vector2(rectBottom.xMax,rectBottom.yMax); 
		uvs[7]=new Vector2(rectBottom.xMax,rectBottom.yMin);
		
		colors[4]=colors[5]=colors[6]=colors[7]=RYBUtil.ToRGB32(bottomSurface.Hue);
		
		//zmin
		uvs[8]=new Vector2(rectWest.xMin,rectWest.yMin); 
		uvs[9]=new Vector2(rectWest.xMin,rectWest.yMax);
		uvs[10]=new Vector2(rectWest.xMax,rectWest.yMax); 
		uvs[11]=new Vector2(rectWest.xMax,rectWest.yMin);
		
		
		
		colors[8]=colors[9]=colors[10]=colors[11]=RYBUtil.ToRGB32(westSurface.Hue);
		
		//zmax
		
		uvs[13]=new Vector2(rectEast.xMin,rectEast.yMin); 
		uvs[14]=new Vector2(rectEast.xMin,rectEast.yMax);
		uvs[15]=new Vector2(rectEast.xMax,rectEast.yMax); 
		uvs[12]=new Vector2(rectEast.xMax,rectEast.yMin);
		
		colors[12]=colors[13]=colors[14]=colors[15]=RYBUtil.ToRGB32(eastSurface.Hue);
		
		//xmin
		uvs[17]=new Vector2(rectSouth.xMin,rectSouth.yMin); 
		uvs[18]=new Vector2(rectSouth.xMin,rectSouth.yMax);
		uvs[19]=new Vector2(rectSouth.xMax,rectSouth.yMax); 
		uvs[16]=new Vector2(rectSouth.xMax,rectSouth.yMin);
		colors[16]=colors[17]=colors[18]=colors[19]=RYBUtil.ToRGB32(southSurface.Hue);
		
		//xmax
		uvs[20]=new Vector2(rectNorth.xMin,rectNorth.yMin); 
		uvs[21]=new Vector2(rectNorth.xMin,rectNorth.yMax);
		uvs[22]=new Vector2(rectNorth.xMax,rectNorth.yMax); 
		uvs[23]=new Vector2(rectNorth.xMax,rectNorth.yMin);
		
		colors[20]=colors[21]=colors[22]=colors[23]=RYBUtil.ToRGB32(northSurface.Hue);
		
		Debug.Log ("Sent color "+colors[2]);
		
		mesh.uv=uvs;
		mesh.colors32=colors;
		
		// Every face has its own four vertices, so the recalculated normals stay flat per face.
		mesh.RecalculateNormals();
		mesh.Optimize();
		
		return mesh;
	}
	
	void Start () {
		SelectBlock(block);
	}
	
	void SelectBlock(Block block)
	{
		this.block=block;
		BlockType type =block.type;
		byte data=block.data;
		selected=type.name;
		Debug.Log ("Setting block type"+type.name+ " with data "+data);
		
		var filter=GetComponent<MeshFilter>();
		filter.mesh=makeCube(type,data);
		
		Surface top=type.GetSurface(Side.Top,data);
		int materialIndex=top.Material;
		
		var meshRenderer=GetComponent<MeshRenderer>();
		meshRenderer.sharedMaterials[0]=materials[materialIndex];
		
		// The top surface's material index must be a valid position in materials for every block
		// shown.
		meshRenderer.material=materials[materialIndex];
	}

	void OnDisable()
	{
		var filter=GetComponent<MeshFilter>();
		var mesh=filter.sharedMesh;
		
		if(blur.enabled)
		{
			GameObject.Destroy(mesh);
		}
	}

	public MotionBlur blur;
	
	public Mesh cubeMesh;
}
