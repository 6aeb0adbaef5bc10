/*
 * Builds a cube mesh for a block type, with its own texture-atlas rectangle and hue tint on each
 * face. SelectBlock stores the block's type name in selected, puts the built mesh on the
 * MeshFilter, and sets the renderer material from the top surface. OnDisable destroys that mesh.
 * The six Rect fields are scratch state that each makeCube call overwrites.
 */
using UnityEngine;
using Blocksters.Terrain;
using Blocksters.Terrain.renderer;
using Blocksters.Terrain.chunk;

public class ParticlesTexture : MonoBehaviour
{
	public string selected;
	private Rect rectTop;
	private Rect rectBottom;
	private Rect rectWest;
	private Rect rectEast;
	private Rect rectSouth;
	private Rect rectNorth;
	public Material[] materials = new Material[0];
	
	/// <summary>
	/// Each face gets four vertices of its own, grouped top, bottom, west, east, south, north, so
	/// each face can carry its own UVs and colour.
	/// </summary>
	Mesh makeCube(BlockType type, byte data)
	{
		Mesh mesh = new Mesh();
		
		var v = new Vector3[]{
			
			new Vector3(-0.5f, 0.5f, -0.5f),
			new Vector3(-0.5f, 0.5f, 0.5f),
			new Vector3(0.5f, 0.5f, 0.5f),
			new Vector3(0.5f, 0.5f, -0.5f),
			
			new Vector3(-0.5f, -0.5f, -0.5f),
			new Vector3(0.5f, -0.5f, -0.5f),
			new Vector3(0.5f, -0.5f, 0.5f),
			new Vector3(-0.5f, -0.5f, 0.5f),
			
			new Vector3(-0.5f, -0.5f, -0.5f),
			new Vector3(-0.5f, 0.5f, -0.5f),
			new Vector3(0.5f, 0.5f, -0.5f),
			new Vector3(0.5f, -0.5f, -0.5f),
			
			new Vector3(-0.5f, -0.5f, 0.5f),
			new Vector3(0.5f, -0.5f, 0.5f),
			new Vector3(0.5f, 0.5f, 0.5f),
			new Vector3(-0.5f, 0.5f, 0.5f),
			
			new Vector3(-0.5f, -0.5f, -0.5f),
			new Vector3(-0.5f, -0.5f, 0.5f),
			new Vector3(-0.5f, 0.5f, 0.5f),
			new Vector3(-0.5f, 0.5f, -0.5f),
			
			new Vector3(0.5f, -0.5f, -0.5f),
			new Vector3(0.5f, 0.5f, -0.5f),
			new Vector3(0.5f, 0.5f, 0.5f),
			new Vector3(0.5f, -0.5f, 0.5f),
		};
		var c = new Color32[v.Length];
		
		mesh.vertices = v;
		
		// Two triangles per face, each sharing the face's first vertex and split along its
		// first-to-third diagonal.
		mesh.triangles = new int[]{
			0, 1, 2,
			0, 2, 3,
			
			4, 5, 6,
			4, 6, 7,
			
			8, 9, 10,
			8, 10, 11,
			
			12, 13, 14,
			12, 14, 15,
			
			16, 17, 18,
			16, 18, 19,
			
			20, 21, 22,
			20, 22, 23
		};

		
		var uvs = new Vector2[v.Length];
		
		// Surfaces are looked up with the block's data byte, so variants of one type can differ
		// per side.
		Surface topSurface = type.GetSurface(Side.Top, data);
		Surface bottomSurface = type.GetSurface(Side.Bottom, data);
		Surface westSurface = type.GetSurface(Side.West, data);
		Surface eastSurface = type.GetSurface(Side.East, data);
		Surface southSurface = type.GetSurface(Side.South, data);
		Surface northSurface = type.GetSurface(Side.North, data);
		// MeshBuilder.textureUv maps a surface's Texture index to its atlas rectangle.
		rectTop    = MeshBuilder.textureUv[topSurface.Texture];
		rectBottom = MeshBuilder.textureUv[bottomSurface.Texture];

		 // For these two names the four side rectangles are forced to fixed atlas entries. Only
		 // top and bottom use their surfaces' textures, though the sides still take their
		 // surfaces' hues. makeCube reads selected, so it must be set before the call.
		 if (selected == "Grass"){
			rectWest =  MeshBuilder.textureUv[1];
			rectEast =  MeshBuilder.textureUv[1];
			rectSouth =  MeshBuilder.textureUv[1];
			rectNorth =  MeshBuilder.textureUv[1];
        } else if (selected == "Forgotten Grass"){
			rectWest =  MeshBuilder.textureUv[16];
			rectEast =  MeshBuilder.textureUv[16];
			rectSouth =  MeshBuilder.textureUv[16];
			rectNorth =  MeshBuilder.textureUv[16];
		} else {
			rectWest =  MeshBuilder.textureUv[westSurface.Texture];
			rectEast =  MeshBuilder.textureUv[eastSurface.Texture];
			rectSouth =  MeshBuilder.textureUv[southSurface.Texture];
			rectNorth =  MeshBuilder.textureUv[northSurface.Texture];
		}

		
		// top face
		uvs[0] = new Vector2(rectTop.xMin, rectTop.yMin);
		// Corners go min-min, min-max, max-max, max-min, following each face's vertex order.
		uvs[1] = new Vector2(rectTop.xMin, rectTop.yMax);
		uvs[2] = new Vector2(rectTop.xMax, rectTop.yMax);
		uvs[3] = new Vector2(rectTop.xMax, rectTop.yMin);
		// All four corners of a face get the same colour, converted from the surface hue, so each
		// face is tinted evenly.
		c[0] = c[1] = c[2] = c[3] = Blocksters.Terrain.renderer.RYBUtil.ToRGB32(topSurface.Hue);
		// bottom face
		uvs[4] = new Vector2(rectBottom.xMin, rectBottom.yMin);
		uvs[5] = new Vector2(rectBottom.xMin, rectBottom.yMax);
		uvs[6] = new Vector2(rectBottom.xMax, rectBottom.yMax);
		uvs[7] = new Vector2(rectBottom.xMax, rectBottom.yMin);
		c[4] = c[5] = c[6] = c[7] = Blocksters.Terrain.renderer.RYBUtil.ToRGB32(bottomSurface.Hue);

		// WEST face
		uvs[8] = new Vector2(rectWest.xMin, rectWest.yMin);
		uvs[9] = new Vector2(rectWest.xMin, rectWest.yMax);
		uvs[10] = new Vector2(rectWest.xMax, rectWest.yMax);
		uvs[11] = new Vector2(rectWest.xMax, rectWest.yMin);
		c[8] = c[9] = c[10] = c[11] = Blocksters.Terrain.renderer.RYBUtil.ToRGB32(westSurface.Hue);
		
		// EAST face
		uvs[13] = new Vector2(rectEast.xMin, rectEast.yMin);
		uvs[14] = new Vector2(rectEast.xMin, rectEast.yMax);
		uvs[15] = new Vector2(rectEast.xMax, rectEast.yMax);
		uvs[12] = new Vector2(rectEast.xMax, rectEast.yMin);
		c[12] = c[13] = c[14] = c[15] = Blocksters.Terrain.renderer.RYBUtil.ToRGB32(eastSurface.Hue);
		
		// SOUTH face
		uvs[17] = new Vector2(rectSouth.xMin, rectSouth.yMin);
		uvs[18] = new Vector2(rectSouth.xMin, rectSouth.yMax);
		uvs[19] = new Vector2(rectSouth.xMax, rectSouth.yMax);
		uvs[16] = new Vector2(rectSouth.xMax, rectSouth.yMin);
		c[16] = c[17] = c[18] = c[19] = Blocksters.Terrain.renderer.RYBUtil.ToRGB32(southSurface.Hue);
		
		// NORTH face
		uvs[20] = new Vector2(rectNorth.xMin, rectNorth.yMin);
		uvs[21] = new Vector2(rectNorth.xMin, rectNorth.yMax);
		uvs[22] = new Vector2(rectNorth.xMax, rectNorth.yMax);
		uvs[23] = new Vector2(rectNorth.xMax, rectNorth.yMin);
		c[20] = c[21] = c[22] = c[23] = Blocksters.Terrain.renderer.RYBUtil.ToRGB32(northSurface.Hue);
		
		mesh.uv = uvs;
		mesh.colors32 = c;
		// No vertices are shared between faces, so the recalculated normals come out flat per
		// face.
		mesh.RecalculateNormals();
		mesh.Optimize();
		
		return mesh;
		
	}
	

    void Start ()
	{
    }


	/// <summary>
	/// The material index comes from the top surface's Material, so it must lie within the
	/// materials array, which starts empty.
	/// </summary>
	void SelectBlock(Block block){
		
		BlockType type = block.type;
		// Set before makeCube, which checks this name for the side-texture override.
		selected = type.name;
		
		var mf = this.GetComponent<MeshFilter>();
		// The previous selection's mesh is owned by this object too.
		Destroy(mf.sharedMesh);
		mf.mesh = makeCube(block.type, block.data);

		//set material
		var topSurface = type.GetSurface(Side.Top, block.data);
		int id = topSurface.Material;
		
		var mr = this.GetComponent<MeshRenderer>();
		// Reading sharedMaterials returns a copy of the array, so this assignment does not reach the
		// renderer; the next line is what applies the material.
		mr.sharedMaterials[0] = materials[id];
		mr.material = materials[id];
		
	}
	
	/// <summary>
	/// Frees the mesh SelectBlock created. After re-enabling, SelectBlock must run again to give
	/// the filter a mesh.
	/// </summary>
	void OnDisable(){
		var mf = this.GetComponent<MeshFilter> ();
		var mesh = mf.sharedMesh;
		Destroy(mesh);
	}
	
}
