using UnityEngine;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.renderer;

public class HandBlock : MonoBehaviour {
	
	Vector2 baseuvs;

	Block block;
	
	public Material[] materials=new Material[0];

	public string selected;
	
	Mesh makeCube(BlockType type, byte data)
	{
		// This fills the shared cubeMesh asset in place instead of making a new mesh, so every
		// user of cubeMesh sees the last selected block.
		Mesh mesh=cubeMesh;
		
		// Four vertices per face in ymax, ymin, zmin, zmax, xmin, xmax order. The triangles and
		// the uv/colour blocks below rely on these index groups.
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
		
		mesh.triangles=new int[]{
			0,1,2, 0,2,3,
			4,5,6, 4,6,7,
			8,9,10, 8,10,11,
			12,13,14, 12,14,15,
			16,17,18, 16,18,19,
			20,21,22, 20,22,23
		};
		
		Vector2[] uvs=new Vector2[vertices.Length];
		
		//	zmin0		xmin1		ymin2		xmax3	zmax4	ymax5
		Surface zis=type.GetSurface(0,data);
		Surface ris=type.GetSurface(1,data);
		Surface yis=type.GetSurface(2,data);
		Surface xis=type.GetSurface(3,data);
		Surface zas=type.GetSurface(4,data);
		Surface yas=type.GetSurface(5,data);
		
		Rect ruvs=MeshBuilder.textureUv[zis.Texture];		
		Rect suvs=MeshBuilder.textureUv[ris.Texture];
		Rect tuvs;
		Rect uuvs;
		Rect vuvs;
		Rect wuvs;
		
		// These two block types use one fixed texture on four of the faces instead of their
		// per-face surfaces.
		if(selected=="Grass"){
			tuvs=MeshBuilder.textureUv[1];
			uuvs=MeshBuilder.textureUv[1];
			vuvs=MeshBuilder.textureUv[1];
			wuvs=MeshBuilder.textureUv[1];
		}else if(selected=="Forgotten Grass"){
			tuvs=MeshBuilder.textureUv[16];
			uuvs=MeshBuilder.textureUv[16];
			vuvs=MeshBuilder.textureUv[16];
			wuvs=MeshBuilder.textureUv[16];
		}else{
			tuvs=MeshBuilder.textureUv[yis.Texture];
			uuvs=MeshBuilder.textureUv[xis.Texture];
			vuvs=MeshBuilder.textureUv[zas.Texture];
			wuvs=MeshBuilder.textureUv[yas.Texture];
		}
		
		//zmin
		uvs[0]=new Vector2(ruvs.xMin,ruvs.yMin); 
		uvs[1]=new Vector2(ruvs.xMin,ruvs.yMax);
		uvs[2]=new Vector2(ruvs.xMax,ruvs.yMax); 
		uvs[3]=new Vector2(ruvs.xMax,ruvs.yMin);
		
		colors[0]=colors[1]=colors[2]=colors[3]=RYBUtil.ToRGB32(zis.Hue);
		
		//xmin
		uvs[4]=new Vector2(suvs.xMin,suvs.yMin); 
		uvs[5]=new Vector2(suvs.xMin,suvs.yMax);
		uvs[6]=new Vector2(suvs.xMax,suvs.yMax); 
		uvs[7]=new Vector2(suvs.xMax,suvs.yMin);
		
		colors[4]=colors[5]=colors[6]=colors[7]=RYBUtil.ToRGB32(ris.Hue);
		
		//ymin
		uvs[8]=new Vector2(tuvs.xMin,tuvs.yMin); 
		uvs[9]=new Vector2(tuvs.xMin,tuvs.yMax);
		uvs[10]=new Vector2(tuvs.xMax,tuvs.yMax); 
		uvs[11]=new Vector2(tuvs.xMax,tuvs.yMin);
		
		
		
		colors[8]=colors[9]=colors[10]=colors[11]=RYBUtil.ToRGB32(yis.Hue);
		
		//zmax
		
		uvs[13]=new Vector2(uuvs.xMin,uuvs.yMin); 
		uvs[14]=new Vector2(uuvs.xMin,uuvs.yMax);
		uvs[15]=new Vector2(uuvs.xMax,uuvs.yMax); 
		uvs[12]=new Vector2(uuvs.xMax,uuvs.yMin);
		
		colors[12]=colors[13]=colors[14]=colors[15]=RYBUtil.ToRGB32(xis.Hue);
		
		//xmax
		uvs[17]=new Vector2(vuvs.xMin,vuvs.yMin); 
		uvs[18]=new Vector2(vuvs.xMin,vuvs.yMax);
		uvs[19]=new Vector2(vuvs.xMax,vuvs.yMax); 
		uvs[16]=new Vector2(vuvs.xMax,vuvs.yMin);
		colors[16]=colors[17]=colors[18]=colors[19]=RYBUtil.ToRGB32(zas.Hue);
		
		//ymax
		uvs[20]=new Vector2(wuvs.xMin,wuvs.yMin); 
		uvs[21]=new Vector2(wuvs.xMin,wuvs.yMax);
		uvs[22]=new Vector2(wuvs.xMax,wuvs.yMax); 
		uvs[23]=new Vector2(wuvs.xMax,wuvs.yMin);
		
		colors[20]=colors[21]=colors[22]=colors[23]=RYBUtil.ToRGB32(yas.Hue);
		
		Debug.Log ("Sent color "+colors[2]);
		
		mesh.uv=uvs;
		mesh.colors32=colors;
		
		mesh.RecalculateNormals();
		mesh.Optimize();
		
		return mesh;
	}
	
	void Start () {
		// Start redraws whatever block was stored by an earlier SelectBlock message, so block must
		// be set before Start runs.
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
		
		// Material choice comes from surface 0. The index must be within materials.
		Surface top=type.GetSurface(0,data);
		int texture=top.Material;
		
		var mesh=GetComponent<MeshRenderer>();
		mesh.sharedMaterials[0]=materials[texture];
		
		mesh.material=materials[texture];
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
