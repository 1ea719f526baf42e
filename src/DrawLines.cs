/*
 * Draws a wireframe surface of 32 triangle-strip rows with immediate-mode GL, from both
 * OnPostRender and OnDrawGizmos, while Update moves the object forward and spins it a little each
 * frame. Rows are 0.5 units apart along z. Each row places five points around a circle of the
 * given radius, and animated Perlin noise scales them.
 */
using UnityEngine;

public class DrawLines : MonoBehaviour {

	public Material lineMat;
	public float NoiseSeed;
	public float radius = 3;

	void Update () {
		transform.Translate(0,0,0.01f);
		transform.Rotate(new Vector3(0,0,0.1f));

	}

	void DrawTile(){
		
		// Wireframe and culling inversion are reset after drawing.
		GL.invertCulling = true;
		GL.wireframe = true;
		lineMat.SetPass(0);

		for(int z=0;z<32;z++){
			GL.Begin(GL.TRIANGLE_STRIP);
			for(int x=0;x<5;x++){

				float time = Time.time;

				// Noise times 1 plus 0.5 gives a height factor of about 0.5 to 1.5. height2
				// samples row z+1, so the far edge of each strip uses the same noise as the near
				// edge of the next row.
				float height = Mathf.PerlinNoise(time+x*NoiseSeed,time+z*NoiseSeed)*1+0.5f;
				float height2 = Mathf.PerlinNoise(time+x*NoiseSeed,time+(z+1)*NoiseSeed)*1+0.5f;

				// Five steps of PI/2 go once round the circle, so x=4 lands back on x=0. The extra
				// z*0.5 turns each row half a radian further than the one before.
				float yPos = radius*Mathf.Sin((Mathf.PI/2f)*x+z*0.5f);
				float xPos = radius*Mathf.Cos((Mathf.PI/2f)*x+z*0.5f);

				GL.Vertex3(yPos,xPos*height,z*0.5f);
				GL.Vertex3(yPos,xPos*height2,(z+1)*0.5f);

			}
			GL.End();
		}

		GL.wireframe = false;
		GL.invertCulling = false;

	}

	void OnPostRender()
	{
		DrawTile();
	}

	void OnDrawGizmos()
	{
		DrawTile();
	}

}
